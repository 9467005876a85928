/*
 * On spawn, velocity is the up axis times Speed plus GetBorderSpeed. On each trigger hit, after
 * the base handling, it spawns Effect_Prefab from Effect_Pool at its current position.
 */
using UnityEngine;

public class cRear_Bullet : cBullet
{
	public float Speed;
	public ParticleSystem Effect_Prefab;

	public override void When_Spawned (PathologicalGames.SpawnPool pool) 
	{
		base.When_Spawned(pool);
		rigidbody2D.velocity = (Vector2)(transform.up * Speed) + cWB_GM.WB_GM_Instance.GetBorderSpeed();
	}

	protected override void OnTriggerEnter2D(Collider2D other) {
		base.OnTriggerEnter2D(other);
		cWB_GM.WB_GM_Instance.Effect_Pool.Spawn(Effect_Prefab,transform.position,Quaternion.identity);
	}
}
