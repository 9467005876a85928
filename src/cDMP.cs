/*
 * Continuous beam weapon: Fire switches the beam on, and each fixed step it keeps casting while
 * the game manager's Fire flag is set. It turns itself off once a fixed step sees that flag
 * cleared. The beam pierces along its whole Range and damages every hittable it crosses, with
 * damage falling per target. Update jitters the two beam widths and drives a glow value that falls
 * six times faster while firing.
 */
using UnityEngine;

public class cDMP : cWeapon {
	
	public int Damage;
	public float Range = 2000;
	public LayerMask Target_Layer;
	
	public float Out_Width;
	public float In_Width;
	
	private float m_fBar_Speed = 1;
	private bool m_bShooting;
	private float m_fBar;
	private ParticleSystem m_Gun_Fire_Particle;
	
	private Renderer m_Glow_Renderer;
	private LineRenderer m_Laser_In;
	private LineRenderer m_Laser_Out;
	
	private Transform m_Fire_Point;
	
	private ParticleSystem m_Hit_Effect;
	private AudioSource m_Hit_Sound;
	
	/// <summary>
	/// Reused hit buffer for the linecast; hits beyond 40 on one line are not reported.
	/// </summary>
	private RaycastHit2D [] m_RaycastHit2D_Array = new RaycastHit2D[40];
	
	protected override void Awake() {
		base.Awake();
		
		m_Gun_Fire_Particle = DalnetraTool.GetChildComponent<ParticleSystem>(gameObject, "gunfire");
		m_Gun_Fire_Particle.renderer.sortingLayerName = "weapon";
		m_Gun_Fire_Particle.renderer.sortingOrder = 16;
		
		m_Glow_Renderer = DalnetraTool.GetChildComponent<Renderer>(gameObject, "row");
		
		m_Laser_In = DalnetraTool.GetChildComponent<LineRenderer>(gameObject, "laser_in");
		m_Laser_In.renderer.sortingLayerName = "weapon";
		m_Laser_In.renderer.sortingOrder = 15;
		m_Laser_Out = DalnetraTool.GetChildComponent<LineRenderer>(gameObject, "laser_out");
		m_Laser_Out.renderer.sortingLayerName = "weapon";
		m_Laser_Out.renderer.sortingOrder = 14;
		
		m_Fire_Point = DalnetraTool.GetChildTransform(gameObject, "fire_point");
		
		m_Hit_Effect = DalnetraTool.GetChildComponent<ParticleSystem>(gameObject, "hit_effect");
		m_Hit_Sound = DalnetraTool.GetChildComponent<AudioSource>(gameObject, "hit_effect");
		
		m_bHave_Change_Material = true;
	}
	
	protected override void Update() {
		base.Update();
		
		if(m_bIsFrozen || m_bIsPaused) {
			return;
		}
		
		// The value falls by deltaTime times m_fBar_Speed (6 while the beam is on, 1 after) and
		// feeds the glow material's _Bright.
		m_fBar -= Time.deltaTime * m_fBar_Speed;
		m_Glow_Renderer.material.SetFloat("_Bright", m_fBar);
		
		if(m_bShooting) {
			// The inner width varies by 20% and the outer by 30% each frame, which makes the beam
			// flicker.
			float f = Random.Range(In_Width * 0.8f, In_Width * 1.2f);
			m_Laser_In.SetWidth(f, f);
			f = Random.Range(Out_Width * 0.7f, Out_Width * 1.3f);
			m_Laser_Out.SetWidth(f, f);
		}
		
		audio.enabled = m_bShooting;
	}
	
	protected override void FixedUpdate() {
		base.FixedUpdate();
		
		if(m_bIsFrozen) {
			return;
		}
		
		if(m_bShooting) {
			// Firing input is checked only here, so the beam starts from Fire but stops only on a
			// fixed step.
			if(cWB_GM.WB_GM_Instance.Fire) {
				
				if(Hit_Detect()) {
					m_Hit_Sound.enabled = true;
				}else {
					m_Hit_Sound.enabled = false;
				}
			}else {
				m_Gun_Fire_Particle.Stop();
				m_Laser_In.enabled = false;
				m_Laser_Out.enabled = false;
				m_bShooting = false;
				m_Hit_Sound.enabled = false;
				m_fBar_Speed = 1;
			}
		}
	}
	
	protected override void Fire() {
		base.Fire();
		
		// Repeated Fire calls while the beam is on are ignored, so the muzzle effect is not
		// restarted.
		if(m_bShooting) {
			return;
		}
		
		m_Gun_Fire_Particle.Play();
		m_Laser_In.enabled = true;
		m_Laser_Out.enabled = true;
		m_bShooting = true;
		m_fBar_Speed = 6f;
	}
	
	/// <summary>
	/// Reading Renderer.material makes a per-renderer copy that Unity does not free with the
	/// object, so it is destroyed here.
	/// </summary>
	protected override void Destroy_Changed_Material() {
		base.Destroy_Changed_Material();
		Destroy(m_Glow_Renderer.material);
	}
	
	private bool Hit_Detect() {
		bool b = false;
		
		Vector2 l_start = m_Fire_Point.position;
		// The cast starts at the fire point, but its end and the drawn line's start come from the
		// muzzle particle's position. The line is always drawn to full Range, not cut short at
		// hits.
		Vector2 w_end = m_Gun_Fire_Particle.transform.position + m_Fire_Point.up * Range;
		
		Vector3 v_start = m_Gun_Fire_Particle.transform.position;
		Vector3 line_v_end = w_end;
		
		int amt = Physics2D.LinecastNonAlloc(l_start, w_end, m_RaycastHit2D_Array, Target_Layer);
		int d = Damage;
		
		for(int i = 0; i < amt; ++ i) {
			if(m_RaycastHit2D_Array[i].collider != null) {
				cHitable ch = null;
				if(m_RaycastHit2D_Array[i].collider.attachedRigidbody != null) {
					ch = m_RaycastHit2D_Array[i].collider.attachedRigidbody.GetComponent<cHitable>();
				}else {
					ch = m_RaycastHit2D_Array[i].collider.GetComponent<cHitable>();
				}
				if(ch != null) {
					ch.BeamHit(d, m_RaycastHit2D_Array[i]);
					// Each later hittable takes 70% of the previous damage, with a floor of 1:
					// Damage 10 gives 10, 7, 4, 2, 1, 1.
					d = (int)(d * 0.7f);
					if(d < 1) {
						d = 1;
					}
				}

				// Every collider hit gets sparks and counts for the hit sound, even one without
				// cHitable.
				m_Hit_Effect.transform.position = m_RaycastHit2D_Array[i].point;
				m_Hit_Effect.Emit(2);
				
				b = true;
			}
		}
		
		m_Laser_In.SetPosition(0, v_start);
		m_Laser_In.SetPosition(1, line_v_end);
		m_Laser_Out.SetPosition(0, v_start);
		m_Laser_Out.SetPosition(1, line_v_end);
		
		return b;
	}
}
