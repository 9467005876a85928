/*
 * A rapid-fire weapon that, when Fire is called and its cooldown has run out, does four things. It
 * spawns one pooled bullet with a small random spread, ejects a shell case that carries the
 * player's velocity plus a random leftward push, plays its audio, and emits one muzzle particle.
 * FixedUpdate counts the cooldown down.
 */
using UnityEngine;

public class cMG : cWeapon
{
	public Transform Bullet_Prefab;
	public Transform Shell_Case_Prefab;
	/// <summary>
	/// Shots per second. Fire sets the cooldown to 1 / Fire_Rate, so 10 gives 0.1 s between shots.
	/// </summary>
	public float Fire_Rate = 10;
	/// <summary>
	/// Cooldown in seconds. Fire shoots only once this is at or below zero.
	/// </summary>
	float m_fTimer;
	ParticleSystem m_Gun_Fire_Particle;
	Transform m_Fire_Point_Trans;
	Transform m_Shell_Point;

	// Use this for initialization
	protected override void Awake () 
	{
		base.Awake();
		m_Fire_Point_Trans = DalnetraTool.GetChildTransform(gameObject,"fire_point");
		m_Shell_Point = DalnetraTool.GetChildTransform(gameObject,"shell_point");
		m_Gun_Fire_Particle = DalnetraTool.GetChildComponent<ParticleSystem>(gameObject,"gunfire");
		m_Gun_Fire_Particle.renderer.sortingLayerName = "weapon";
	}

	protected override void FixedUpdate()
	{
		if(m_bIsFrozen)
		{
			return;
		}
		// The countdown is skipped while frozen, so the cooldown pauses with the game.
		m_fTimer -= Time.fixedDeltaTime;
		
		base.FixedUpdate();
	}
	protected override void Fire()
	{
		// base.Fire runs before the cooldown check, so it runs on every call, even when no shot
		// comes out.
		base.Fire();
		if(m_fTimer > 0)
		{
			return;
		}
		m_fTimer = 1f / Fire_Rate;
		audio.Play();
		Quaternion tRot = m_Fire_Point_Trans.rotation;
		// Adds a random roll of -1.25 to 1.25 degrees about Z, giving a 2.5-degree cone.
		tRot *= Quaternion.AngleAxis(Random.Range(-1.25f, 1.25f),Vector3.forward);
		cWB_GM.WB_GM_Instance.Bullet_Pool.Spawn(Bullet_Prefab,m_Fire_Point_Trans.position, tRot);

		Transform tShell = cWB_GM.WB_GM_Instance.Bullet_Pool.Spawn(Shell_Case_Prefab,m_Shell_Point.position,Random.rotation);
		tShell.GetComponent<cBasic>().DestroyTime(Random.Range(0.50f,0.65f));
		Vector2 tVelocity = Vector2.zero;
		if(cWB_GM.WB_GM_Instance.Player != null)
		{
			tVelocity = cWB_GM.WB_GM_Instance.Player.rigidbody2D.velocity;
		}
		// Random.Range(-1f, -2f) yields a value between -2 and -1, so the shell always drifts
		// left.
		tVelocity.x += Random.Range(-1f, -2f);
		tShell.rigidbody2D.velocity = tVelocity;

		m_Gun_Fire_Particle.Emit(1);

	}
}
