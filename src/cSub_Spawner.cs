/*
 * Sends small sub-meteorites in from beyond the right edge of the border, and scatters bursts of
 * them where a meteorite breaks. It registers under sub_mete so cMeteorite can reach it.
 * TriggerSpawn sets a count based on difficulty. ContinuousSpawn, handed to the base class as the
 * timer callback, releases one piece every 1.2 seconds and lowers the count until Timer_Fun_Check
 * turns false.
 */
using UnityEngine;

public class cSub_Spawner : cSpawner {
    public float Speed_Min;
    public float Speed_Max;
    public Transform[] Sub_Prefab;

    int m_iAmt = 0;

    protected override void Awake()
    {
        base.Awake();
        cWB_GM.WB_GM_Instance.Spawner_Dic.Add(SpawnerEnum.sub_mete, this);
        m_Timer_Fun_Event = new CommonHandler(ContinuousSpawn);
    }
    void ContinuousSpawn()
    {
        m_fFunTimer = 1.2f;
        SpawnEnemyRandom();
        m_iAmt--;
    }
    protected override bool Timer_Fun_Check()
    {
        if (m_iAmt > 0)
        {
            return true;
        }
        return false;
    }

    public override void Set_Random(int amt)
    {
        m_iAmt = amt;
    }
    public override void TriggerSpawn(int[] para = null)
    {
        base.TriggerSpawn(para);
        // With the integer overload the upper bound is excluded, so Difficulty 3 gives 2 to 4
        // pieces.
        int spawn_amt = Random.Range(2, cWB_GM.WB_GM_Instance.Difficulty + 2);
        Set_Random(spawn_amt);

    }
    public override void SpawnEnemyRandom()
    {
        base.SpawnEnemyRandom();

        Vector2 spawn_pos = cWB_GM.WB_GM_Instance.GetBorderPos();
        spawn_pos.x += 850f;
        // The 60-unit inset at the top and bottom is smaller than the meteorite spawner's 100.
        spawn_pos.y = Random.Range(cWB_GM.WB_GM_Instance.GetBorderRect().yMin + 60f, cWB_GM.WB_GM_Instance.GetBorderRect().yMax - 60f);

        Transform spawn = SpawnEnemy(spawn_pos, DalnetraTool.PickOne(Sub_Prefab));

        spawn.rigidbody2D.velocity = new Vector2(-Random.Range(Speed_Min, Speed_Max), 0) + cWB_GM.WB_GM_Instance.GetBorderSpeed();
        // Each piece spins at up to ±270 and starts at a random rotation, so no two pieces enter
        // alike.
        spawn.rigidbody2D.angularVelocity = Random.Range(-270, 270);
        spawn.rigidbody2D.MoveRotation(Random.Range(-360f, 360f));


    }



    public void Exp_Spawn(Vector3 pos)
    {
        // The burst contains 2 to 5 pieces, because 6 is excluded.
        int amt = Random.Range(2, 6);
        for (int i = 0; i < amt; i++)
        {
            Transform spawn = SpawnEnemy(pos, DalnetraTool.PickOne(Sub_Prefab));

            Vector2 dir = DalnetraTool.RandomDir();

            // Each piece flies off in a random direction at a random speed. The border speed is
            // added so the burst moves along with the scrolling border.
            spawn.rigidbody2D.velocity = dir * Random.Range(Speed_Min, Speed_Max) + cWB_GM.WB_GM_Instance.GetBorderSpeed();

            spawn.rigidbody2D.angularVelocity = Random.Range(-270, 270);

            spawn.rigidbody2D.MoveRotation(Random.Range(-360f, 360f));
        }

    }

}
