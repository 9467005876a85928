/*
 * A blast that runs through four phases, one per physics step. It stretches x from 1 to X_Range,
 * then y from 1 to Y_Range. It holds full size for Continue_Time and then disables its collider.
 * Finally it fades from StartColor to FinalColor and despawns. It moves at the border speed
 * throughout. While the collider is on, hitables take First_Damage on entering and Continue_Damage
 * each step they stay; each kill raises a count passed to Nuke_Check. Entering colliders without a
 * cHitable have their cBullet despawned.
 */
using UnityEngine;

public class cNuke_Exp : cBasic
{
	//Max Effect
	public Color StartColor;
	public Color FinalColor;
	public float X_Range;
	public float Y_Range;
	public float X_Extend_Time;
	public float Y_Extend_Time;
	public float Continue_Time;
	public float Fade_Time;
	public int First_Damage;
	public int Continue_Damage;
	
	private int m_iKills;
	private float m_fX_Timer;
	private float m_fY_Timer;
	private float m_fContinue_Timer;
	private float m_fFade_Timer;
	private Vector3 m_Scale;
	
	private SpriteRenderer m_SpriteRenderer;
	
	protected override void Awake ()
	{
		base.Awake ();
		m_SpriteRenderer = GetComponent<SpriteRenderer>();
	}
	
	public override void When_Spawned (PathologicalGames.SpawnPool pool)
	{
		base.When_Spawned (pool);
		// Every per-blast value is reset here because pooled instances are reused.
		transform.localScale = new Vector3(1,1,1);
		m_SpriteRenderer.color = StartColor;
		
		collider2D.enabled = true;
		
		m_iKills = 0;
		m_fX_Timer = 0;
		m_fY_Timer = 0;
		m_fContinue_Timer = 0;
		m_fFade_Timer = 0;
		m_Scale = new Vector3(1, 1, 1);
		
		cWB_GM.WB_GM_Instance.ShakeCamera_L();
	}
	
	protected override void FixedUpdate ()
	{
		base.FixedUpdate ();
		
		if(m_bIsFrozen) {
			return;
		}		
		
		#region Extend bigger
		
		// Only one phase advances per step. For example, an X_Extend_Time of 0.5 at 0.02 s takes
		// 25 steps, and Lerp clamps so the last step lands exactly on X_Range.
		if(m_fX_Timer < X_Extend_Time) {
			m_fX_Timer += Time.fixedDeltaTime;
			m_Scale.x = Mathf.Lerp(1, X_Range, m_fX_Timer / X_Extend_Time);
		} else if(m_fY_Timer < Y_Extend_Time) {
			m_fY_Timer += Time.fixedDeltaTime;
			m_Scale.y = Mathf.Lerp(1, Y_Range, m_fY_Timer / Y_Extend_Time);
		} else if(m_fContinue_Timer < Continue_Time) {
			m_fContinue_Timer += Time.fixedDeltaTime;
			// The collider goes off as the hold ends, so the fade deals no damage.
			if(m_fContinue_Timer >= Continue_Time) {
				collider2D.enabled = false;
			}
		} else if(m_fFade_Timer < Fade_Time) {
			m_fFade_Timer += Time.fixedDeltaTime;
			m_SpriteRenderer.color = Color.Lerp(StartColor, FinalColor, m_fFade_Timer / Fade_Time);
			if(m_fFade_Timer >= Fade_Time) {
				Base_Despawn();	
			}
		}
		transform.localScale = m_Scale;
		
		#endregion
		
		//Move with border
		rigidbody2D.MovePosition(rigidbody2D.position + cWB_GM.WB_GM_Instance.GetBorderSpeed() * Time.fixedDeltaTime);

	}
	
	void OnTriggerEnter2D(Collider2D other) {
		cHitable hitable = null;
		if(other.attachedRigidbody != null) {
			hitable = other.attachedRigidbody.GetComponent<cHitable>();
		} else {
			hitable = other.GetComponent<cHitable>();	
		}
		if(hitable) {
			// Hit returns true only on the lethal blow, so each victim raises the kill count once.
			if(hitable.Hit(First_Damage)) {
				m_iKills += 1;
				cWB_GM.WB_GM_Instance.Nuke_Check(m_iKills);
			}
		} else {
			// Here the component is looked up on the collider's own object, not on its rigidbody.
			cBullet bullet = other.gameObject.GetComponent<cBullet>();
			if(bullet) {
				bullet.Base_Despawn();
			}
		}
	}
	
	void OnTriggerStay2D(Collider2D other) { 
		cHitable hitable = null;
		if(other.attachedRigidbody != null) {
			hitable = other.attachedRigidbody.GetComponent<cHitable>();
		} else {
			hitable = other.GetComponent<cHitable>();	
		}
		if(hitable) {
			if(hitable.Hit(Continue_Damage)) {
				m_iKills += 1;
				cWB_GM.WB_GM_Instance.Nuke_Check(m_iKills);
			}
		} 
	}
	
	
}
