/*
 * A projectile that moves itself each physics step along its up axis plus the border speed, and
 * spins its sprite. It fades as its destroy timer runs down: the color lerps from Start_Color to
 * End_Color, damage drops from Damage toward 1, and sound volume shrinks. Hurt runs on both
 * trigger enter and stay, so overlapping targets take damage every physics step.
 */
using UnityEngine;

public class cPT_Bullet : cBullet
{
	public float Speed;
	public Color Start_Color;
	public Color End_Color;
	public float Spin_Speed;
	
	float m_fDes_Time;
	Transform m_Sprite_Trans;
	SpriteRenderer m_SpriteRenderer;

	bool m_bHit;

	int m_iFinal_Damage;

	protected override void Awake()
	{
		base.Awake();
		m_Sprite_Trans = DalnetraTool.GetChildTransform(gameObject,"sprite");

		m_SpriteRenderer = m_Sprite_Trans.GetComponent<SpriteRenderer>();
	}

	public override void When_Spawned (PathologicalGames.SpawnPool pool) 
	{
		base.When_Spawned(pool);
		audio.enabled = false;
		m_bHit = false;
		m_SpriteRenderer.color = Start_Color;
		// Stores the lifetime at spawn, so m_fDestroyTimer / m_fDes_Time starts at 1 and is the
		// fade ratio used everywhere below.
		m_fDes_Time = m_fDestroyTimer;
		m_iFinal_Damage = Damage;
		audio.volume = m_fOrigionVolumeInEditor * cBasicGameSetting.Instance.SoundVolume;
	}

	protected override void Update()
	{
		base.Update();
		if(m_bIsFrozen || m_bIsPaused)
		{
			return;
		}
		// m_bHit is set by Hurt during physics and consumed here. Audio plays only if something
		// was hit since the last Update, and the flag is then cleared.
		audio.enabled = m_bHit;
		m_bHit = false;

		m_SpriteRenderer.color = Color.Lerp(End_Color,Start_Color,m_fDestroyTimer/m_fDes_Time);
		audio.volume = m_fOrigionVolumeInEditor * cBasicGameSetting.Instance.SoundVolume * m_fDestroyTimer/m_fDes_Time;
	}
	
	protected override void FixedUpdate()
	{
		base.FixedUpdate();
		if(m_bIsFrozen || m_bIsPaused)
		{
			return;
		}
		Vector2 tMove = ((Vector2)(transform.up * Speed) + cWB_GM.WB_GM_Instance.GetBorderSpeed()) * Time.fixedDeltaTime;
		
		rigidbody2D.MovePosition(rigidbody2D.position + tMove);
		m_Sprite_Trans.Rotate(Vector3.forward, Spin_Speed*Time.fixedDeltaTime);
		// Example: with Damage 10 and half the lifetime left, Lerp(1, 10, 0.5) is 5.5, which
		// rounds to 6.
		m_iFinal_Damage = Mathf.RoundToInt(Mathf.Lerp(1,Damage,m_fDestroyTimer/m_fDes_Time));
	}

	protected override void OnTriggerEnter2D(Collider2D other) 
	{
		Hurt(other);
	}
	void OnTriggerStay2D(Collider2D other)
	{
		Hurt(other);
	}
	void Hurt(Collider2D other)
	{
		cHitable hitable = null;
		// Looks on the attached rigidbody first, so a child collider still damages the body that
		// owns the cHitable.
		if(other.attachedRigidbody != null)
		{
			hitable = other.attachedRigidbody.GetComponent<cHitable>();
		}
		else
		{
			hitable = other.GetComponent<cHitable>();
		}
		if(hitable)
		{
			hitable.Hit(m_iFinal_Damage);
			m_bHit = true;
		}
	}
}
