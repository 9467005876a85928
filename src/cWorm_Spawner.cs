/*
 * Registers itself in the game manager under SpawnerEnum.worm. When asked to spawn, it takes a
 * worm from the enemy pool at the spawn_pos child of worm_path.
 */
using UnityEngine;
using PathologicalGames;

public class cWorm_Spawner : cSpawner 
{

	public Transform Worm_Prefab;
	
	private Transform m_Spawn_Pos;
	
	protected override void Awake()
	{
		base.Awake();
		
		m_Spawn_Pos = DalnetraTool.GetChildTransform(GameObject.Find("worm_path"), "spawn_pos");
		
		cWB_GM.WB_GM_Instance.Spawner_Dic.Add(SpawnerEnum.worm,this);
	}
	
	public override void SpawnEnemyRandom ()
	{
		base.SpawnEnemyRandom ();
		
		cWB_GM.WB_GM_Instance.Enemy_Pool.Spawn(Worm_Prefab, m_Spawn_Pos.position, Quaternion.identity);

	}	
}
