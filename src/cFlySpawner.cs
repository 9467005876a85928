/*
 * Spawns flies just right of the border area, either scattered at random heights or as a row
 * sharing one height and wave phase. TriggerSpawn picks the prefab and the count. ContinuousSpawn,
 * installed as the timer event, spawns one fly per call and counts m_iAmt down until
 * Timer_Fun_Check returns false at zero.
 */
using UnityEngine;

using PathologicalGames;

public class cFlySpawner : cSpawner {

    public Transform[] Fly_Prefab;

	int m_Prefab_Index;
	int m_iAmt;
	
	float m_Line_Radian = 0;
	float m_fLine_Height;
	
	bool m_bLine_Spawn;

    protected override void Awake()
        {
            base.Awake();

            cWB_GM.WB_GM_Instance.Spawner_Dic.Add(SpawnerEnum.fly,this);

            m_Timer_Fun_Event = ContinuousSpawn;
        }
	
	public override void SpawnEnemyRandom ()
	{
		base.SpawnEnemyRandom ();
		
		Vector2 _pos = cWB_GM.WB_GM_Instance.GetBorderPos();
		_pos.x += 850;
		
		_pos.y = Random.Range(cWB_GM.WB_GM_Instance.GetBorderRect().yMin+100,cWB_GM.WB_GM_Instance.GetBorderRect().yMax-100);
		
		
		Transform _tran = SpawnEnemy(_pos,Fly_Prefab[m_Prefab_Index]);
		_tran.GetComponent<cFly>().SetRadian(Random.Range (0f,100f));
	}

	void ContinuousSpawn()
	{
		// m_fFunTimer is reset to 0.25 on each call, before the fly is spawned.
		m_fFunTimer = 0.25f;

		if (m_bLine_Spawn)
		{
			Vector2 _pos = cWB_GM.WB_GM_Instance.GetBorderPos();
			_pos.x += 850;
			_pos.y = m_fLine_Height;
			
			Transform _tran = SpawnEnemy(_pos,Fly_Prefab[m_Prefab_Index]);
			// Every fly in a row gets the same height and phase, so the row bobs in step.
			_tran.GetComponent<cFly>().SetRadian(m_Line_Radian);
		}
		else
			SpawnEnemyRandom ();

		m_iAmt--;
	}
	
	protected override bool Timer_Fun_Check()
	{
		if (m_iAmt >0)
			return true;
		
		return false; 
	}
	
	public override void TriggerSpawn (int[] para = null)
	{
		base.TriggerSpawn (para);
		
		if (para != null && para.Length>0)
			m_Prefab_Index = para[0];
		
		// Example: Difficulty 2 passes 0.45 to DalnetraTool.Chance, which decides between a
		// scattered group and a line. Either way the group has 4 flies.
		float  _dice = (cWB_GM.WB_GM_Instance.Difficulty + 1) * 0.15f;
		
		if (DalnetraTool.Chance(_dice))
		{
			Set_Random(cWB_GM.WB_GM_Instance.Difficulty +2);
		}
		else
		{
			Set_Line(cWB_GM.WB_GM_Instance.Difficulty +2);
		}
	}
	
	public void Set_Line(int amt)
	{
		m_iAmt = amt;
		m_bLine_Spawn = true;
		m_fLine_Height = Random.Range(cWB_GM.WB_GM_Instance.GetBorderRect().yMin+100,cWB_GM.WB_GM_Instance.GetBorderRect().yMax-100);
		m_Line_Radian = Random.Range(0f,100f);
	}
	
	public override void Set_Random (int amt)
	{
		m_iAmt = amt;
		m_bLine_Spawn = false;
	}
}
