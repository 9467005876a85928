/*
 * Charge-limited laser: Fire starts a beam that runs until a charge of 1 drains over Shot_Time
 * seconds, whether or not firing continues. The charge then refills at Recoover_Rate per second,
 * and the gun is ready again only at full charge. While the beam is on, each fixed step casts one
 * line that stops at the first collider and damages any hittable there. The glow renderer's
 * _Bright shows the charge.
 */
using UnityEngine;

public class cLC : cWeapon {
	public float Shot_Time;
	public float Recoover_Rate = 0.6f;
	public int Damage;
	public float Range = 2000;
	public LayerMask Target_Layer;
	
	/// <summary>
	/// 1 means full. The charge drains to 0 or just below, then refills and is clamped back to 1.
	/// </summary>
	private float m_fCharge = 1;
	private bool m_bShooting;
	/// <summary>
	/// Cleared on firing and set again only when the charge is back to 1, so a partly recharged gun
	/// cannot fire.
	/// </summary>
	private bool m_bReady = true;
		
	private ParticleSystem m_Gun_Fire_Particle;
	private Renderer m_Row_Renderer;
	
	private LineRenderer m_Laser_W;
	private LineRenderer m_Laser_G;
	
	private Transform m_Fire_Point;
	
	private ParticleSystem m_Hit_Effect;
	private AudioSource m_Hit_Sound;
	
	private Vector2 start;
	private Vector2 end;
	private Vector3 v_start;
	private Vector3 v_end;	
	
	protected override void Awake() {
		base.Awake();
		
		m_Gun_Fire_Particle = DalnetraTool.GetChildComponent<ParticleSystem>(gameObject, "gunfire");
		m_Gun_Fire_Particle.renderer.sortingLayerName = "player";
		m_Gun_Fire_Particle.renderer.sortingOrder = 16;
		
		m_Row_Renderer = DalnetraTool.GetChildComponent<Renderer>(gameObject, "row");
		
		m_Laser_W = DalnetraTool.GetChildComponent<LineRenderer>(gameObject, "laser_w");
		m_Laser_W.renderer.sortingLayerName = "player";
		m_Laser_W.renderer.sortingOrder = 15;
		m_Laser_G = DalnetraTool.GetChildComponent<LineRenderer>(gameObject, "laser_g");
		m_Laser_G.renderer.sortingLayerName = "player";
		m_Laser_G.renderer.sortingOrder = 14;
		
		m_Fire_Point = DalnetraTool.GetChildTransform(gameObject, "fire_point");
		
		m_Hit_Effect = DalnetraTool.GetChildComponent<ParticleSystem>(gameObject, "hit_effect");
		m_Hit_Sound = DalnetraTool.GetChildComponent<AudioSource>(gameObject, "hit_effect");
	}

	protected override void Update() {
		base.Update();
		
		if(m_bIsFrozen || m_bIsPaused) {
			return;
		}

		if(m_bShooting) {
			float f = Random.Range(1.5f, 2.5f);
			m_Laser_W.SetWidth(f, f);
			f = Random.Range(6f, 8f);
			m_Laser_G.SetWidth(f, f);
		}		
		
		audio.enabled = m_bShooting;
	}
	
	protected override void FixedUpdate() {
		base.FixedUpdate();
		
		if(m_bIsFrozen) {
			return;
		}
		
		if(m_bShooting) {
			// Draining takes Shot_Time seconds from full: Shot_Time 2 removes 0.5 per second.
			m_fCharge -= 1f / Shot_Time * Time.fixedDeltaTime;
			if(m_fCharge <= 0) {
				m_bShooting = false;
				m_Gun_Fire_Particle.Stop();
				m_Laser_W.enabled = false;
				m_Laser_G.enabled = false;
				m_Hit_Sound.enabled = false;
			}
			// No cast runs on the step the charge runs out, so the beam deals no damage once it is
			// off.
			if(m_fCharge > 0) {
				if(Hit_Detect()) {
					m_Hit_Sound.enabled = true;
				}else {
					m_Hit_Sound.enabled = false;
				}
			}
		}else if(m_fCharge < 1) {
			// Recoover_Rate 0.6 refills from 0 to 1 in about 1.7 seconds.
			m_fCharge += Recoover_Rate * Time.fixedDeltaTime;
			
			if(m_fCharge >= 1) {
				m_bReady = true;
				m_fCharge = 1;
			}
		}
		
		m_Row_Renderer.material.SetFloat("_Bright", m_fCharge);
	}
	
	protected override void Fire() {
		base.Fire();
		
		if(m_bShooting || !m_bReady) {
			return;
		}
		
		m_Gun_Fire_Particle.Play();
		m_Laser_W.enabled = true;
		m_Laser_G.enabled = true;
		m_bShooting = true;
		m_bReady = false;
	}
	
	protected override void Destroy_Changed_Material() {
		base.Destroy_Changed_Material();
		Destroy(m_Row_Renderer.material);
	}
	
	private bool Hit_Detect() {
		bool b = false;
		
		// The cast starts at the gun's position, shifted by the game manager's border speed over
		// one fixed step. It points from the gun through the fire point and out to Range.
		start = (Vector2)transform.position + cWB_GM.WB_GM_Instance.GetBorderSpeed() * Time.fixedDeltaTime;
		end = (Vector2)(m_Fire_Point.position + (m_Fire_Point.position - transform.position).normalized * Range);
		
		v_start = m_Fire_Point.position;
		v_end = end;
		
		// Only the first collider is struck, so this beam does not pierce, and the drawn line ends
		// at the hit point.
		RaycastHit2D r2d = Physics2D.Linecast(start, end, Target_Layer);
		if(r2d.collider != null) {
			v_end = r2d.point;
			
			cHitable ch = null;
			if(r2d.collider.attachedRigidbody != null) {
				ch = r2d.collider.attachedRigidbody.GetComponent<cHitable>();
			}else {
				ch = r2d.collider.GetComponent<cHitable>();
			}
			
				
			// Damage is dealt on every fixed step that the beam stays on a hittable.
			if(ch != null) {
				ch.BeamHit(Damage, r2d);
			}

			m_Hit_Effect.transform.position = r2d.point;
			m_Hit_Effect.Emit(2);
			
			b = true;
		}
		// The line is drawn from the fire point, not from the shifted cast start.
		m_Laser_W.SetPosition(0, v_start);
		m_Laser_W.SetPosition(1, v_end);
		m_Laser_G.SetPosition(0, v_start);
		m_Laser_G.SetPosition(1, v_end);
		
		return b;
	}
}
