/*
 * Registers itself in the game manager's spawner dictionary under liberty, and each
 * SpawnEnemyRandom call puts one Liberty_Prefab from the enemy pool at the scene object named
 * "liberty_spawn_pos".
 */
using UnityEngine;

public class cLiberty_Spawner : cSpawner {

    public Transform Liberty_Prefab;
    Transform m_Spawn_Pos;

    protected override void Awake()
    {
        base.Awake();
        m_Spawn_Pos = GameObject.Find("liberty_spawn_pos").transform;
        cWB_GM.WB_GM_Instance.Spawner_Dic.Add(SpawnerEnum.liberty, this);
    }

    public override void SpawnEnemyRandom()
    {
        base.SpawnEnemyRandom();

        cWB_GM.WB_GM_Instance.Enemy_Pool.Spawn(Liberty_Prefab, m_Spawn_Pos.position, Quaternion.identity);
    }



}
