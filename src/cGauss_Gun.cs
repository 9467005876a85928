/*
 * Rapid-fire gun that spawns one slightly spread bullet per shot from the shared pool. A cooldown
 * of 1 / Fire_Rate seconds separates shots.
 */
using UnityEngine;

public class cGauss_Gun : cWeapon {
	public Transform Bullet_Prefab;
	public float Fire_Rate = 10;
	
	private float m_fTimer;
	
	private ParticleSystem m_Gun_Fire_Particle;

	
	private Transform m_Fire_Point_Trans;
	
	protected override void Awake() {
		base.Awake();
		
		m_Fire_Point_Trans = DalnetraTool.GetChildTransform(gameObject, "fire_point");
		
		m_Gun_Fire_Particle = DalnetraTool.GetChildComponent<ParticleSystem>(gameObject,"gunfire");
		m_Gun_Fire_Particle.renderer.sortingLayerName = "weapon";
	}
	
	protected override void FixedUpdate ()
	{
		if(m_bIsFrozen) {
			return;
		}
		
		// The cooldown only runs while not frozen; when frozen, base.FixedUpdate is skipped as
		// well.
		m_fTimer -= Time.fixedDeltaTime;
		base.FixedUpdate ();
	}
	
	protected override void Fire() {
		base.Fire();
		if(m_fTimer > 0) {
			return;
		}
		
		audio.Play();
		// Fire_Rate 10 gives 0.1 s between shots; calls during the cooldown only run base.Fire.
		m_fTimer = 1f / Fire_Rate;
		
		Quaternion rot = m_Fire_Point_Trans.rotation;
		rot *= Quaternion.AngleAxis(Random.Range(-1.25f, 1.25f), Vector3.forward);
		
		cWB_GM.WB_GM_Instance.Bullet_Pool.Spawn(Bullet_Prefab, m_Fire_Point_Trans.position, rot);
		
		m_Gun_Fire_Particle.Emit(10);
	}
}
