/*
 * A rotor's speed eases toward a target set by vertical input. Each physics step, that speed
 * becomes a Power value from -1 to 1, an audio pitch, and a sprite spin. While the player is
 * touchable, the rotor also linecasts between its "left" and "right" children against Flesh_Layer.
 * Every hit calls GetHit, shakes the camera, cuts speed by Man_Damage and scales the acceleration
 * by Accelerate_Damage. The acceleration then regrows at Accelerate_Recover per second. Die stops
 * the easing and clamping and sets the speed to 1000.
 */
using UnityEngine;

public class cMainRotor : cBasic 
{
	public float Normal_Rotor_Speed;
	public float Min_Rotor_Speed;
	public float Max_Rotor_Speed;
	public float Target_Rotor_Speed;

	public float Max_Rotate_Accelerate;
	/// <summary>
	/// This is the lerp rate toward Target_Rotor_Speed. Hits shrink it and it grows back each step,
	/// so after a hit the rotor is slow to return to target.
	/// </summary>
	float m_fCurrent_Speed_Accelerate;
	public float Accelerate_Recover;
	public float Accelerate_Damage;

	public float Man_Damage;

	[SerializeField]
	float m_fCurrent_Rotor_Speed;
	float m_fPower;
	Transform m_Sprite_Trans;
	public LayerMask Flesh_Layer;
	public LayerMask Dead_Layer;

	Transform m_Left;
	Transform m_Right;


	/// <summary>
	/// Preallocated buffer for LinecastNonAlloc. Hits beyond 20 in one step are dropped.
	/// </summary>
	RaycastHit2D [] m_RaycastHit2D_Array = new RaycastHit2D[20];

	bool m_bAlive;

	/// <summary>
	/// Power is -1 at Min_Rotor_Speed and 1 at Max_Rotor_Speed. For example, with min 200 and max
	/// 600, a speed of 400 gives 0.
	/// </summary>
	public float Power{get{return m_fPower;}}

	protected override void Awake()
	{
		base.Awake();
		m_bAlive = true;
		m_Sprite_Trans = DalnetraTool.GetChildTransform(gameObject,"sprite");
		m_fCurrent_Rotor_Speed = Normal_Rotor_Speed;
		Target_Rotor_Speed = Normal_Rotor_Speed;
		m_fCurrent_Speed_Accelerate = Max_Rotate_Accelerate;
		m_Left = DalnetraTool.GetChildTransform(gameObject,"left");
		m_Right = DalnetraTool.GetChildTransform(gameObject,"right");
	}
	protected override void FixedUpdate()
	{
		base.FixedUpdate();
		if(m_bIsFrozen)
		{
			return;
		}
		if(!cWB_GM.WB_GM_Instance.Player.Untouch)
		{
			Detect_Collider();
		}
		if(m_bAlive)
		{
			m_fCurrent_Speed_Accelerate += Accelerate_Recover * Time.fixedDeltaTime;
			m_fCurrent_Rotor_Speed = Mathf.Lerp(m_fCurrent_Rotor_Speed,Target_Rotor_Speed,	m_fCurrent_Speed_Accelerate * Time.fixedDeltaTime);
			// The clamp applies only while alive. Mathf.Lerp clamps its t, so Power and pitch stay
			// in range even after Die sets the speed to 1000.
			m_fCurrent_Rotor_Speed = Mathf.Clamp(m_fCurrent_Rotor_Speed, Min_Rotor_Speed, Max_Rotor_Speed);
		}

		m_fPower = Mathf.Lerp(-1f,1f,(m_fCurrent_Rotor_Speed - Min_Rotor_Speed)/(Max_Rotor_Speed - Min_Rotor_Speed));
		audio.pitch = Mathf.Lerp(0.8f,1.7f,(m_fCurrent_Rotor_Speed - Min_Rotor_Speed)/(Max_Rotor_Speed - Min_Rotor_Speed));

		m_Sprite_Trans.Rotate(Vector3.up, m_fCurrent_Rotor_Speed * Time.fixedDeltaTime);
	}
	void Detect_Collider()
	{
		if(cWB_GM.WB_GM_Instance.Player.Shift || cWB_GM.WB_GM_Instance.Player.HP <= 0)
		{
			return;
		}
		int tHit_Count = Physics2D.LinecastNonAlloc(m_Left.position,m_Right.position,m_RaycastHit2D_Array,Flesh_Layer);
		for(int i = 0; i < tHit_Count; i++)
		{
			#region damage man
			Transform tHit_Trans = m_RaycastHit2D_Array[i].transform;
			// Every object on Flesh_Layer is expected to carry a cMan component.
			cMan tMan = tHit_Trans.GetComponent<cMan>();
			tMan.GetHit();
			cWB_GM.WB_GM_Instance.ShakeCamera_Min();
			m_fCurrent_Rotor_Speed -= Man_Damage;
			m_fCurrent_Speed_Accelerate *= Accelerate_Damage;
			#endregion
		}
	}

	public void Up_Down(float v)
	{
		// Maps input from -1..1 to 0..1. For example, v = 0 gives 0.5, so the target is midway
		// between min and max.
		float tValue = (v + 1f) / 2f;
		Target_Rotor_Speed = Mathf.Lerp(Min_Rotor_Speed, Max_Rotor_Speed, tValue);
	}

	public void Die()
	{
		m_bAlive = false;
		m_fCurrent_Rotor_Speed = 1000f;
	}
	public void Volume(float volume)
	{
		audio.volume = m_fOrigionVolumeInEditor * cBasicGameSetting.Instance.SoundVolume * volume;
	}

}
