/*
 * Launcher that fires Head_Num grenades in a fan, then locks until the firing animation's Ready
 * event unlocks it. The same animation's Pump_Shell event ejects a shell case. The clip speed
 * follows Fire_Rate, so it sets both the reload pace and when the shell comes out.
 */
using UnityEngine;
using PathologicalGames;

public class cGrenade_Launcher : cWeapon {
	public Transform Bullet_Prefab;
	public Transform Shell_Case_Prefab;	

	public int Head_Num = 5;
	public float Spread_Angle = 20;
	public float Fire_Rate = 1.3f;
	private bool m_bReady_To_Fire = true;
	
	private ParticleSystem m_Gun_Fire_Particle;
	
	private Transform m_Fire_Point_Trans;
	private Transform m_Shell_Point_Trans;
	
	public AudioClip Shot_Clip;

	
	protected override void Awake() {
		base.Awake();
	
		m_Fire_Point_Trans = DalnetraTool.GetChildTransform(gameObject, "fire_point");
		m_Gun_Fire_Particle = DalnetraTool.GetChildComponent<ParticleSystem>(gameObject,"gunfire");
		m_Shell_Point_Trans = DalnetraTool.GetChildTransform(gameObject, "shell_point");
		
		m_Gun_Fire_Particle.renderer.sortingLayerName = "player";
		
		animation["GR_fire"].speed = Fire_Rate;
	}
	
	protected override void Fire() {
		base.Fire();
		
		if(!m_bReady_To_Fire) {
			return;
		}
		
		audio.clip = Shot_Clip;
		audio.Play();
		
		// The fan starts at -Spread_Angle/2 and steps by Spread_Angle/Head_Num: 5 heads over 20
		// degrees give -10, -6, -2, 2 and 6.
		float start_angle =  - Spread_Angle / 2f;
		
		for(int i = 0; i < Head_Num; ++ i) {
			Quaternion rot = m_Fire_Point_Trans.rotation;
			rot *= Quaternion.AngleAxis(start_angle, Vector3.forward);
			
			cWB_GM.WB_GM_Instance.Bullet_Pool.Spawn(Bullet_Prefab, m_Fire_Point_Trans.position, rot);
			
			start_angle += Spread_Angle / Head_Num;
		}
		
		// Stop then Play restarts the clip from its start, so its events fire again on every shot.
		animation.Stop();
		animation.Play();
		

		m_bReady_To_Fire = false;
		
		m_Gun_Fire_Particle.Emit(1);
	}
	
	/// <summary>
	/// An animation event: it ejects one shell case.
	/// </summary>
	void Pump_Shell() {
		Transform t = cWB_GM.WB_GM_Instance.Bullet_Pool.Spawn(Shell_Case_Prefab, m_Shell_Point_Trans.position, m_Shell_Point_Trans.rotation);
		t.GetComponent<cBasic>().DestroyTime(Random.Range(0.8f, 1.2f));
		// Declared as Vector3 but assigned to a 2D velocity, which drops z. The shell keeps the
		// player's velocity plus 100 units back along the shell point's right axis.
		Vector3 velocity = Vector2.zero;
		if(cWB_GM.WB_GM_Instance.Player != null) {
			velocity = cWB_GM.WB_GM_Instance.Player.rigidbody2D.velocity;
		}
		velocity += -m_Shell_Point_Trans.right * 100;
		t.rigidbody2D.velocity = velocity;
	}
	
	/// <summary>
	/// An animation event: it allows the next shot.
	/// </summary>
	void Ready() {
		m_bReady_To_Fire = true;
	}
}
