/*
 * Pooled piercing bullet that keeps flying through targets and hits each collider it enters. It
 * draws a tail that stretches back toward its spawn point, up to Tail_Length. When_Spawned resets
 * its state on every reuse from the pool. The hit sound is limited to its first three contacts.
 */
using UnityEngine;

public class cGauss_Bullet : cBullet {
	public float Speed;

	public float Tail_Length;
	
	private LineRenderer m_LineRenderer;
	
	private ParticleSystem m_Cycle;
	
	/// <summary>
	/// Remembers the last collider, so the same collider entered again right after is not hit
	/// twice.
	/// </summary>
	private Collider2D m_Last_Hit;
	
	private Vector3 m_Init_Pos;
	
	private int m_iHit_Times;
	
	protected override void Awake() {
		base.Awake();
		
		m_LineRenderer = GetComponent<LineRenderer>();
		m_LineRenderer.sortingLayerName = "weapon";
		
		m_Cycle = GetComponentInChildren<ParticleSystem>();
		m_Cycle.renderer.sortingLayerName = "weapon";
	}
		
	public override void When_Spawned (PathologicalGames.SpawnPool pool)
	{
		base.When_Spawned (pool);
		
		m_Last_Hit = null;
		rigidbody2D.velocity = transform.up * Speed;
		m_Init_Pos = transform.position;	
		
		// The tail's far point sits at local (0, -length) behind the bullet and starts at zero
		// length.
		m_LineRenderer.SetPosition(1, Vector3.zero);

		m_Cycle.Play();
		
		m_iHit_Times = 3;
	}
	
	public override void When_Despawn ()
	{
		base.When_Despawn ();
		
		m_Cycle.Clear();
		m_Cycle.Stop();
	}

	protected override void Update() {
		base.Update();
		if(m_bIsFrozen || m_bIsPaused) {
			return;
		}
		// Example: 50 units from spawn with Tail_Length 30 draws a 30-unit tail.
		float leng = (transform.position - m_Init_Pos).magnitude;
		if(leng > Tail_Length) {
			leng = Tail_Length;
		}
		m_LineRenderer.SetPosition(1, new Vector3(0,-leng,0));
	}
	
	
	protected override void OnTriggerEnter2D(Collider2D other) {
		if(m_Last_Hit == other) {
			return;
		}
		m_Last_Hit = other;
		
		cHitable ch = null;
		
		if(other.attachedRigidbody != null) {
			ch = other.attachedRigidbody.GetComponent<cHitable>();
		}else {
			ch = other.GetComponent<cHitable>();
		}
				
		if(ch) {
			// The linecast toward the other collider's transform builds the RaycastHit2D that
			// BulletHit takes.
			RaycastHit2D r2d = Physics2D.Linecast(transform.position, other.transform.position, Target_Layer);
			ch.BulletHit(this, r2d);
		}
		cWB_GM.WB_GM_Instance.Spakle_S.transform.position = transform.position;
		cWB_GM.WB_GM_Instance.Spakle_S.Emit(5);
		// m_iHit_Times starts at 3 and drops on every contact, so only the first three contacts
		// play the sound; after that it keeps going negative.
		if (m_iHit_Times > 0) {
			cWB_GM.WB_GM_Instance.Play_MG_Hit_Sound();
		}
		
		--m_iHit_Times;
	}
}
