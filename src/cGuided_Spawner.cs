/*
 * Spawns guided flies on demand. TriggerSpawn requests one, and while the remaining count is
 * positive the inherited timer runs ContinuousSpawn. That method spawns a fly beyond the border
 * and schedules the next one after a delay within 30% either side of Spawn_Gap.
 */
using UnityEngine;

public class cGuided_Spawner : cSpawner
{
	public Transform Guided_Prefab;
	public float Spawn_Gap;
	int m_iAmt;
	protected override void Awake ()
	{
			base.Awake ();
			// Registers itself in the game manager under SpawnerEnum.guided so it can be looked up
			// by type.
			cWB_GM.WB_GM_Instance.Spawner_Dic.Add(
					SpawnerEnum.guided,
					this
			);
			
			m_Timer_Fun_Event=ContinuousSpawn;
	}
	
	void ContinuousSpawn()
	{
			m_fFunTimer=
					UnityEngine.Random.Range(
							Spawn_Gap*0.7f,
							Spawn_Gap*1.3f
					);
					
			SpawnEnemyRandom();
		
			// Counting down to zero makes Timer_Fun_Check return false, which ends the run.
			m_iAmt--;
	}
		
	protected override bool Timer_Fun_Check ()
	{
			if(m_iAmt>0)
			{
				return true;	
			}
			
			
			return false;
	}
	
	public override void SpawnEnemyRandom ()
	{
			base.SpawnEnemyRandom ();
		
			Vector2 SpawnPoint=cWB_GM.WB_GM_Instance.GetBorderPos();
			
			int RandomSpawn=
				UnityEngine.Random.Range(
						0,2
				);
					
			// Spawns 800 units left or right of the border centre, at a random height kept 100
			// units inside the border rect; with yMin -300 and yMax 300, the height falls between
			// -200 and 200.
			if(RandomSpawn==0)
			{
					SpawnPoint.x-=800;
					SpawnPoint.y=
						UnityEngine.Random.Range(
								cWB_GM.WB_GM_Instance.GetBorderRect().yMin+100,
								cWB_GM.WB_GM_Instance.GetBorderRect().yMax-100
						);
			}
			else if(RandomSpawn==1)
			{
					
					SpawnPoint.x+=800;
					
					SpawnPoint.y=
						UnityEngine.Random.Range(
								cWB_GM.WB_GM_Instance.GetBorderRect().yMin+100,
								cWB_GM.WB_GM_Instance.GetBorderRect().yMax-100
						);
			}
			
			
			else if(RandomSpawn==2)
			{
					SpawnPoint.y+=430;
					SpawnPoint.x=
						UnityEngine.Random.Range(
								cWB_GM.WB_GM_Instance.GetBorderRect().xMin+100,
								cWB_GM.WB_GM_Instance.GetBorderRect().xMax-100
						);
			}
			else if(RandomSpawn==3)
			{
					SpawnPoint.y-=430;
					SpawnPoint.x=
						UnityEngine.Random.Range(
								cWB_GM.WB_GM_Instance.GetBorderRect().xMin+100,
								cWB_GM.WB_GM_Instance.GetBorderRect().xMax-100
						);
			}
			

			SpawnEnemy(SpawnPoint,Guided_Prefab);

	}
	#region Inherited from cSpawner
	public override void TriggerSpawn (int[] para=null)
	{
			base.TriggerSpawn (para);
			Set_Random (1);
	}
	
	public override void Set_Random (int amt)
	{
			m_iAmt=amt;
	}
	#endregion
}
