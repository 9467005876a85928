/*
 * Base class for enemy spawners. SpawnEnemy takes an enemy from the game manager's enemy pool with
 * no rotation, and each spawner fills in the empty virtual hooks. Pressing P spawns at random when
 * Keyboard_Trigger is set and the spawner is neither frozen nor paused.
 */
using UnityEngine;

using PathologicalGames;

public abstract class cSpawner : cBasic {

    public bool Keyboard_Trigger = false;

    public enum SpawnerEnum {none, fly, airship, slinger, meteorite,sub_mete,liberty,guided,worm};

    protected override void Update()
        {
            base.Update();

            if (m_bIsFrozen || m_bIsPaused)
                return;

            if ( Input.GetKeyDown(KeyCode.P)  && Keyboard_Trigger)
                {

                SpawnEnemyRandom();
                }
        }

    public virtual void TriggerSpawn(int[] para = null)
        {

        }

    public virtual Transform SpawnEnemy(Vector3 pos, Transform prefab)
        {
            return cWB_GM.WB_GM_Instance.Enemy_Pool.Spawn(prefab,pos,Quaternion.identity);
        }

    public virtual void SpawnEnemyRandom()
        {

        }

    public virtual void Set_Random(int amt)
    {

    }
}
