/*
 * Runs a pooled enemy that follows a Bezier path found in the scene, driven by a nested phase
 * machine whose sub-phases are keyed by PhaseEnum. First, get_ready slides the enemy onto the
 * path's first point. Then wait and cycle alternate, and cycle races along the path firing stones.
 * When hit points run out, GetHit jumps straight to move, which drives the enemy along the path
 * until a "die_pos" tag is reported, and then die plays explosions and despawns it. Path positions
 * are kept relative to the border, and GetBorderPos is added back on each physics step before the
 * rigidbody is moved.
 */
using UnityEngine;
using PathologicalGames;


public class cSlinger : cHitable
{
	#region 

	#region Move

	public float 					Speed_Normal;

	public float 					Speed_Fast;

	#endregion

	#region Attack_Stone

	public Transform[] 				Stone_Prefab;

	public float 					Stone_Speed;

	#endregion

	#region Cycle

	public int Cycle_Amt_Min;

	public int Cycle_Amt_Max;

	public float Cycle_RPS;

	public float Cycle_Wait;

	#endregion

	#region Die

	public float 					Die_Timer;

	public float 					Exp_RPS;

	public ParticleSystem 			Exp_Prefab_S;

	public ParticleSystem 			Exp_Prefab_B;

	#endregion

	#region Boss

	public bool						Is_Boss;

	public AudioClip                Horn_Sound;

	public AudioClip                Power_Up_Sound;

	public AudioClip 				Shoot_Sound;

	public int                      Fly_Amt;

	#endregion

	#endregion

	/// <summary>
	/// Index into the curve's Data_Array that the curve helpers advance by ref. It is reset to 0 on
	/// spawn, and the move phase compares it with half the array length to pick a direction.
	/// </summary>
	int m_iIndex;

	/// <summary>
	/// Path-space position written by the curve helpers; the border position is added before the
	/// rigidbody is moved to it.
	/// </summary>
	Vector3 m_IdealPos;

	Vector3 m_IdealFoward;

	Vector3 m_IdealUp;

	cBezier_Curve_Maker m_Curve_Maker;

	cSlinger_Main m_Main_Phase;

	Transform m_Sprite_Trans;

	Transform m_Fire_Point;

	/// <summary>
	/// Direction of the previous Move call; a change of direction shifts m_iIndex by one before the
	/// curve helper runs.
	/// </summary>
	Left_Right m_Last_LR = Left_Right.left;
	
	protected override void Awake()
	{
		base.Awake();

		m_Sprite_Trans = DalnetraTool.GetChildTransform(gameObject, "sprite");

		m_Fire_Point = DalnetraTool.GetChildTransform(gameObject, "fire_point");

		// Needs a scene object named "slinger_path" carrying a cBezier_Curve_Maker; without it,
		// the call chain throws.
		m_Curve_Maker = GameObject.Find("slinger_path").GetComponent<cBezier_Curve_Maker>();

		m_Main_Phase = new cSlinger_Main(this);
	}
	
	public override void When_Spawned(SpawnPool pool)
	{
		base.When_Spawned(pool);
		
		m_iIndex = 0;

		m_IdealPos = m_Curve_Maker.Data_Array[0].Pos;
		
		// The enemy stays unhittable until the ready phase enables the collider.
		collider2D.enabled = false;

		cWB_GM.WB_GM_Instance.Set_Boss_Name("TRASH DUMPER");
		
		Freeze_Flag = (int)cFreeze_Flag_Type.Boss;
		
		// Resets every sub-phase and reselects get_ready, so a reused pooled instance starts its
		// sequence again.
		m_Main_Phase.Init();
	}

	protected override void Update ()
	{
		base.Update ();
		
		// Phase Update is skipped while frozen or paused; FixedUpdate below checks only the frozen
		// flag.
		if(m_bIsFrozen || m_bIsPaused)
		{
			return;
		}

		m_Main_Phase.Update(Time.deltaTime);
	}

	protected override void FixedUpdate()
	{
		base.FixedUpdate();

		if(m_bIsFrozen)
		{
			return;
		}

		m_Main_Phase.FixUpdate(Time.fixedDeltaTime);
	}
	
	/// <summary>
	/// Right walks the curve in reverse and left walks it forward. Index, ideal position, forward
	/// and up are all updated by ref, and check is forwarded so path tags can reach the caller. The
	/// rotation is the angle from world up to the ideal up, multiplied by the reverse value
	/// V2_Angle outputs.
	/// </summary>
	void Move(Left_Right lr, float deltaTime, float speed, UncertainHandler check=null)
	{
		if(lr == Left_Right.right)
		{
			if(m_Last_LR != lr)
			{
				--m_iIndex;
			}
			
			cBezier_Curve_Maker.Move_Reverse_Curve(m_Curve_Maker.Data_Array, speed, ref m_iIndex, ref m_IdealPos, ref m_IdealFoward, ref m_IdealUp, deltaTime, true, check);
		}
		else if(lr == Left_Right.left)
		{
			if(m_Last_LR != lr)
			{
				++m_iIndex;
			}
			
			cBezier_Curve_Maker.Move_Alone_Curve(m_Curve_Maker.Data_Array, speed, ref m_iIndex, ref m_IdealPos, ref m_IdealFoward, ref m_IdealUp, deltaTime, true, check);
		}

		m_Last_LR = lr;

		
		var ideal_Pos = (Vector2)m_IdealPos;
		
		ideal_Pos += cWB_GM.WB_GM_Instance.GetBorderPos();

		int reverse = 0;

		var ideal_r = DalnetraTool.V2_Angle(Vector2.up, m_IdealUp, out reverse);
		
		rigidbody2D.MovePosition(ideal_Pos);
		
		rigidbody2D.MoveRotation(ideal_r * reverse);
	}
	
	/// <summary>
	/// Spawns a random stone prefab at the fire point. Its velocity is the enemy's up direction
	/// times Stone_Speed plus the border speed, and it gets a random starting rotation.
	/// </summary>
	void Fire()
	{
		audio.PlayOneShot(Shoot_Sound, audio.volume * 0.5f);

		var stoneTrans = cWB_GM.WB_GM_Instance.Enemy_Pool.Spawn(DalnetraTool.PickOne<Transform>(Stone_Prefab), m_Fire_Point.position, transform.rotation);

		stoneTrans.rigidbody2D.velocity = transform.up * Stone_Speed;

		stoneTrans.rigidbody2D.velocity += cWB_GM.WB_GM_Instance.GetBorderSpeed();

		stoneTrans.rigidbody2D.MoveRotation(Random.Range(0f, 360f));

		stoneTrans.rigidbody2D.MovePosition(m_Fire_Point.position);
	}

	/// <summary>
	/// After the base hit logic, the boss bar shows the HP fraction, for example 30 of 120 gives
	/// 0.25. While HP remains the enemy flashes; at zero, the freeze flag returns to Normal and the
	/// machine jumps to the move phase.
	/// </summary>
	public override void GetHit()
	{
		base.GetHit();

		if(Is_Boss)
		{
			cWB_GM.WB_GM_Instance.Set_Boss_Health((float)m_iHP / (float)Max_HP);
		}

		if(m_iHP > 0)
		{
			Set_To_Hit_Color();
		}
		else
		{
			Freeze_Flag = (int)cFreeze_Flag_Type.Normal;

			if(m_bIsFrozen == true)
			{
				Freeze(int.MaxValue, false);
			}

			m_Main_Phase.Set_CurrentSubPhase((int)cSlinger_AI.PhaseEnum.move);
		}
	}

	#region Phase

	/// <summary>
	/// Shared base for the sub-phases, holding the back-reference to the enemy that they all drive.
	/// </summary>
	public class cSlinger_AI : cBasePhase
	{
		public enum PhaseEnum
		{
			none			=	0,
			get_ready		=	1,
			wait			=	2,
			move			=	3,
			cycle			=	4,
			die				=	5,
		}

		protected cSlinger m_Slinger_Script;

		public cSlinger_AI(cSlinger s_script)
		{
			m_Slinger_Script = s_script;
		}
	}

	public class cSlinger_Main : cSlinger_AI
	{
		cSlinger_Ready m_Ready;

		cSlinger_Wait m_Wait;

		cSlinger_Move m_Move;

		cSlinger_Cycle m_Cycle;

		cSlinger_Die m_Die;

		/// <summary>
		/// Next_Phase_Key chains get_ready to wait, wait to cycle and cycle back to wait in a loop.
		/// Move leads to die and die has no next key. Move is only entered from GetHit.
		/// </summary>
		public cSlinger_Main(cSlinger t_script) : base(t_script)
		{
			m_Ready = new cSlinger_Ready(t_script);

			m_Ready.Next_Phase_Key = (int)cSlinger_AI.PhaseEnum.wait;

			AddSubPhase((int)cSlinger_AI.PhaseEnum.get_ready, m_Ready);


			m_Wait = new cSlinger_Wait(t_script);

			m_Wait.Next_Phase_Key = (int)cSlinger_AI.PhaseEnum.cycle;

			AddSubPhase((int)cSlinger_AI.PhaseEnum.wait, m_Wait);


			m_Cycle = new cSlinger_Cycle(t_script);

			m_Cycle.Next_Phase_Key = (int)cSlinger_AI.PhaseEnum.wait;

			AddSubPhase((int)cSlinger_AI.PhaseEnum.cycle, m_Cycle);


			m_Move = new cSlinger_Move(t_script);

			m_Move.Next_Phase_Key = (int)cSlinger_AI.PhaseEnum.die;

			AddSubPhase((int)cSlinger_AI.PhaseEnum.move, m_Move);


			m_Die = new cSlinger_Die(t_script);

			AddSubPhase((int)cSlinger_AI.PhaseEnum.die, m_Die);


			Init();
		}
		
		/// <summary>
		/// Also runs from the constructor and from each When_Spawned.
		/// </summary>
		public override void Init()
		{
			foreach(var subPhase in m_SubPhaseDic)
			{
				subPhase.Value.Init();
			}
			
			Set_CurrentSubPhase((int)cSlinger_AI.PhaseEnum.get_ready);
			
			base.Init();
		}
	}

	public class cSlinger_Ready : cSlinger_AI
	{
		Vector2 m_Init_Pos;

		float m_MoveTimer;

		float m_WaitTimer;

		bool m_bPower_Sound_Done;

		public cSlinger_Ready(cSlinger t_script) : base(t_script)
		{
		}

		/// <summary>
		/// Runs once per phase entry, guarded by m_bUpdateHeadDone. The start point is stored
		/// relative to the border so the slide follows a moving border, and a boss's health bar is
		/// shown at 0.
		/// </summary>
		protected override void UpdateHead()
		{
			if(m_bUpdateHeadDone)
			{
				return;
			}

			m_Init_Pos = m_Slinger_Script.transform.position;
			
			m_Init_Pos -= cWB_GM.WB_GM_Instance.GetBorderPos();
			
			m_Slinger_Script.transform.rotation = Quaternion.LookRotation(Vector3.forward, m_Slinger_Script.m_Curve_Maker.Data_Array[0].Up);

			m_MoveTimer = 0;

			m_WaitTimer = 0;

			if(m_Slinger_Script.Is_Boss == true)
			{
				cWB_GM.WB_GM_Instance.On_Off_Boss_Health(true);

				cWB_GM.WB_GM_Instance.Set_Boss_Health(0);
			}

			m_bPower_Sound_Done = false;

			base.UpdateHead();
		}

		public override bool FixUpdate(float fixedDeltaTime)
		{
			UpdateHead();

			Vector2 startPos = m_Init_Pos + cWB_GM.WB_GM_Instance.GetBorderPos();
			
			Vector2 endPos = m_Slinger_Script.m_Curve_Maker.Data_Array[0].Pos2D + cWB_GM.WB_GM_Instance.GetBorderPos();

			// m_MoveTimer is the Lerp factor, so the slide takes about one second; after 0.5 s the
			// enemy is halfway.
			if(m_MoveTimer < 1.0f)
			{
				m_MoveTimer += fixedDeltaTime;

				Vector2 mid = Vector2.Lerp(startPos, endPos, m_MoveTimer);

				m_Slinger_Script.rigidbody2D.MovePosition(mid);
			}
			else if(m_MoveTimer >= 1.0f)
			{
				// A normal enemy sounds the horn, becomes hittable and moves on at once. A boss is
				// held at the end point while the bar fills over three seconds (1.5 s gives 0.5),
				// then it does the same.
				if(m_Slinger_Script.Is_Boss == false)
				{
					m_Slinger_Script.audio.PlayOneShot(m_Slinger_Script.Horn_Sound, m_Slinger_Script.audio.volume);

					m_Slinger_Script.collider2D.enabled = true;
					
					m_bGoToNextPhase = true;
					
					Init();
				}
				else
				{
					m_Slinger_Script.rigidbody2D.MovePosition(endPos);

					if(m_bPower_Sound_Done == false)
					{
						m_Slinger_Script.audio.PlayOneShot(m_Slinger_Script.Power_Up_Sound, m_Slinger_Script.audio.volume);

						m_bPower_Sound_Done = true;
					}

					m_WaitTimer += fixedDeltaTime;

					cWB_GM.WB_GM_Instance.Set_Boss_Health(m_WaitTimer / 3.0f);

					if(m_WaitTimer >= 3.0f)
					{
						m_Slinger_Script.audio.PlayOneShot(m_Slinger_Script.Horn_Sound, m_Slinger_Script.audio.volume);
						
						m_Slinger_Script.collider2D.enabled = true;

						m_bGoToNextPhase = true;

						Init();
					}

				}
			}

			return m_bGoToNextPhase;
		}
	}

	public class cSlinger_Wait : cSlinger_AI
	{
		float m_fWaitTimer;

		public cSlinger_Wait(cSlinger t_script) : base(t_script)
		{
		}

		protected override void UpdateHead()
		{
			if(m_bUpdateHeadDone)
			{
				return;
			}

			// A random pause of 1 to 2 seconds; the enemy is pinned to its path position plus the
			// border each step.
			m_fWaitTimer = Random.Range(1.0f, 2.0f);
			
			base.UpdateHead();
		}

		public override bool FixUpdate(float fixedDeltaTime)
		{
			UpdateHead();

			m_fWaitTimer -= fixedDeltaTime;

			var ideal_pos = (Vector2)m_Slinger_Script.m_IdealPos;
			
			ideal_pos += cWB_GM.WB_GM_Instance.GetBorderPos();

			m_Slinger_Script.rigidbody2D.MovePosition(ideal_pos);
			
			if(m_fWaitTimer <= 0)
			{
				m_bGoToNextPhase = true;

				Init();
			}
			
			return m_bGoToNextPhase;
		}
	}

	public class cSlinger_Move : cSlinger_AI
	{
		bool m_bDir;

		bool m_bStop;

		public cSlinger_Move(cSlinger t_script) : base(t_script)
		{

		}
		
		protected override void UpdateHead()
		{
			if(m_bUpdateHeadDone)
			{
				return;
			}

			m_bStop = false;

			m_Slinger_Script.collider2D.enabled = false;
			
			// The direction comes from the index. With 20 points, index 10 or more runs forward
			// (left) and index 9 or less runs in reverse (right).
			if(m_Slinger_Script.m_iIndex >= m_Slinger_Script.m_Curve_Maker.Data_Array.Length / 2)
			{
				m_bDir = true;
			}
			else
			{
				m_bDir = false;
			}
			
			if(m_Slinger_Script.Is_Boss)
			{
				cWB_GM.WB_GM_Instance.On_Off_Boss_Health(false);
			}

			// Plays the AudioSource's own clip; it is stopped when the phase ends.
			m_Slinger_Script.audio.Play();
			
			base.UpdateHead();
		}
		
		public override bool FixUpdate(float fixedDeltaTime)
		{
			UpdateHead();

			if(m_bStop == false)
			{
				if(m_bDir)
				{
					m_Slinger_Script.Move(Left_Right.left, fixedDeltaTime, m_Slinger_Script.Speed_Normal, Check);
				}
				else
				{
					m_Slinger_Script.Move(Left_Right.right, fixedDeltaTime, m_Slinger_Script.Speed_Normal, Check);
				}
			}
			else
			{
				m_Slinger_Script.audio.Stop();

				Init();

				m_bGoToNextPhase = true;
			}

			return m_bGoToNextPhase;
		}

		/// <summary>
		/// Callback handed to Move. A first tag of "die_pos" sets m_bStop, so the next FixUpdate
		/// stops the audio and finishes the phase.
		/// </summary>
		void Check(System.Object[] para)
		{
			if(para != null && para.Length > 0)
			{
				var tags = (para as string[]);

				if(tags[0] == "die_pos")
				{
					m_bStop = true;
				}
			}
		}
	}

	public class cSlinger_Cycle : cSlinger_AI
	{
		bool m_bF_B;
		
		int m_iStone_Amt;
		
		float m_fStone_Timer;
		
		float m_fWait_Timer;
		
		public cSlinger_Cycle(cSlinger t_script) : base(t_script)
		{
		}

		protected override void UpdateHead()
		{
			if(m_bUpdateHeadDone)
			{
				return;
			}
			
			// Picks forward or reverse travel for the whole cycle with even odds.
			m_bF_B = DalnetraTool.Chance(0.5f);
			
			// Unity's integer Random.Range excludes the maximum, so Min 3 and Max 6 give 3 to 5
			// stones.
			m_iStone_Amt = Random.Range(m_Slinger_Script.Cycle_Amt_Min, m_Slinger_Script.Cycle_Amt_Max);
			
			// The first stone comes one interval after the wait ends, for example 0.25 s at
			// Cycle_RPS 4.
			m_fStone_Timer = 1.0f / m_Slinger_Script.Cycle_RPS;
			
			// Cycle_Wait 2 gives a wait of 1.4 to 2.6 seconds.
			m_fWait_Timer = Random.Range(m_Slinger_Script.Cycle_Wait * 0.7f, m_Slinger_Script.Cycle_Wait * 1.3f);

			m_Slinger_Script.audio.Play();
			
			if(m_Slinger_Script.Is_Boss)
			{
				var fsp = cWB_GM.WB_GM_Instance.Spawner_Dic[cSpawner.SpawnerEnum.fly] as cFlySpawner;
				
				fsp.Set_Random(m_Slinger_Script.Fly_Amt);
			}
			
			base.UpdateHead();
		}
		
		public override bool FixUpdate(float fixedDeltaTime)
		{
			UpdateHead();

			if (m_bF_B)
			{
				m_Slinger_Script.Move(Left_Right.left, fixedDeltaTime, m_Slinger_Script.Speed_Fast);
			}
			else if (!m_bF_B)
			{
				m_Slinger_Script.Move(Left_Right.right, fixedDeltaTime, m_Slinger_Script.Speed_Fast);
			}

			//wait then fire
			
			m_fWait_Timer -= fixedDeltaTime;
			
			// Stones fire only after the wait, one every 1/Cycle_RPS seconds. The phase ends once
			// the count reaches zero, at once if it started at zero.
			if(m_fWait_Timer <= 0.0f)
			{
				m_fStone_Timer -= fixedDeltaTime;
					
				if(m_fStone_Timer <= 0.0f)
				{
					m_Slinger_Script.Fire();

					m_iStone_Amt--;
					
					m_fStone_Timer = 1.0f / m_Slinger_Script.Cycle_RPS;

				}
			}

			//check fire times
			if(m_iStone_Amt <= 0)
			{
				m_Slinger_Script.audio.Stop();

				Init();
				
				m_bGoToNextPhase = true;
			}
			
			return m_bGoToNextPhase;
		}
	}
	
	public class cSlinger_Die : cSlinger_AI
	{
		float m_fDie_Timer;
		
		float m_fExp_Timer;
		
		public cSlinger_Die(cSlinger t_script) : base(t_script)
		{
		}

		protected override void UpdateHead()
		{
			if(m_bUpdateHeadDone)
			{
				return;
			}
			
			m_fDie_Timer = m_Slinger_Script.Die_Timer;
			
			m_fExp_Timer = 1.0f / m_Slinger_Script.Exp_RPS;
			
			base.UpdateHead();
		}
		
		/// <summary>
		/// The timers and small explosions run on frame time, while FixUpdate below keeps the
		/// position pinned. Each explosion is placed at the sprite position plus a RandomExp
		/// offset.
		/// </summary>
		public override bool Update(float deltaTime)
		{
			UpdateHead();

			m_fDie_Timer -= deltaTime;

			m_fExp_Timer -= deltaTime;

			if(m_fExp_Timer <= 0)
			{
				m_fExp_Timer = 1.0f / m_Slinger_Script.Exp_RPS;

				var expPos = (Vector2)m_Slinger_Script.m_Sprite_Trans.position;

				expPos += DalnetraTool.RandomExp(0, 200.0f);

				var exp = cWB_GM.WB_GM_Instance.Effect_Pool.Spawn(m_Slinger_Script.Exp_Prefab_S, (Vector3)expPos, Quaternion.identity);

				DalnetraTool.Set_All_Sort(exp.gameObject, "enemy_L", 10);

				cWB_GM.WB_GM_Instance.ShakeCamera_S();
			}

			if(m_fDie_Timer <= 0)
			{
				EXP();

				Init();
				
				m_bGoToNextPhase = true;
			}
			
			return m_bGoToNextPhase;
		}

		public override bool FixUpdate (float fixedDeltaTime)
		{
			UpdateHead();
			
			var ideal_pos = (Vector2)m_Slinger_Script.m_IdealPos;
			
			ideal_pos += cWB_GM.WB_GM_Instance.GetBorderPos();

			m_Slinger_Script.rigidbody2D.MovePosition(ideal_pos);

			return m_bGoToNextPhase;
		}

		/// <summary>
		/// Final death: drops ore, plays the big explosion, adds score and amp, shakes the camera,
		/// records the kill and despawns; a boss also ends the boss fight.
		/// </summary>
		void EXP()
		{
			cWB_GM.WB_GM_Instance.SpawnOre(m_Slinger_Script.m_Sprite_Trans.position, m_Slinger_Script.Ore, m_Slinger_Script.HeartChance);
			
			var exp = cWB_GM.WB_GM_Instance.Effect_Pool.Spawn(m_Slinger_Script.Exp_Prefab_B, m_Slinger_Script.m_Sprite_Trans.position, Quaternion.identity);
			
			DalnetraTool.Set_All_Sort(exp.gameObject, "enemy_L", 10);
			
			cWB_GM.WB_GM_Instance.Add_Score(m_Slinger_Script.Score, m_Slinger_Script.m_Sprite_Trans.position);
			
			cWB_GM.WB_GM_Instance.Add_Amp(m_Slinger_Script.Amp);

			cWB_GM.WB_GM_Instance.ShakeCamera_L();
			
			cWB_GM.WB_GM_Instance.Kill_Some_One(cWB_GM.EnemyType.slinger);
			
			m_Slinger_Script.Base_Despawn();
			
			if(m_Slinger_Script.Is_Boss)
			{
				cWB_GM.WB_GM_Instance.End_Boss();
			}
		}
	}

	#endregion
}
