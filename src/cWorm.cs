/*
 * Runs a segmented boss whose pooled head spawns its body segments on spawn. A phase machine
 * (cWorm_Main) moves it through ready, trace, go_out and cycle until it dies. Update passes frame
 * time to the phases and FixedUpdate passes physics time. FixedUpdate also records head positions
 * into a history that the segments replay at fixed offsets, which makes them trail behind. Damage
 * counts only while the eye is open and the head is inside the border rect. The nested phase
 * classes read and write the worm's private fields directly.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;

public class cWorm : cHitable 
{

	public Transform[] Body_Prefab;
	public int Post_List_Length;
	/// <summary>
	/// Step counts into the position history, summed per segment: gaps {4,4,4} place segments at
	/// history indices 4, 8 and 12. The running sum must stay below Post_List_Length.
	/// </summary>
	public int[] Body_Gap;
	public float Move_Speed;
	public AudioClip Power_Up_Sound;
	
	public float Angle_Speed;
	
	public Transform Bullet_Prefab;

	public int Trace_Attack_Head_Num;

	public float Trace_Spread_Angle;
	public float Trace_Attack_RPS = 1f;

	public float Bullet_Speed;

	/// <summary>
	/// Damage the worm can take in one trace phase before it closes its eye and leaves.
	/// </summary>
	public int Anger_Point;
	public float Out_Distance;

	public float Cycle_Attack_RPS;

	public int Cycle_Attack_Head_Num;

	public float Cycle_Attack_Time;

	public float Cycle_Attack_Spread_Angle;

	public Transform Lava_Prefab;
	public int Max_Lava_Amt;

	public float Lay_Lava_Time;
	public float Die_Time;

	public float Exp_FPS;
	public ParticleSystem Exp_Prefab_S;
	public ParticleSystem Exp_Prefab_B;

	public AudioClip Death_Sound;
	public AudioClip Ready_sound;

	public AudioClip Fire_Ball;
	
	private int m_iIndex;
	
	private Vector3 m_IdealPos;
	private Vector3 m_IdealFoward;
	private Vector3 m_IdealUp;
	
	private Transform[] m_Body_Trans;
	
	private bool m_bMoving;
	
	/// <summary>
	/// Head positions with the newest first, kept at Post_List_Length entries.
	/// </summary>
	private List<Vector3> m_Move_Pos;

	private cBezier_Curve_Maker[] m_Path;
	
	private Transform m_Sprite_Trans;

	private bool m_bEyeOpen;

	private int m_iAnger_Point;

	private bool m_bCan_Lay_Lava;
	private float m_fLay_Lava_Timer;
	
	/// <summary>
	/// Heading that steering turns from, kept apart from the transform rotation.
	/// </summary>
	private Quaternion m_True_Rotation;
	
	private cWorm_Main m_Main_Phase;

	protected override void Awake()
	{
		base.Awake();

		m_Sprite_Trans = DalnetraTool.GetChildTransform(gameObject, "sprite");

		// Needs a scene object named worm_path; the ready phase heads for the first point of its
		// first curve.
		GameObject path_group = GameObject.Find("worm_path");
		m_Path = path_group.GetComponentsInChildren<cBezier_Curve_Maker>();
	
		m_Body_Trans = new Transform[Body_Prefab.Length];

		m_Move_Pos = new List<Vector3>(Post_List_Length);

		// Filled with the start position so every segment index is valid before the worm first
		// moves.
		for(int i = 0; i < Post_List_Length;i ++)
		{
			m_Move_Pos.Add(transform.position);
		}

		m_Main_Phase = new cWorm_Main(this);
	}

	public override void When_Spawned (SpawnPool pool)
	{
		base.When_Spawned(pool);
		
		for(int i = 0; i < m_Body_Trans.Length;i ++)
		{
			m_Body_Trans[i] = cWB_GM.WB_GM_Instance.Enemy_Pool.Spawn(Body_Prefab[i]);
			m_Body_Trans[i].position = transform.position;
			
			m_Body_Trans[i].renderer.sortingLayerName = renderer.sortingLayerName;
			// Each segment sorts one below the one before it, so segment i gets the head's order
			// minus i+1 and the head draws on top.
			m_Body_Trans[i].renderer.sortingOrder  = renderer.sortingOrder - i - 1;
		}

		m_bMoving = false;

		// Refilled on each spawn so a reused pooled worm does not replay its old path.
		m_Move_Pos.Clear();

		for(int i = 0; i < Post_List_Length;i ++)
		{
			m_Move_Pos.Add(transform.position);
		}	

		cWB_GM.WB_GM_Instance.Set_Boss_Name("THE PARASITE");
		cWB_GM.WB_GM_Instance.On_Off_Boss_Health(true);
		// The bar starts empty and the ready phase fills it over three seconds.
		cWB_GM.WB_GM_Instance.Set_Boss_Health(0f);	

		Freeze_Flag = (int)cFreeze_Flag_Type.Boss;	

		// The delay is randomized by ±20%: a Lay_Lava_Time of 5 gives 4 to 6 seconds.
		m_fLay_Lava_Timer = Random.Range(Lay_Lava_Time*0.8f, Lay_Lava_Time*1.2f);

		m_Main_Phase.Init();
	}

	public override void When_Despawn()
	{
		base.When_Despawn();

		for(int i = 0; i < m_Body_Trans.Length;i ++)
		{
			cWB_GM.WB_GM_Instance.Enemy_Pool.Despawn(m_Body_Trans[i]);
		}
		
	}
	
	protected override void Update()
	{
		base.Update();

		// Phases that advance in Update, such as die, stop while frozen or paused.
		if(m_bIsFrozen || m_bIsPaused)
			return;

		m_Main_Phase.Update(Time.deltaTime);
	}
	
	protected override void FixedUpdate()
	{
		base.FixedUpdate();

		if(m_bIsFrozen)
			return;

		// Lava drops from the tail segment only while go_out has enabled it, while the global lava
		// count is below the cap, and while the tail is inside the border.
		if(m_bCan_Lay_Lava && cLava.Lava_Amt < Max_Lava_Amt)
		{
			if(cWB_GM.WB_GM_Instance.GetBorderRect().Contains(m_Body_Trans[m_Body_Trans.Length - 1].position))
			{
				m_fLay_Lava_Timer -= Time.fixedDeltaTime;

				if(m_fLay_Lava_Timer <= 0f)
				{
					cWB_GM.WB_GM_Instance.Enemy_Pool.Spawn(Lava_Prefab, 
					                                                          m_Body_Trans[m_Body_Trans.Length - 1].position,
					                                                          Quaternion.identity);

					
					m_fLay_Lava_Timer = Random.Range(Lay_Lava_Time*0.8f, Lay_Lava_Time*1.2f);
				}
			}
		}

		if(m_bMoving)
		{
			// After this insert and trim, m_Move_Pos[k] is where the head was k fixed steps ago.
			m_Move_Pos.Insert(0,transform.position);
			if(m_Move_Pos.Count > Post_List_Length)
				m_Move_Pos.RemoveAt(m_Move_Pos.Count-1);
			
			int next_index = 0;
			for(int i = 0;i < m_Body_Trans.Length;i ++)
			{
				next_index += Body_Gap[i];
				m_Body_Trans[i].rigidbody2D.MovePosition(m_Move_Pos[next_index]);
			}		
		}
		
		// Phases steer the head after the segments are placed, so the segments use this step's
		// history.
		m_Main_Phase.FixUpdate(Time.fixedDeltaTime);
	}

	/// <summary>
	/// Ignores damage when the worm is already dead, its eye is closed, or the head is outside the
	/// border. Returns true only for the hit that takes HP to zero or below.
	/// </summary>
	public override bool Hit (int damage)
	{
		if(m_iHP <= 0)
			return false;

		if(!m_bEyeOpen)
			return false;

		if(!cWB_GM.WB_GM_Instance.GetBorderRect().Contains(transform.position))
			return false;

		m_iHP -= damage;
		m_iAnger_Point -= damage;
		GetHit();

		if( m_iHP <= 0)
			return true;

		return false;
	}

	/// <summary>
	/// Uses the same guards and HP and anger bookkeeping as Hit, for bullet damage.
	/// </summary>
	public override void BulletHit (cBullet bullet, RaycastHit2D raycastHit2D)
	{
		if(m_iHP <= 0)
			return;
		
		if(!m_bEyeOpen)
			return;

		if(!cWB_GM.WB_GM_Instance.GetBorderRect().Contains(transform.position))
			return;

		m_iHP -= bullet.Damage;
		m_iAnger_Point -= bullet.Damage;
		GetHit();

		return;
	}
	
	/// <summary>
	/// Uses the same guards and bookkeeping as Hit, for beam damage.
	/// </summary>
	public override void BeamHit (int damage, RaycastHit2D raycastHit2D)
	{
		if(m_iHP <= 0)
			return;
		
		if(!m_bEyeOpen)
			return;

		if(!cWB_GM.WB_GM_Instance.GetBorderRect().Contains(transform.position))
			return;

		m_iHP -= damage;
		m_iAnger_Point -= damage;
		GetHit();
		
		return;
	}

	public override void GetHit ()
	{
		base.GetHit ();

		// The bar shows HP divided by Max_HP, so 300 of 1200 gives 0.25.
		cWB_GM.WB_GM_Instance.Set_Boss_Health((float)m_iHP/(float)Max_HP);

		if(m_iHP > 0)
		{
			Set_To_Hit_Color();

			// Running out of anger closes the eye, so later hits are ignored, and forces go_out.
			if(m_iAnger_Point <= 0)
			{
				GetComponent<Animator>().SetBool("open",false);
				m_bEyeOpen = false;
				m_Main_Phase.Set_CurrentSubPhase((int)cWorm_AI.PhaseEnum.go_out);
			}
		}
		else
		{
			// The boss freeze flag is dropped, and Freeze is called if the worm is frozen. The die
			// phase advances in Update, which returns early while m_bIsFrozen is set.
			Freeze_Flag = (int)cFreeze_Flag_Type.Normal;
			if(m_bIsFrozen)
				Freeze(int.MaxValue, false);
			m_Main_Phase.Set_CurrentSubPhase((int)cWorm_AI.PhaseEnum.die);
		}
	}
	
	/// <summary>
	/// Follows a curve's data array at Move_Speed, stepping the index and ideal pose by ref, and
	/// aims m_True_Rotation along the curve.
	/// </summary>
	private void Move_Along_Path(cBezier_Curve_Maker path, float fixedDeltaTime)
	{
		cBezier_Curve_Maker.Move_Alone_Curve(path.Data_Array, Move_Speed, 
		                                     ref m_iIndex, ref m_IdealPos, ref m_IdealFoward, ref m_IdealUp, 
		                                     fixedDeltaTime, true, null);
		
		rigidbody2D.MovePosition(m_IdealPos);
		
		m_True_Rotation = Quaternion.LookRotation(Vector3.forward, m_IdealFoward);
	}

	/// <summary>
	/// Fans head_num bullets evenly across spread_angle, centred on dir. For example, 3 heads over
	/// 30 degrees fire at -15, 0 and +15 degrees. Each bullet flies along its up vector at
	/// Bullet_Speed, and one sound plays per volley.
	/// </summary>
	private void Fire(Vector2 dir, int head_num, float spread_angle)
	{
		float rotate_angle = -spread_angle/2f;
		
		for(int i = 0;i < head_num;i ++)
		{	
			Quaternion rotate = Quaternion.LookRotation(Vector3.forward, dir);
			rotate = rotate * Quaternion.AngleAxis(rotate_angle, Vector3.forward);
			
			Transform bullet = cWB_GM.WB_GM_Instance.Bullet_Pool.Spawn(Bullet_Prefab, transform.position,rotate);
			bullet.rigidbody2D.velocity = bullet.up * Bullet_Speed;
			
			rotate_angle += spread_angle/(head_num-1);
		}

		audio.PlayOneShot(Fire_Ball, audio.volume);
	}

	/// <summary>
	/// Turns the heading toward the point by at most Angle_Speed*dt degrees, then moves
	/// Move_Speed*dt along the new heading. The worm therefore curves toward targets rather than
	/// snapping to them.
	/// </summary>
	private void Try_Move_To_Point(Vector2 point, float fixedDeltaTime)
	{
		Vector2 dir_to_point = point - (Vector2)transform.position;
		
		Quaternion dir_quater = Quaternion.LookRotation(Vector3.forward, dir_to_point);
		
		m_True_Rotation = Quaternion.RotateTowards(m_True_Rotation, dir_quater, Angle_Speed*fixedDeltaTime);
		
		Vector2 move_dir = m_True_Rotation*Vector2.up;
		
		Vector2 target =  rigidbody2D.position + move_dir*Move_Speed*fixedDeltaTime;;
		
		rigidbody2D.MovePosition(target);
	}

	/// <summary>
	/// Base of the worm phases; PhaseEnum values are the sub-phase keys used by cWorm_Main.
	/// </summary>
	public class cWorm_AI : cBasePhase
	{
		public enum PhaseEnum
		{
			none,
			ready,
			trace,
			go_out,
			cycle,
			die
		}
		
		protected cWorm m_Worm_Script;
		
		public cWorm_AI (cWorm worm_Script)
		{
			m_Worm_Script = worm_Script;
		}
	}

	public class cWorm_Cycle_Attack : cWorm_AI
	{
		private float m_fTimer;
		private float m_fAttackTimer;

		private bool m_bAttack;

		private Vector2 m_Cycle_Target;
		
		public cWorm_Cycle_Attack (cWorm worm_Script) : base (worm_Script)
		{
		}
		
		/// <summary>
		/// Setup runs on the phase's first tick, guarded by m_bUpdateHeadDone.
		/// </summary>
		protected override void UpdateHead ()
		{
			if(m_bUpdateHeadDone)
				return;
			
			m_fAttackTimer = 1f/m_Worm_Script.Cycle_Attack_RPS;

			m_bAttack = false;

			m_fTimer = m_Worm_Script.Cycle_Attack_Time;

			base.UpdateHead ();
		}
		
		public override bool FixUpdate (float fixedDeltaTime)
		{
			UpdateHead();

			// First heads for the origin. Within 100 units it fixes a target 100 units to its
			// right and steers toward it, firing toward its left every 1/Cycle_Attack_RPS seconds.
			// The Cycle_Attack_Time countdown runs only while attacking.
			if(!m_bAttack)
			{
				m_Worm_Script.Try_Move_To_Point(Vector2.zero, fixedDeltaTime);

				if(m_Worm_Script.transform.position.magnitude <= 100f)
				{
					m_bAttack = true;
					m_Cycle_Target = (Vector2)(m_Worm_Script.m_True_Rotation*Vector2.right*100f);
				}
			}	
			else
			{
				m_Worm_Script.Try_Move_To_Point(m_Cycle_Target, fixedDeltaTime);

				m_fAttackTimer -= fixedDeltaTime;

				if(m_fAttackTimer <= 0f)
				{
					Vector2 dir = (Vector2)(m_Worm_Script.m_True_Rotation*(-Vector2.right));

					m_Worm_Script.Fire(dir,m_Worm_Script.Cycle_Attack_Head_Num,m_Worm_Script.Cycle_Attack_Spread_Angle);

					m_fAttackTimer = 1f/m_Worm_Script.Cycle_Attack_RPS;
				}

				m_fTimer -= fixedDeltaTime;
			}

			if(m_fTimer <= 0f)
			{
				// Going out now leads back to trace, so the loop runs trace, go_out, cycle,
				// go_out, trace.
				m_Worm_Script.m_Main_Phase.Set_Out_Next(PhaseEnum.trace);
				Init();
				m_bGoToNextPhase = true;
			}	

			return m_bGoToNextPhase;
		}
	}

	public class cWorm_Die : cWorm_AI
	{
		private float m_fDie_Timer;
		private float m_fExp_Timer;
		
		public cWorm_Die (cWorm worm_Script) : base (worm_Script)
		{
		}
		
		protected override void UpdateHead ()
		{
			if(m_bUpdateHeadDone)
				return;

			// Hides the boss bar, stops segment trailing and plays the death clip.
			cWB_GM.WB_GM_Instance.On_Off_Boss_Health(false);
		
			m_fDie_Timer = m_Worm_Script.Die_Time;
			
			m_fExp_Timer = 1f/m_Worm_Script.Exp_FPS;

			m_Worm_Script.m_bMoving = false;
			
			m_Worm_Script.audio.clip = m_Worm_Script.Death_Sound;
			m_Worm_Script.audio.Play();
			
			base.UpdateHead ();
		}
		
		public override bool Update (float deltaTime)
		{
			UpdateHead();
			
			m_fDie_Timer -= deltaTime;
			
			m_fExp_Timer -= deltaTime;
			// Small explosions fire Exp_FPS times a second at a random segment, offset by
			// RandomExp(0, 100), until Die_Time runs out.
			if(m_fExp_Timer <= 0f)
			{
				m_fExp_Timer = 1f/m_Worm_Script.Exp_FPS;
				
				int which_body = Random.Range(0, m_Worm_Script.m_Body_Trans.Length);
				
				Vector2 pos = m_Worm_Script.m_Body_Trans[which_body].position;
				pos += DalnetraTool.RandomExp(0f, 100f);
				
				ParticleSystem exp = cWB_GM.WB_GM_Instance.Effect_Pool.Spawn(m_Worm_Script.Exp_Prefab_S, 
				                                                                pos,
				                                                                Quaternion.identity);

				DalnetraTool.Set_All_Sort(exp.gameObject, "enemy_L", 10);
				
				cWB_GM.WB_GM_Instance.ShakeCamera_S();
			}
			
			if(m_fDie_Timer <= 0f)
			{
				EXP();
				Init();
				m_bGoToNextPhase = true;
			}	
			
			return m_bGoToNextPhase;
		}

		/// <summary>
		/// Final payout of ore, a large explosion, score, amp and a kill count. It then calls
		/// Base_Despawn and End_Boss.
		/// </summary>
		private void EXP()
		{
			cWB_GM.WB_GM_Instance.SpawnOre(m_Worm_Script.transform.position, m_Worm_Script.Ore, m_Worm_Script.HeartChance);
			
			ParticleSystem exp = cWB_GM.WB_GM_Instance.Effect_Pool.Spawn(m_Worm_Script.Exp_Prefab_B, 
			                                                                m_Worm_Script.transform.position,
			                                                                Quaternion.identity);
			
			DalnetraTool.Set_All_Sort(exp.gameObject, "enemy_L", 10);
			
			cWB_GM.WB_GM_Instance.Add_Score(m_Worm_Script.Score, m_Worm_Script.transform.position);
			cWB_GM.WB_GM_Instance.Add_Amp(m_Worm_Script.Amp);
			
			cWB_GM.WB_GM_Instance.ShakeCamera_L();

			cWB_GM.WB_GM_Instance.Kill_Some_One(cWB_GM.EnemyType.worm);
			
			m_Worm_Script.Base_Despawn();

			cWB_GM.WB_GM_Instance.End_Boss();
		}
	}

	public class cWorm_Go_Out : cWorm_AI
	{
		private Vector2 m_Pos;
		
		public cWorm_Go_Out (cWorm worm_Script) : base (worm_Script)
		{
		}
		
		protected override void UpdateHead ()
		{
			if(m_bUpdateHeadDone)
				return;

			// Lava laying is enabled only during go_out. The target lies 5000 units out along the
			// head's direction from the origin, or straight up when the head is at the origin.
			m_Worm_Script.m_bCan_Lay_Lava = true;

			Vector2 dir = m_Worm_Script.transform.position.normalized;

			if(dir == Vector2.zero)
				dir = Vector2.up;

			m_Pos = dir * 5000;

			base.UpdateHead ();
		}
		
		public override bool FixUpdate (float fixedDeltaTime)
		{
			UpdateHead();
			
			m_Worm_Script.Try_Move_To_Point(m_Pos, fixedDeltaTime);

			// The phase ends when the segment at index 5 leaves the border, which needs at least
			// six segments; lava stops at that point.
			if(!cWB_GM.WB_GM_Instance.GetBorderRect().Contains(m_Worm_Script.m_Body_Trans[5].position))
			{
				m_Worm_Script.m_bCan_Lay_Lava = false;
				Init();
				m_bGoToNextPhase = true;
			}			
			
			return m_bGoToNextPhase;
		}
	}

	public class cWorm_Main : cWorm_AI
	{
		private cWorm_Ready m_Ready;
		private cWorm_Trace m_Trace;
		private cWorm_Go_Out m_Out;
		private cWorm_Cycle_Attack m_Cycle;
		private cWorm_Die m_Die;

		public cWorm_Main (cWorm worm_Script) : base (worm_Script)
		{
			// The sub-phase chain is ready, trace, go_out. At run time trace sets go_out's next
			// phase to cycle, and cycle sets it back to trace; die gets no next phase here.
			m_Ready = new cWorm_Ready(worm_Script);
			m_Ready.Next_Phase_Key = (int)PhaseEnum.trace;
			AddSubPhase((int)PhaseEnum.ready, m_Ready);
			
			m_Trace = new cWorm_Trace(worm_Script);
			m_Trace.Next_Phase_Key = (int)PhaseEnum.go_out;
			AddSubPhase((int)PhaseEnum.trace, m_Trace);
			
			m_Out = new cWorm_Go_Out(worm_Script);
			AddSubPhase((int)PhaseEnum.go_out, m_Out);
			
			m_Cycle = new cWorm_Cycle_Attack(worm_Script);
			m_Cycle.Next_Phase_Key = (int)PhaseEnum.go_out;
			AddSubPhase((int)PhaseEnum.cycle, m_Cycle);

			m_Die = new cWorm_Die(worm_Script);
			AddSubPhase((int)PhaseEnum.die, m_Die);

			Init();
		}

		public override void Init ()
		{
			// Resets every sub-phase and restarts from ready; When_Spawned calls this on each
			// spawn.
			foreach( KeyValuePair<int, cBasePhase> item in m_SubPhaseDic )
			{
				item.Value.Init();
			}
			
			Set_CurrentSubPhase((int)PhaseEnum.ready);
			
			base.Init ();
		}

		public void Set_Out_Next(PhaseEnum next)
		{
			m_Out.Next_Phase_Key = (int)next;
		}
	}

	public class cWorm_Ready : cWorm_AI
	{
		private bool m_bMove_Center;
		private float m_WaitTimer;
		private bool m_bPower_Sound_Done;

		public cWorm_Ready (cWorm worm_Script) : base (worm_Script)
		{
		
		}

		protected override void UpdateHead ()
		{
			if(m_bUpdateHeadDone)
				return;
			
			m_Worm_Script.m_bMoving = true;

			m_bMove_Center = false;

			m_WaitTimer = 0f;
			m_bPower_Sound_Done = false;

			base.UpdateHead ();
		}
		
		public override bool FixUpdate (float fixedDeltaTime)
		{
			UpdateHead();

			// Moves straight toward the first point of m_Path[0] at Move_Speed until it arrives.
			if(!m_bMove_Center)
			{
				float sqr_distance = 0f;
				Vector2 dir = m_Worm_Script.m_Path[0].Data_Array[0].Pos2D - m_Worm_Script.rigidbody2D.position;
				
				Vector2 target =  m_Worm_Script.rigidbody2D.position + dir.normalized * m_Worm_Script.Move_Speed * fixedDeltaTime;
				
				// The arrival radius 49 is a squared distance, 7 units.
				m_bMove_Center = DalnetraTool.Have_Arrived(m_Worm_Script.rigidbody2D.position,
				                                      m_Worm_Script.m_Path[0].Data_Array[0].Pos2D,
				                                      49f,
				                                      out sqr_distance);

				if(!m_bMove_Center)
				{
					m_Worm_Script.rigidbody2D.MovePosition(target);
					m_Worm_Script.m_True_Rotation = Quaternion.LookRotation(Vector3.forward, dir);
				}
				else
				{
					// Arrival resets the path index and ideal position to the path start.
					m_Worm_Script.m_iIndex = 0;
					m_Worm_Script.m_IdealPos = m_Worm_Script.m_Path[0].Data_Array[0].Pos2D;
				}
			}
			else
			{
				// Plays the power-up sound once, then fills the bar over 3 seconds (1.5 s gives
				// 0.5) before moving on to trace.
				if(!m_bPower_Sound_Done)
				{
					m_Worm_Script.audio.PlayOneShot(m_Worm_Script.Power_Up_Sound, m_Worm_Script.audio.volume);
					m_bPower_Sound_Done = true;
				}

				m_WaitTimer += fixedDeltaTime;

				cWB_GM.WB_GM_Instance.Set_Boss_Health(m_WaitTimer/3f);	

				if(m_WaitTimer >= 3f)
				{
					m_Worm_Script.m_bMoving = true;
					m_Worm_Script.audio.PlayOneShot(m_Worm_Script.Ready_sound, m_Worm_Script.audio.volume);
					m_bGoToNextPhase = true;
					Init();
				}			
			}

			return m_bGoToNextPhase;
		}
	}

	public class cWorm_Trace : cWorm_AI
	{
		private float m_fTimer;
		
		public cWorm_Trace (cWorm worm_Script) : base (worm_Script)
		{
			
		}
		
		protected override void UpdateHead ()
		{
			if(m_bUpdateHeadDone)
				return;
			
			
			// Shots come at random gaps of 60–140% of 1/Trace_Attack_RPS, so an RPS of 2 gives 0.3
			// to 0.7 seconds. Entering the phase also resets anger, opens the eye and points
			// go_out to cycle.
			float attack_timer = 1f/m_Worm_Script.Trace_Attack_RPS;
			
			m_fTimer = Random.Range(attack_timer*0.6f, attack_timer*1.4f);

			m_Worm_Script.m_iAnger_Point = m_Worm_Script.Anger_Point;

			m_Worm_Script.GetComponent<Animator>().SetBool("open",true);
			m_Worm_Script.m_bEyeOpen = true;

			m_Worm_Script.m_Main_Phase.Set_Out_Next(PhaseEnum.cycle);

			base.UpdateHead ();
		}
		
		public override bool FixUpdate (float fixedDeltaTime)
		{
			UpdateHead();

			// With no player the phase ends at once without moving.
			if(cWB_GM.WB_GM_Instance.Player == null)
			{
				m_bGoToNextPhase = true;
				Init();
			}

			if(cWB_GM.WB_GM_Instance.Player != null)
				m_Worm_Script.Try_Move_To_Point(cWB_GM.WB_GM_Instance.Player.transform.position, fixedDeltaTime);
			else
				return m_bGoToNextPhase;

			m_fTimer -= fixedDeltaTime;
			if(m_fTimer <= 0f)
			{
				// Aims the volley from the head toward the player's current position.
				Vector2 dir = (Vector2)(cWB_GM.WB_GM_Instance.Player.transform.position - m_Worm_Script.transform.position);
				
				m_Worm_Script.Fire(dir,m_Worm_Script.Trace_Attack_Head_Num,m_Worm_Script.Trace_Spread_Angle);

				float attack_timer = 1f/m_Worm_Script.Trace_Attack_RPS;
				m_fTimer = Random.Range(attack_timer*0.6f, attack_timer*1.4f);
			}
			
			return m_bGoToNextPhase;
		}
	}

	public class cWorm_Wait : cWorm_AI
	{
		private float m_fWaitTimer;
		
		public cWorm_Wait (cWorm worm_Script) : base (worm_Script)
		{
		
		}
		
		protected override void UpdateHead ()
		{
			if(m_bUpdateHeadDone)
				return;
			
			// Waits a random 2 to 3 seconds with the eye open, then reports done.
			m_fWaitTimer = Random.Range(2f, 3f);
			
			
			
			m_Worm_Script.GetComponent<Animator>().SetBool("open",true);
			m_Worm_Script.m_bEyeOpen = true;
			
			base.UpdateHead ();
		}
		
		public override bool FixUpdate (float fixedDeltaTime)
		{
			UpdateHead();

			m_fWaitTimer -= fixedDeltaTime;

			if(m_fWaitTimer <= 0f)
			{
				m_bGoToNextPhase = true;
				Init();
			}
			
			return m_bGoToNextPhase;
		}
	}
	
}
