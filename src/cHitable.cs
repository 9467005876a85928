/*
 * Base for objects damaged by bullets, beams and nukes. HP is set to Max_HP on Awake and on each
 * spawn. Hit, BulletHit and BeamHit subtract damage, call the overridable GetHit, and ignore blows
 * once HP is zero or below. Only Hit reports whether the blow was lethal. A collider spawned
 * outside the border rect starts disabled, and FixedUpdate enables it once the object enters.
 * Set_To_Hit_Color flashes the renderers, and Update reverts them after 0.1 s.
 */
using UnityEngine;

/// <summary>
/// 可被击中类，用于实现可被子弹击中的物体，它有扣血量（速度、扣分）等机制
/// </summary>
public class cHitable : cBasic {
	
	public int Max_HP;
	public int Score;
	public float Amp;
	public int Ore;
	public float HeartChance;
	
	[SerializeField()]
	protected int m_iHP;
	
	public static Color m_Hit_Color = new Color(0f, 0f, 0f, 0.05f); /**< 受击时的颜色 */
	public SpriteRenderer[] Hit_Renderer; /**< 用于渲染的子物体,可以不用把自身渲染SpriteRendere设进来，但把那些不希望被渲染为受击颜色的SpriteRenderer设进来 */
	protected Color[] m_All_SpriteColor_Original; /**< 用于存储Hit_Renderer各个SpriteRenderer原始颜色的数组 */
	
	protected float m_fHit_Change_Timer;
	
	public bool Work_Within_Border = true;
	
	protected Left_Right m_LR = Left_Right.right;
	
	public int HP {
		get { return m_iHP; }
	}
	
	protected override void Awake ()
	{
		base.Awake ();
		
		InitRenderer();
		
		// HP is filled after the original colors are captured.
		m_iHP = Max_HP;
	}
	
	
	protected override void Update()
	{
		base.Update();
		// The flash timer runs even while frozen or paused, so colors always come back after 0.1
		// s.
		if(m_fHit_Change_Timer > 0) {
			m_fHit_Change_Timer -= Time.deltaTime;
			if(m_fHit_Change_Timer <= 0) {
				Return_To_Origional_Color();
			}
		}
		if(m_bIsFrozen || m_bIsPaused) {
			return;
		}

	}
	
	
	/// <summary>
	/// 初始化Hit_Renderer各个SpriteRenderer原始颜色的数组。
	/// </summary>
	protected virtual void InitRenderer() {
		// With no Hit_Renderer entries, the color array is left unallocated.
		if(Hit_Renderer!=null && Hit_Renderer.Length>0) {
			m_All_SpriteColor_Original = new Color[Hit_Renderer.Length];
			for(int i=0; i<m_All_SpriteColor_Original.Length; ++i) {
				m_All_SpriteColor_Original[i] = Hit_Renderer[i].color;
			}
		}
	}
	
	public virtual void Set_LR(Left_Right lr)  {
		m_LR = lr;
		if(m_LR == Left_Right.right) {
			transform.localScale = Vector3.one;
		} else {
			// Facing left mirrors the object through a negative x scale; either branch replaces
			// any other scale.
			transform.localScale = new Vector3(-1, 1, 1);	
		}
	}
	
	/// <summary>
	/// 置受击之后的效果，如闪烁、爆炸
	/// </summary>
	public virtual void GetHit() {
	}
	
	/// <summary>
	/// As Bullet hit
	/// </summary>
	public virtual bool Hit(int damage) {
		// Returns true only for the blow that takes HP from positive to zero or below. For
		// example, HP 3 hit for 5 becomes -2 and returns true, while any later hit returns false
		// at the top.
		if(m_iHP <= 0) {
			return  false;
		}
		m_iHP -= damage;
		GetHit();
		if(m_iHP <= 0) {
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// 被子弹击中时的逻辑，默认实现是扣掉子弹的伤害值的血量
	/// </summary>
	/// <param name="bullet">子弹</param>
	/// <param name="raycastHit2D">击中点信息</param>
	public virtual void BulletHit(cBullet bullet, RaycastHit2D raycastHit2D) {
		if(m_iHP <= 0) {
			return;
		}
		
		// Unlike Hit, no kill result is reported to the caller.
		m_iHP -= bullet.Damage;
		
		GetHit();
	}
	
	/// <summary>
	/// 被激光击中时的逻辑 
	/// </summary>
	public virtual void BeamHit(int damage, RaycastHit2D raycastHit2D) {
		if(m_iHP <= 0) {
			return;
		}
		
		m_iHP -= damage;
		
		GetHit();
	}
	
	
	/// <summary>
	/// 出生时执行，添加的功能是判断出生时是否可作为子弹的目标――在出生时判断是否超出移动边界
	/// </summary>
	public override void When_Spawned (PathologicalGames.SpawnPool pool)
	{
		base.When_Spawned (pool);
		if(collider2D != null) {
			if(Work_Within_Border) {
				// While the collider is off, bullets pass through until FixedUpdate sees the
				// object inside the border rect. With Work_Within_Border false, the collider is
				// always on.
				if(!cWB_GM.WB_GM_Instance.GetBorderRect().Contains(transform.position)) {
					collider2D.enabled = false;
				} else {
					collider2D.enabled = true;
				}
			} else {
				collider2D.enabled = true;
			}
		}
		// Full HP is restored, any pending flash is cancelled, and the stored colors are
		// reapplied, since pooled objects are reused.
		m_iHP = Max_HP;
		m_fHit_Change_Timer = 0;
		Return_To_Origional_Color();
	}

	protected override void FixedUpdate ()
	{
		base.FixedUpdate ();
		if(m_bIsFrozen) {
			return;
		}
		// This only ever enables the collider; leaving the border rect later does not disable it
		// again.
		if(collider2D != null && !collider2D.enabled) {
			if(Work_Within_Border) {
				if(cWB_GM.WB_GM_Instance.GetBorderRect().Contains(transform.position)) {
					collider2D.enabled = true;
				}	
			}
		}
	}

	/// <summary>
	/// 进行受击后颜色处理
	/// </summary>
	protected virtual void Set_To_Hit_Color() {
		// Repeated hits during the 0.1 s flash are ignored, so the stored originals are never
		// overwritten with the hit color.
		if(m_fHit_Change_Timer > 0) {
			return;
		}
		m_fHit_Change_Timer = 0.1f;
		for(int i=0; i<Hit_Renderer.Length; ++i) {
			// Originals are recaptured on each flash, so color changes made since Awake survive.
			m_All_SpriteColor_Original[i] = Hit_Renderer[i].color;
			Hit_Renderer[i].color = m_Hit_Color;
		}
	}
	
	/// <summary>
	/// 返回成受击之前的颜色
	/// </summary>
	protected virtual void Return_To_Origional_Color() {
		for(int i=0; i<Hit_Renderer.Length; ++i) {
			Hit_Renderer[i].color = m_All_SpriteColor_Original[i];
		}
	}

}
