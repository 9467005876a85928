/*
 * Registers itself as the slinger spawner on Awake and spawns the slinger prefab from the enemy
 * pool 800 units right of the border position.
 */
using UnityEngine;

public class cSlingerSpawner : cSpawner
{
	public Transform                   Slinger_Prefab;
	
	protected override void Awake()
	{
		base.Awake();

		cWB_GM.WB_GM_Instance.Spawner_Dic.Add(cSpawner.SpawnerEnum.slinger, this);
	}
	
	public override void SpawnEnemyRandom()
	{
		base.SpawnEnemyRandom();
		
		var pos = cWB_GM.WB_GM_Instance.GetBorderPos();

		pos.x += 800;
		
		cWB_GM.WB_GM_Instance.Enemy_Pool.Spawn(Slinger_Prefab, (Vector3)pos, Quaternion.identity);
	}
}
