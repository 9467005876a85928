/*
 * Sends meteorites, safes, mines or special mines in from beyond the right edge of the play
 * border, one every 3 seconds. TriggerSpawn or Release_Mine_For_Boss sets how many to send and
 * which kind. ContinuousSpawn is handed to the base class as the timer callback. Timer_Fun_Check
 * keeps it running while m_iAmt is above zero, and each call lowers the count by one. Stop clears
 * the count to end the run early.
 */
using UnityEngine;

public class cMeteorite_Spawner : cSpawner {

    public float Speed_Min;
    public float Speed_Max;

    public Transform[] Meteorite_Prefab;
    public Transform Safe_Prefab;
    public Transform Mine_Prefab;
    public Transform SP_Mine_Prefab;

    /// <summary>
    /// Selects the prefab group: 0 is a random meteorite, 1 is a safe, 2 is a mine and 3 is a
    /// special mine.
    /// </summary>
    int m_iKind_Index = 0;
    int m_iAmt = 0;

    protected override void Awake()
    {
        base.Awake();
        cWB_GM.WB_GM_Instance.Spawner_Dic.Add(SpawnerEnum.meteorite, this);
        m_Timer_Fun_Event = new CommonHandler(ContinuousSpawn);
    }

    void ContinuousSpawn()
    {
        // Sets a 3-second gap before the next spawn in the run.
        m_fFunTimer = 3f;
        SpawnEnemyRandom();
        m_iAmt--;
    }

    protected override bool  Timer_Fun_Check()
    {
        if (m_iAmt > 0)
        {
            return true;
        }
        return false;
    }

    public override void SpawnEnemyRandom()
    {
        base.SpawnEnemyRandom();

        Vector2 spawn_pos = cWB_GM.WB_GM_Instance.GetBorderPos();
        // The 850 offset places the spawn to the right of the border position. The y value is
        // drawn from the border rect with 100 units kept clear at the top and the bottom.
        spawn_pos.x += 850f;
        spawn_pos.y = Random.Range(cWB_GM.WB_GM_Instance.GetBorderRect().yMin + 100f, cWB_GM.WB_GM_Instance.GetBorderRect().yMax - 100f);

        Transform spawn = null;
        // normal meteorite
        if (m_iKind_Index == 0)
        {
            spawn = SpawnEnemy(spawn_pos, DalnetraTool.PickOne(Meteorite_Prefab));
        }
        else if (m_iKind_Index == 1)
        {
            spawn = SpawnEnemy(spawn_pos, Safe_Prefab);
        }
        else if (m_iKind_Index == 2)
        {
            spawn = SpawnEnemy(spawn_pos, Mine_Prefab);
        }
        else if (m_iKind_Index == 3)
        {
            spawn = SpawnEnemy(spawn_pos, SP_Mine_Prefab);
        }

        // The spawned object drifts left at a random speed between Speed_Min and Speed_Max. The
        // border's own speed is added on top, so the drift is measured relative to the moving
        // border.
        spawn.rigidbody2D.velocity = new Vector2(-Random.Range(Speed_Min, Speed_Max), 0) + cWB_GM.WB_GM_Instance.GetBorderSpeed();
        // The integer overload is used here, so the spin is a whole number from -50 up to 49.
        spawn.rigidbody2D.angularVelocity = Random.Range(-50, 50);

    }

    public override void Set_Random(int amt)
    {
        m_iAmt = amt;
    }

    // release mine to destroy boss when the game is over
    public void Release_Mine_For_Boss(int amt)
    {
        // This setting lasts only until the next TriggerSpawn call, because TriggerSpawn resets
        // the kind to 0.
        m_iKind_Index = 3;
        Set_Random(amt);
    }

    public void Stop()
    {
        m_iAmt = 0;
    }


    public override void TriggerSpawn(int[] para = null)
    {
        base.TriggerSpawn(para);
        // The defaults are one normal meteorite. para[0] overrides the count and para[1] the kind.
        // For example, {4, 2} sends four mines, 3 seconds apart.
        int spawn_amt = 1;
        m_iKind_Index = 0;
        if (para != null)
        {
            if (para.Length > 0)
            {
                spawn_amt = para[0];
                if (para.Length > 1)
                {
                    m_iKind_Index = para[1];
                }
            }
        }
        Set_Random(spawn_amt);
    }


}
