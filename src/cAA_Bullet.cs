/*
 * Fused shell that flies straight and explodes on its first trigger contact or when a randomized
 * fuse runs out. The explosion damages each hittable within a radius and scatters fragments evenly
 * around a random starting angle, then returns the shell to the pool.
 */
using UnityEngine;
using PathologicalGames;

public class cAA_Bullet : cBullet {
		
	public float Speed;
	public int Frag_Amt = 3;
	public Transform Exp_Prefab;
	public float Exp_Radius;
	public float Fuse;
	public Transform Fragment_Prefab;
	
	private float m_fFuse_Timer;

	public override void When_Spawned (SpawnPool pool)
	{
		base.When_Spawned (pool);
		rigidbody2D.velocity = transform.up * Speed;
		// The fuse varies by 10% either way: Fuse 2 gives 1.8 to 2.2 seconds.
		m_fFuse_Timer = Random.Range(Fuse * 0.9f, Fuse * 1.1f);
	}
	
	protected override void FixedUpdate() {
		base.FixedUpdate();
		if(m_bIsFrozen || m_bIsPaused) {
			return;
		}
		// The fuse counts down in fixed steps and skips frozen or paused frames, so it does not
		// burn during a pause.
		m_fFuse_Timer -= Time.fixedDeltaTime;
		if(m_fFuse_Timer <= 0) {
			Exp();
		}
	}
	
	protected override void OnTriggerEnter2D(Collider2D other) {
		Exp();
	}
	
	private void Exp() {
		cWB_GM.WB_GM_Instance.Effect_Pool.Spawn(Exp_Prefab, transform.position, Quaternion.identity);
		
		Collider2D [] c = Physics2D.OverlapCircleAll(transform.position, Exp_Radius, Target_Layer);
		for(int i = 0; i < c.Length; ++ i) {
			if(c[i] != null) {
				cHitable ch = null;
				if(c[i].attachedRigidbody != null) {
					// Prefers the cHitable on the collider's rigidbody, so a body made of several
					// colliders takes damage through one component.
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

		float start_ang = Random.Range(0, 360f);
		// Fragments are spaced evenly: Frag_Amt 3 puts them 120 degrees apart from a random start,
		// and with 0 the loop spawns none.
		float ang_interval = 360f / Frag_Amt;
		for(int i = 0; i < Frag_Amt; ++ i) {
			Quaternion rot = Quaternion.AngleAxis(start_ang + ang_interval * i, Vector3.forward);
			cWB_GM.WB_GM_Instance.Bullet_Pool.Spawn(Fragment_Prefab, transform.position, rot);
		}
				
		Base_Despawn();
	}
}
