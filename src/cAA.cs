/*
 * Twin-barrel weapon that alternates shots between two fire points. Each shot spawns a slightly
 * spread bullet and an ejected shell case from the shared bullet pool. Fire only shoots when
 * m_iBarrel_Flag names a ready barrel, then sets it to 0. The next shot waits for an animation
 * event (Barrel_Ready0 or Barrel_Ready1) to arm a barrel again.
 */
using UnityEngine;
using PathologicalGames;

public class cAA : cWeapon {
	public Transform Bullet_Prefab;
	public Transform Shell_Case_Prefab;
	
	public float Fire_Rate = 1f;
	
	private ParticleSystem m_Gun_Fire0;
	private ParticleSystem m_Gun_Fire1;
	
	private Transform m_Fire_Point_0;
	private Transform m_Fire_Point_1;
	
	/// <summary>
	/// -1 means barrel 0 may fire, 1 means barrel 1 may fire, and 0 means neither; any Fire call
	/// while it is 0 only runs base.Fire.
	/// </summary>
	private int m_iBarrel_Flag = -1;
	
	protected override void Awake() {
		base.Awake();
		
		m_Gun_Fire0 = DalnetraTool.GetChildComponent<ParticleSystem>(gameObject, "gunfire0");
		m_Gun_Fire1 = DalnetraTool.GetChildComponent<ParticleSystem>(gameObject, "gunfire1");
		
		m_Gun_Fire0.renderer.sortingLayerName = "weapon";
		m_Gun_Fire1.renderer.sortingLayerName = "weapon";
		
		m_Fire_Point_0 = DalnetraTool.GetChildTransform(gameObject, "fire_point0");
		m_Fire_Point_1 = DalnetraTool.GetChildTransform(gameObject, "fire_point1");
		
		// Both fire clips are scaled by Fire_Rate, which also scales when their ready events
		// arrive: a value of 2 halves the time between shots.
		animation["AA_fire0"].speed = Fire_Rate;
		animation["AA_fire1"].speed = Fire_Rate;
	}
	
	protected override void Fire() {
		base.Fire();
		
		Transform t = null;
		
		
		if(m_iBarrel_Flag == -1) {
			animation.Play("AA_fire0");
			m_Gun_Fire0.Emit(1);
			t = m_Fire_Point_0;
			m_iBarrel_Flag = 0;
		}else if(m_iBarrel_Flag == 1) {
			animation.Play("AA_fire1");
			m_Gun_Fire1.Emit(1);
			t = m_Fire_Point_1;
			m_iBarrel_Flag = 0;
		}
	
		if(t != null) {
			audio.Play();
			
			Quaternion rot = t.rotation;
			// Rolls the barrel's aim by up to 1.25 degrees either way about the z axis.
			rot *= Quaternion.AngleAxis(Random.Range(-1.25f, 1.25f), Vector3.forward);	
			cWB_GM.WB_GM_Instance.Bullet_Pool.Spawn(Bullet_Prefab, t.position, rot);
			
			//Shell
			Transform shell = cWB_GM.WB_GM_Instance.Bullet_Pool.Spawn(Shell_Case_Prefab, transform.position, Quaternion.identity);
			shell.GetComponent<cBasic>().DestroyTime(Random.Range(0.7f, 0.85f));
			Vector2 v = Vector2.zero;
			// When a player exists, the shell starts with the player's velocity plus a random push
			// along x, so it drifts with the moving player.
			if(cWB_GM.WB_GM_Instance.Player != null) {
				v = cWB_GM.WB_GM_Instance.Player.rigidbody2D.velocity;
			}
			v.x += Random.Range(-1f, -2f);
			shell.rigidbody2D.velocity = v;
			shell.rigidbody2D.angularVelocity = Random.Range(-480f, 480f);
		}
	}
	
	/// <summary>
	/// An animation event: it marks barrel 0 as the next one to fire.
	/// </summary>
	void Barrel_Ready0() {
		m_iBarrel_Flag = -1;
	}
	
	/// <summary>
	/// Animation event that arms barrel 1 for the next Fire.
	/// </summary>
	void Barrel_Ready1() {
		m_iBarrel_Flag = 1;
	}	
}
