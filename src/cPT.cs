/*
 * A spread weapon. Each Fire call past its cooldown fans Head_Num pooled bullets evenly across
 * Spread_Angle, plays audio and emits 30 particles. FixedUpdate counts the cooldown down unless
 * the weapon is frozen.
 */
using UnityEngine;

public class cPT : cWeapon {
	public int Head_Num = 5;
	public float Spread_Angle = 20;
	public Transform Bullet_Prefab;
	public float Fire_Rate = 1.3f;
	float m_fTimer;
	Transform m_Fire_Point_Trans;
	ParticleSystem m_Frie_Effect;

	protected override void Awake () {
		base.Awake();
		m_Fire_Point_Trans = DalnetraTool.GetChildTransform(gameObject,"fire_point");
		m_Frie_Effect = DalnetraTool.GetChildComponent<ParticleSystem>(gameObject,"gunfire");
	}

	protected override void FixedUpdate() {
		if(m_bIsFrozen)
		{
			return;
		}
		m_fTimer -= Time.fixedDeltaTime;
		
		base.FixedUpdate();
	}
	protected override void Fire() {
		base.Fire();
		if(m_fTimer > 0)
		{
			return;
		}
		audio.Play();
		// The cooldown is 1 / Fire_Rate, so 1.3 shots per second gives about 0.77 s.
		m_fTimer = 1f / Fire_Rate;
		float tAngle = -Spread_Angle/2f;
		for(int i = 0; i < Head_Num; i++)
		{
			Quaternion tRot = m_Fire_Point_Trans.rotation;
			tRot *= Quaternion.AngleAxis(tAngle,Vector3.forward);
			cWB_GM.WB_GM_Instance.Bullet_Pool.Spawn(Bullet_Prefab,m_Fire_Point_Trans.position, tRot);
			// Stepping by Spread_Angle/(Head_Num-1) puts the first bullet at -Spread/2 and the
			// last at +Spread/2. For example, 5 heads over 20 degrees gives -10, -5, 0, 5 and 10.
			tAngle += Spread_Angle/(Head_Num - 1);
		}

		m_Frie_Effect.Emit(30);
	}
}
