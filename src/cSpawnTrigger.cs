/*
 * Acts as a one-shot spawn point: once its x position is at or left of the game manager's spawn
 * position, it picks one Data entry using that difficulty's weights and triggers the matching
 * spawner with the entry's Para. FixObjInit decides whether it fires at all by checking Min_Diff
 * and rolling Spawn_Chance for the current difficulty, and m_bHaveSpawn set true means fired or
 * skipped.
 */
using UnityEngine;

[ExecuteInEditMode]
public class cSpawnTrigger : cFixObj
{
    [System.Serializable]
    public class cSpawn_Data
    {
        public cSpawner.SpawnerEnum Spawner;

        public int[] Para;

        public int[] Weight = new int[cWB_GM.Diff_Amt];
    }

    public float[] Spawn_Chance = new float[cWB_GM.Diff_Amt];

    public int Min_Diff = 0;

    public cSpawn_Data[] Data;

    bool m_bHaveSpawn = false;

    int[] m_Weight;

    void Awake()
    {
        if (Application.isPlaying)
        {
            Transform T_Tran = DalnetraTool.GetChildTransform(gameObject, "T");
            // Awake also runs in the editor because of ExecuteInEditMode, so the child T is only
            // removed in play mode.
            Destroy(T_Tran.gameObject);
        }

        if(Data == null || Data.Length == 0)
        {
            Data = new cSpawn_Data[1]{new cSpawn_Data()};
        }
    }
    
    override public void FixObjInit()
    {
        base.FixObjInit();

        if (cWB_GM.WB_GM_Instance.Difficulty >= Min_Diff && DalnetraTool.Chance(Spawn_Chance[cWB_GM.WB_GM_Instance.Difficulty]))
        {
			m_bHaveSpawn = false;
        }
        else
        {
        	m_bHaveSpawn = true;
		}

    }

    void Update()
    {
        if (!Application.isPlaying) { return; }
        if (m_bHaveSpawn) { return; }

        if (transform.position.x <= cWB_GM.WB_GM_Instance.GetSpawnPos().x)
        {
            m_Weight = new int[Data.Length];

            for (int i = 0; i < Data.Length; i++)
            {
                m_Weight[i] = Data[i].Weight[cWB_GM.WB_GM_Instance.Difficulty];
            }

            cSpawn_Data lData = DalnetraTool.PickOneWithWeight(Data, m_Weight);
            cWB_GM.WB_GM_Instance.Spawner_Dic[lData.Spawner].TriggerSpawn(lData.Para);

            m_bHaveSpawn = true;

        }

    }
}
