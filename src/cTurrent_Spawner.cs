/*
 * Marks a spot where a turret may appear. At setup it rolls a chance based on difficulty, then
 * picks a prefab by that difficulty's weights and spawns it from the enemy pool, facing the "up"
 * child. It also runs in the editor, where Awake only makes sure one data entry exists.
 */
using UnityEngine;

[ExecuteInEditMode]
public class cTurrent_Spawner : cFixObj
{
    [System.Serializable]
    public class cSpawn_Data
    {
        public Transform Prefab;
        /// <summary>
        /// Holds one weight per difficulty level.
        /// </summary>
        public int[] Weight = new int[cWB_GM.Diff_Amt];
    }

    /// <summary>
    /// Indexed by difficulty, so it needs an entry for every level in use.
    /// </summary>
    public float[] Spawn_Chance = new float[] { 0.3f, 0.4f, 0.5f, 0.6f, 0.7f, 0.8f };
    public bool Fix;
    public cSpawn_Data[] Data;
    Transform m_Up_Trans;
    int[] m_Weight;

    void Awake()
    {
        if (Application.isPlaying)
        {
            // The marker sprite is hidden only in play.
            GetComponentInChildren<SpriteRenderer>().enabled = false;

            m_Up_Trans = DalnetraTool.GetChildTransform(gameObject, "up");
        }

        if (Data == null || Data.Length == 0)
        {
            Data = new cSpawn_Data[] { new cSpawn_Data() };
        }
    }

    public override void FixObjInit()
    {
        base.FixObjInit();

        if (!DalnetraTool.Chance(Spawn_Chance[cWB_GM.WB_GM_Instance.Difficulty])) return;

        Spawn_Turrent();
    }

    public GameObject Spawn_Turrent()
    {
        Vector3 vec3_Dis = m_Up_Trans.position - transform.position;
        Quaternion quat_Rot = Quaternion.LookRotation(Vector3.forward, vec3_Dis);

        m_Weight = new int[Data.Length];

        for (int i = 0; i < Data.Length; i++)
        {
            m_Weight[i] = Data[i].Weight[cWB_GM.WB_GM_Instance.Difficulty];
        }

        cSpawn_Data picked_Data = DalnetraTool.PickOneWithWeight(Data, m_Weight);

        Transform trans_Turrent = cWB_GM.WB_GM_Instance.Enemy_Pool.Spawn(picked_Data.Prefab, transform.position, quat_Rot);

        // Parenting makes the turret move with the spawner.
        if (Fix) trans_Turrent.parent = transform;

        return trans_Turrent.gameObject;
    }
}
