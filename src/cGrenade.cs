/*
 * Grenade that flies along its up axis at Speed and explodes on its first trigger contact. It
 * spawns an effect, shakes the camera slightly and hits every cHitable within Exp_Radius on
 * Target_Layer with Damage. Then it returns itself to the pool.
 */
using UnityEngine;

public class cGrenade : cBullet {
	public float Speed;
	public Transform Exp_Prefab;
	public float Exp_Radius;
	
	public override void When_Spawned (PathologicalGames.SpawnPool pool)
	{
		base.When_Spawned (pool);
		rigidbody2D.velocity = transform.up * Speed;
	}
	
	protected override void OnTriggerEnter2D(Collider2D other) {
		cWB_GM.WB_GM_Instance.Effect_Pool.Spawn(Exp_Prefab, transform.position, Quaternion.identity);
		cWB_GM.WB_GM_Instance.ShakeCamera_Micro();
		
		Collider2D [] c = Physics2D.OverlapCircleAll(transform.position, Exp_Radius, Target_Layer);
		for(int i = 0; i < c.Length; ++ i) {
			if(c[i] != null) {
				cHitable ch = null;
				if(c[i].attachedRigidbody != null) {
					ch = c[i].attachedRigidbody.GetComponent<cHitable>();
				}else {
					ch = c[i].GetComponent<cHitable>();
				}
				if(ch) {
					ch.Hit(Damage);
				}
			}else {
				break;
			}
		}	
		Base_Despawn();
	}
}
