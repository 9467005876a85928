/*
 * The player's vehicle. Awake builds its gear from PlayerData.ItemLevel, registers with cWB_GM and
 * sets max HP. Start places it at the start position with gravity off. FixedUpdate first glides it
 * to the ready position over two seconds. After that, it turns Move_Dir into a horizontal force
 * and a main-rotor target, adds lift from rotor Power, and keeps it inside the border rect.
 * Get_Hit lowers HP and either grants a short untouchable window or calls Die. Die makes the
 * vehicle fall until it reaches the bottom, where Exp finishes it. Free cAttach slots are tracked
 * in a list, and each filled slot adds 1 to mass.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class cPlayer : cHitable 
{
	public float Power;
	public float Tail_Rotor_Speed;
	public Transform Burn_Prefab;
	public Transform Exp_Prefab;
	public GameObject [] WeaponPrefab;
	public GameObject [] Tractor_Device_Prefab;
	public GameObject [] Rear_Gun_Prefab;
	public float Min_Move_Sence;
	public float Dead_Spin_Speed;

	public AudioClip [] Hit_Sound;
	public AudioClip Die_Sound;

	public float Untouch_Time;

	public float Move_Ending_Speed;

	public Transform HP_Num_Prefab;


	ParticleSystem m_Down_Flame;

	/// <summary>
	/// Mass as set at Awake. Thrust and lift use this value while attachments raise the real mass,
	/// so each attachment makes the vehicle heavier than its lift.
	/// </summary>
	float m_fMass_Origional;

	Vector2 m_Move;

	Transform m_Body_Trans;
	Transform m_Tail_Rotor_Trans;
	Transform m_Tail_Base_Trans;
	Transform m_Weapon_Point_Trans;
	cMainRotor m_MainRotor;

	
	Transform m_Dir_Trans;
	SpriteRenderer m_Dir_Sprite;

	Transform m_Weapon_Trans;

	/// <summary>
	/// Stays false during the intro glide. FixedUpdate returns early until it is true, so input and
	/// the border clamp do nothing until then.
	/// </summary>
	bool m_bReady = false;
	float m_fReadyTimer;

	bool m_bShift;
	bool m_bUntouch;

	float m_fUntouch_Timer;

	public bool Invincible;

	ParticleSystem m_Engine_Effect;

	/// <summary>
	/// Attach points not yet occupied, taken from children named "man".
	/// </summary>
	List<cAttach> m_Inactive_Attach_List = new List<cAttach>();

	int m_iMaxHP;
	public int MaxHP{get{return m_iMaxHP;}}

	float m_fHP_Recover_Timer;

	float m_fSound_Timer_For_Ending;

	public bool Shift{get{return m_bShift;}}

	public bool Untouch{get{return m_bUntouch;}}

	protected override void Awake()
	{
		base.Awake();
		m_fMass_Origional = rigidbody2D.mass;
		m_Down_Flame = DalnetraTool.GetChildComponent<ParticleSystem>(gameObject,"down_flame");
		m_Down_Flame.renderer.sortingLayerName = "player";
		m_Body_Trans = DalnetraTool.GetChildTransform(gameObject,"body");
		m_Tail_Rotor_Trans = DalnetraTool.GetChildTransform(gameObject,"tail_rotor");
		m_Tail_Base_Trans = DalnetraTool.GetChildTransform(gameObject,"tail_rotor_base");
		m_Weapon_Point_Trans = DalnetraTool.GetChildTransform(gameObject,"weapon_point");
		m_Engine_Effect = DalnetraTool.GetChildComponent<ParticleSystem>(gameObject,"engine_effect");
		m_Engine_Effect.renderer.sortingLayerName = "player";
		m_Engine_Effect.renderer.sortingOrder = 9;

		m_Dir_Trans = DalnetraTool.GetChildTransform(gameObject,"dir");

		m_Dir_Sprite = DalnetraTool.GetChildComponent<SpriteRenderer>(gameObject,"dir_sprite");
		m_Dir_Sprite.enabled = false;

		
		int tWeaponIndex = cWB_GM.WB_GM_Instance.PlayerData.WeaponIndex;
		// A weapon's level is stored at ItemLevel[index + 1], and WeaponPrefab holds three prefabs
		// per weapon. For example, weapon 1 at level 2 uses prefab 5.
		int tItemLevel = cWB_GM.WB_GM_Instance.PlayerData.ItemLevel[tWeaponIndex + 1];
		GameObject tItem = (GameObject)GameObject.Instantiate(WeaponPrefab[tWeaponIndex * 3 + tItemLevel],m_Weapon_Point_Trans.position,m_Weapon_Point_Trans.rotation);

		m_Weapon_Trans = tItem.transform;

		tItem.transform.parent = m_Weapon_Point_Trans;
		// A negative level in slots 7 and 8 means that item is not equipped.
		tItemLevel = cWB_GM.WB_GM_Instance.PlayerData.ItemLevel[7];
		if(tItemLevel >= 0)
		{
			tItem = (GameObject)GameObject.Instantiate(Rear_Gun_Prefab[tItemLevel],m_Tail_Base_Trans.position,m_Tail_Base_Trans.rotation);
			tItem.transform.parent = m_Tail_Base_Trans;
		}
		tItemLevel = cWB_GM.WB_GM_Instance.PlayerData.ItemLevel[8];
		if(tItemLevel >= 0)
		{
			Transform tPT = DalnetraTool.GetChildTransform(gameObject,"TB_point");
			tItem = (GameObject)GameObject.Instantiate(Tractor_Device_Prefab[tItemLevel],tPT.position,Quaternion.identity);
			tItem.transform.parent = m_Body_Trans;
		}
		m_MainRotor = GetComponentInChildren<cMainRotor>();

		m_Inactive_Attach_List = DalnetraTool.GetChildsComponent<cAttach>(gameObject,"man");

		if(cWB_GM.WB_GM_Instance != null)
		{
			cWB_GM.WB_GM_Instance.SetPlayer(this);
		}
		tItemLevel = cWB_GM.WB_GM_Instance.PlayerData.ItemLevel[0];
		// Max HP comes from HP_Level, indexed by the level in ItemLevel[0].
		m_iMaxHP = cWB_GM.WB_GM_Instance.PlaySetting.HP_Level[tItemLevel];
		m_iHP = m_iMaxHP;
	}

	protected override void Start () 
	{
		base.Start();
		cWB_GM.WB_GM_Instance.Change_Health(m_iHP,m_iMaxHP);
		transform.position = cWB_GM.WB_GM_Instance.GetStartPos();
		// Gravity is off during the intro. Move_to_Ready_Pos sets it to 10 once the glide ends.
		rigidbody2D.gravityScale = 0;

	}
	
	// Update is called once per frame
	protected override void Update () 
	{
		base.Update();
		// AD_Timer accumulates before the frozen/paused check, so it keeps counting while paused.
		cWB_GM.WB_GM_Instance.AD_Timer += Time.deltaTime;
		if(m_bIsFrozen || m_bIsPaused)
		{
			return;
		}
		if(Input.GetKeyDown(KeyCode.C))
		{
			Get_Hit(1000);
		}
		if(cWB_GM.WB_GM_Instance != null && !cWB_GM.Freeze)
		{
			cWB_GM.WB_GM_Instance.Add_Time(Time.deltaTime);
		}
	}
	protected override void FixedUpdate()
	{
		base.FixedUpdate();
		if(m_bIsFrozen)
		{
			return;
		}
		// On expiry, SetUntouch(false) re-enables the collider unless a shift is active.
		if(m_fUntouch_Timer > 0)
		{
			m_fUntouch_Timer -= Time.fixedDeltaTime;
			if(m_fUntouch_Timer <= 0)
			{
				SetUntouch(false);
			}
		}
		
		m_Tail_Rotor_Trans.Rotate(Vector3.forward, Tail_Rotor_Speed * Time.fixedDeltaTime);
		if(!m_bReady)
		{
			Move_to_Ready_Pos();
			return;
		}
		if(m_iHP > 0)
		{
			// Regeneration happens only at ItemLevel[0] == 5: one HP per HP_Recover_Time seconds
			// while below max. At full HP the timer resets, so no progress carries over.
			if(cWB_GM.WB_GM_Instance.PlayerData.ItemLevel[0] == 5)
			{
				if(m_iHP < m_iMaxHP)
				{
					m_fHP_Recover_Timer += Time.fixedDeltaTime;
					if(m_fHP_Recover_Timer >= cWB_GM.WB_GM_Instance.PlaySetting.HP_Recover_Time)
					{
						Add_HP(1);
						m_fHP_Recover_Timer = 0;
					}
				}
				else
				{
					m_fHP_Recover_Timer = 0;
				}
			}
			m_Move = Vector2.zero;
			if(cWB_GM.WB_GM_Instance.Move_Dir != Vector2.zero)
			{
				m_Move = cWB_GM.WB_GM_Instance.Move_Dir;
				// Input at or below Min_Move_Sence counts as none. Anything larger is clamped to
				// length 1.
				if(m_Move.magnitude <= Min_Move_Sence)
				{
					m_Move = Vector2.zero;
				}
				m_Move = Vector2.ClampMagnitude(m_Move,1);
			}
			if(m_Move != Vector2.zero)
			{
				m_Dir_Sprite.enabled = true;
				m_Dir_Trans.localRotation = Quaternion.LookRotation(Vector3.forward,m_Move);
			}
			else
			{
				m_Dir_Sprite.enabled = false;
			}
			Vector2 tMove_Horizontal = m_Move;
			tMove_Horizontal.y = 0;
			tMove_Horizontal.x = Mathf.Clamp(tMove_Horizontal.x,-1,1);
			// Horizontal force is x × Power × gravity magnitude × gravityScale × original mass, so
			// thrust scales with the pull of gravity.
			rigidbody2D.AddForce(tMove_Horizontal * Power * -Physics2D.gravity.y * rigidbody2D.gravityScale * m_fMass_Origional, ForceMode2D.Force);

			float tBurn_Speed = 50;
			// Moving forward (x ≥ 0) gives engine particles a speed of 50 to 100 with a 0.35 s
			// life. Moving backward gives 50 down to 25 with a 0.13 s life.
			if(tMove_Horizontal.x >= 0)
			{
				m_Engine_Effect.startSpeed = tBurn_Speed * (1+tMove_Horizontal.x);
				m_Engine_Effect.startLifetime = 0.35f;
			}
			else
			{
				m_Engine_Effect.startSpeed = tBurn_Speed * (1+tMove_Horizontal.x * 0.5f);
				m_Engine_Effect.startLifetime = 0.13f;
			}

			Vector2 tMove_Vertical = m_Move;
			tMove_Vertical.x = 0;
			tMove_Vertical.y = Mathf.Clamp(tMove_Vertical.y,-1,1);

			m_MainRotor.Up_Down(tMove_Vertical.y);
			// The +1 cancels gravity, so rotor Power 0 hovers, positive Power climbs and negative
			// Power sinks. For example, with Power 0.5 and rotor Power -1, lift is half of weight.
			rigidbody2D.AddForce(m_fMass_Origional * (m_MainRotor.Power * Power + 1) * -Physics2D.gravity * rigidbody2D.gravityScale, ForceMode2D.Force);
		}
		else
		{
			// While dead, the body only spins and is pulled by gravity, and the border checks
			// below still run.
			m_Body_Trans.Rotate(Vector3.up, Dead_Spin_Speed*Time.fixedDeltaTime);
		}

		if(transform.position.y <= cWB_GM.WB_GM_Instance.GetBorderRect().yMin)
		{
			Vector3 tPos = transform.position;
			tPos.y = cWB_GM.WB_GM_Instance.GetBorderRect().yMin;
			transform.position = tPos;
			// A dead vehicle that reaches the bottom border explodes.
			if(m_iHP <= 0)
			{
				Exp();
			}

		}
		else if(transform.position.y >= cWB_GM.WB_GM_Instance.GetBorderRect().yMax)
		{
			Vector3 tPos = transform.position;
			tPos.y = cWB_GM.WB_GM_Instance.GetBorderRect().yMax;
			transform.position = tPos;
		}

		if(transform.position.x <= cWB_GM.WB_GM_Instance.GetBorderRect().xMin)
		{
			Vector3 tPos = transform.position;
			tPos.x = cWB_GM.WB_GM_Instance.GetBorderRect().xMin;
			transform.position = tPos;
		}
		else if(transform.position.x >= cWB_GM.WB_GM_Instance.GetBorderRect().xMax)
		{
			Vector3 tPos = transform.position;
			tPos.x = cWB_GM.WB_GM_Instance.GetBorderRect().xMax;
			transform.position = tPos;

		}
	}

	public void Get_Hit(int damage)
	{
		if(Invincible)
		{
			return;
		}
		Set_To_Hit_Color();
		cWB_GM.WB_GM_Instance.Clear_Amp();
		if(!cWB_GM.WB_GM_Instance.No_Hurt_Flag)
		{
			m_iHP = Mathf.Clamp(m_iHP - damage,0,MaxHP);
		}
		cWB_GM.WB_GM_Instance.Change_Health(m_iHP,m_iMaxHP);
		cWB_GM.WB_GM_Instance.ShakeCamera_S();
		// A new clip starts only if none is playing, so rapid hits don't cut each other off. The
		// death clip can be skipped if a hit clip is still playing.
		if(!m_Body_Trans.audio.isPlaying)
		{
			if(m_iHP > 0)
			{
				m_Body_Trans.audio.clip = DalnetraTool.PickOne(Hit_Sound);
			}
			else
			{
				m_Body_Trans.audio.clip = Die_Sound;
			}
			m_Body_Trans.audio.Play();
		}
		if(m_iHP <= 0)
		{
			Die();
		}
		else
		{
			SetUntouch(true);
		}

	}

	public void Add_HP(int add)
	{
		// HP is clamped to 0..MaxHP. The number effect spawns even when HP was already full.
		m_iHP = Mathf.Clamp(m_iHP + add,0,MaxHP);
		cWB_GM.WB_GM_Instance.Change_Health(m_iHP,m_iMaxHP);
		cWB_GM.WB_GM_Instance.Ore_Pool.Spawn(HP_Num_Prefab,cWB_GM.WB_GM_Instance.Player.transform.position, Quaternion.identity);
	}
	void Die()
	{
		audio.Play();
		m_Down_Flame.Play();
		// With no drag, gravity at 30 and the collider off, the vehicle drops through everything
		// until the bottom check in FixedUpdate calls Exp.
		rigidbody2D.drag = 0;
		rigidbody2D.gravityScale = 30;
		collider2D.enabled = false;
		m_MainRotor.Die();
	}

	public void Exp()
	{
		Transform tExp = cWB_GM.WB_GM_Instance.Effect_Pool.Spawn(Burn_Prefab,transform.position,Quaternion.identity);
		DalnetraTool.Set_All_Sort(tExp.gameObject,"player",-1);
		tExp = cWB_GM.WB_GM_Instance.Effect_Pool.Spawn(Exp_Prefab,transform.position,Quaternion.identity);
		DalnetraTool.Set_All_Sort(tExp.gameObject,"player",-1);
		tExp.GetComponent<cBasic>().DestroyTime(6);
		cWB_GM.WB_GM_Instance.Border.Stop = true;
		cWB_GM.WB_GM_Instance.ShakeCamera_L();
		GameObject.DestroyObject(gameObject);
		cWB_GM.WB_GM_Instance.Die();
	}

	void Move_to_Ready_Pos()
	{
		m_fReadyTimer += Time.fixedDeltaTime;
		// The glide takes 2 s. For example, at 1 s the vehicle is halfway and rotor volume is 0.5.
		Vector2 tPos = Vector2.Lerp(cWB_GM.WB_GM_Instance.GetStartPos(),cWB_GM.WB_GM_Instance.GetReadyPos(),m_fReadyTimer/2);
		transform.position = tPos;
		m_MainRotor.Volume(m_fReadyTimer/2);
		if(!m_MainRotor.audio.isPlaying)
		{
			m_MainRotor.audio.Play();
		}
		if(m_fReadyTimer >= 2)
		{
			rigidbody2D.gravityScale = 10;
			m_bReady = true;
			cWB_GM.WB_GM_Instance.PlayerUI.Start_Tutorial();
		}
	}

	public bool Move_To_Ending(float fixedDeltaTime)
	{
		m_Weapon_Trans.rotation = Quaternion.RotateTowards(m_Weapon_Trans.rotation,m_Weapon_Point_Trans.rotation,100*fixedDeltaTime);

		m_fSound_Timer_For_Ending += fixedDeltaTime;
		// The factor multiplies the current volume every step, so the fade compounds and is faster
		// than linear. It reaches zero at 3 s.
		float tVolume = Mathf.Lerp(1,0,m_fSound_Timer_For_Ending/3);
		m_MainRotor.audio.volume *= tVolume;


		Vector2 tDir = cWB_GM.WB_GM_Instance.GetReadyPos() - transform.position;
		tDir = tDir.normalized;
		
		float tDistance = 0;
		// Returns true once within the 100 tolerance passed to Have_Arrived. Until then it moves
		// toward the ready position at Move_Ending_Speed.
		bool tArrived = DalnetraTool.Have_Arrived(transform.position,cWB_GM.WB_GM_Instance.GetReadyPos(),100,out tDistance);
		if(!tArrived)
		{
			rigidbody2D.MovePosition(rigidbody2D.position + tDir * Move_Ending_Speed * fixedDeltaTime);
		}
		return tArrived;
	}

	public bool Add_Attach()
	{
		if(m_Inactive_Attach_List.Count <= 0)
		{
			return false;
		}
		int tRan = UnityEngine.Random.Range(0,m_Inactive_Attach_List.Count);
		cAttach tAttach = m_Inactive_Attach_List[tRan];
		tAttach.ManAttach();
		m_Inactive_Attach_List.RemoveAt(tRan);
		rigidbody2D.mass += 1;
		return true;
	}
	public void Detach(cAttach attach)
	{
		m_Inactive_Attach_List.Add(attach);
		rigidbody2D.mass -= 1;
	}

	public void SetShift(bool onOff)
	{
		// Shifting disables the collider. Untouch ending checks m_bShift so it won't re-enable the
		// collider mid-shift.
		if(onOff)
		{
			m_bShift = true;
			cWB_GM.WB_GM_Instance.Shift_Camera.SetActive(true);
			collider2D.enabled = false;
			
		}
		else
		{
			m_bShift = false;
			cWB_GM.WB_GM_Instance.Shift_Camera.SetActive(false);
			collider2D.enabled = true;
		}

	}

	public void SetUntouch(bool onOff)
	{
		if(onOff)
		{
			m_bUntouch = true;
			collider2D.enabled = false;
			m_fUntouch_Timer = Untouch_Time;
		}
		else
		{
			m_bUntouch = false;
			if(!m_bShift)
			{
				collider2D.enabled = true;
			}

		}
		
	}

	public void Release_Nuke(Transform prefab)
	{
		cWB_GM.WB_GM_Instance.Mis_Pool.Spawn(prefab,transform.position,Quaternion.identity);
	}

	/// <summary>
	/// Death and enemy layers cost 1 HP. A flesh object is despawned only if a free attach slot
	/// took it, so when all slots are full it is left in place.
	/// </summary>
	void OnTriggerEnter2D(Collider2D other)
	{
		if(m_bUntouch)
		{
			return;
		}
		if(other.gameObject.layer == LayerMask.NameToLayer("death") || other.gameObject.layer == LayerMask.NameToLayer("enemy"))
		{
			Get_Hit(1);
		}
		else if(other.gameObject.layer == LayerMask.NameToLayer("flesh"))
		{
			if(Add_Attach())
			{
				other.GetComponent<cBasic>().Base_Despawn();
			}
		}
	}
	/// <summary>
	/// Same rules as OnTriggerEnter2D.
	/// </summary>
	void OnTriggerStay(Collider other)
	{
		if(m_bUntouch)
		{
			return;
		}
		if(other.gameObject.layer == LayerMask.NameToLayer("death") || other.gameObject.layer == LayerMask.NameToLayer("enemy"))
		{
			Get_Hit(1);
		}
		else if(other.gameObject.layer == LayerMask.NameToLayer("flesh"))
		{
			if(Add_Attach())
			{
				other.GetComponent<cBasic>().Base_Despawn();
			}
		}
	}

	/// <summary>
	/// Bullets are ignored while untouchable. Otherwise the bullet's Damage is applied.
	/// </summary>
	public override void BulletHit(cBullet bullet,RaycastHit2D raycastHit2D) 
	{
		if(m_bUntouch)
		{
			return;
		}
		Get_Hit(bullet.Damage);
	}

}
