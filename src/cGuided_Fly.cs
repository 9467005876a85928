/*
 * Drives a pooled enemy through a small phase machine, moving relative to a scrolling border.
 * cGuided_Fly_Main owns the sub-phases, starts in normal and follows each phase's Next_Phase_Key:
 * normal, small_big and charge hand over to wait, and wait picks charge while m_fAct_Timer is
 * still positive, otherwise leave. The phases share state through the outer instance, chiefly
 * m_Move_Dir, which they set for movement and which Update reads to turn the base child left or
 * right. FixedUpdate counts down m_fAct_Timer and steps the phase machine, and When_Spawned resets
 * scale, facing, collider and timers each time the pool reuses the fly.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;
using System.Linq;
using System;

public class cGuided_Fly : cHitable
{
  public ParticleSystem FlyMeat;
	public float Turn_Speed;
	public float ScaleTime;
	public float SB_Speed;
	public float Wait_Time;
	public float Charge_Speed;
	public float Act_Time;
	
	/// <summary>
	/// Remaining active time, drawn in When_Spawned within 30% either side of Act_Time and lowered
	/// every unfrozen physics step; once it is no longer positive, the next finished wait leads to
	/// leave instead of another charge.
	/// </summary>
	float m_fAct_Timer;
	/// <summary>
	/// Child named "base"; facing turns rotate this child, not the root transform.
	/// </summary>
	Transform m_Base_Trans;
	/// <summary>
	/// Facing targets for the base transform; Update eases toward m_Left_Facing when moving left and
	/// m_Right_Facing when moving right.
	/// </summary>
	Quaternion m_Left_Facing = Quaternion.LookRotation(Vector3.forward);
	Quaternion m_Right_Facing = Quaternion.LookRotation(Vector3.back);
	/// <summary>
	/// Shared direction written by Normal, Charge, Leave and Set_SB_Dir; the sign of its x picks
	/// the facing in Update. Charge sets it only so that Update faces the player, because its own
	/// motion follows To_Target.
	/// </summary>
	Vector2 m_Move_Dir;
	
	#region Phase
	public class cGuided_Fly_AI:cBasePhase 
	{
			protected cGuided_Fly m_GF_Script;
			public cGuided_Fly_AI(
				cGuided_Fly GF_script
			):base()
			{
					m_GF_Script=GF_script;	
			}
			
			public enum PhaseEnum
			{
					none,
					small_big,
					wait,
					charge,
					leave,
					normal
			}
	}
	
	
	cGuided_Fly_Main m_Main_Phase;
	
	public class cGuided_Fly_Main : cGuided_Fly_AI
	{
			cGuided_Fly_Normal m_Normal;
			cGuided_Fly_SB m_SB;
			cGuided_Fly_Wait m_Wait ;
			cGuided_Fly_Charge m_Charge ;
			cGuided_Fly_Leave m_Leave;
		
			public cGuided_Fly_Main(
					cGuided_Fly GF_script
			):base(GF_script)
			{
					m_Normal=new cGuided_Fly_Normal(
							GF_script
					);
					m_Normal.Next_Phase_Key=(int)cGuided_Fly_AI.PhaseEnum.wait;
					AddSubPhase((int)cGuided_Fly_AI.PhaseEnum.normal,m_Normal);
	
					m_SB=new cGuided_Fly_SB(
							GF_script
					);
					m_SB.Next_Phase_Key=(int)cGuided_Fly_AI.PhaseEnum.wait;
					AddSubPhase((int)cGuided_Fly_AI.PhaseEnum.small_big,m_SB);
					
					m_Wait=new cGuided_Fly_Wait(
							GF_script
					);
					// Wait gets no fixed Next_Phase_Key here; it chooses charge or leave itself
					// when its timer ends.
					AddSubPhase((int)cGuided_Fly_AI.PhaseEnum.wait,m_Wait);
					
					m_Charge=new cGuided_Fly_Charge(
							GF_script

					);
					m_Charge.Next_Phase_Key=(int)cGuided_Fly_AI.PhaseEnum.wait;
					AddSubPhase((int)cGuided_Fly_AI.PhaseEnum.charge,m_Charge);
					
					m_Leave=new cGuided_Fly_Leave(
							GF_script
					);
					AddSubPhase((int)cGuided_Fly_AI.PhaseEnum.leave,m_Leave);
				
					Init();
			}
			

			/// <summary>
			/// Resets every sub-phase before selecting normal, so a respawned fly restarts from the
			/// approach even if it died mid-charge.
			/// </summary>
			public override void Init()
			{
					foreach(KeyValuePair<int,cBasePhase> item in m_SubPhaseDic)
					{
							item.Value.Init();
					}
					
					Set_CurrentSubPhase(
							(int)cGuided_Fly_AI.PhaseEnum.normal
					);
					
					base.Init();
			}
	}
	
	public class cGuided_Fly_Normal:cGuided_Fly_AI
	{
			public cGuided_Fly_Normal(
					cGuided_Fly GF_script
			):base(GF_script)
			{
					
			}
			
			protected override void UpdateHead ()
			{
					if(m_bUpdateHeadDone)
					{
							return;	
					}
					
					
					// Heads toward the border centre horizontally: a fly left of it moves right,
					// and any other fly moves left.
					if(m_GF_Script.transform.position.x<cWB_GM.WB_GM_Instance.GetBorderPos().x)
					{
							m_GF_Script.m_Move_Dir=Vector2.right;
					}
					else
					{
							m_GF_Script.m_Move_Dir=-Vector2.right;	
					}
					
			
					base.UpdateHead ();
			}
			public override bool FixUpdate (float fixedDeltaTime)
			{
					UpdateHead();
					
					
					Vector2 NewPos=m_GF_Script.rigidbody2D.position;
							// Border speed is added in every phase so that motion is relative to
							// the moving border; the approach travels at Charge_Speed.
							NewPos+=(
									m_GF_Script.m_Move_Dir.normalized*
									m_GF_Script.Charge_Speed+
									cWB_GM.WB_GM_Instance.GetBorderSpeed()
							)*fixedDeltaTime;
					m_GF_Script.rigidbody2D.MovePosition(NewPos);
					
					
					// Ends the approach once within 570 units horizontally of the border centre;
					// with the centre at x=0, a fly coming from x=-800 stops at about x=-569 and
					// waits there.
					if(
							Mathf.Abs(
									m_GF_Script.rigidbody2D.position.x-
									cWB_GM.WB_GM_Instance.GetBorderPos().x
							)<570
					)
					{
							Init();
							m_bGoToNextPhase=true;
					}
					

					return m_bGoToNextPhase;
			}
	}
	
	public class cGuided_Fly_SB:cGuided_Fly_AI
	{
			float m_ScaleTimer;
			public cGuided_Fly_SB(
					cGuided_Fly GF_script
			):base(GF_script)
			{
			
			}
			
			protected override void UpdateHead ()
			{
					if(m_bUpdateHeadDone)
					{
							return;	
					}
					
					
					m_ScaleTimer=0;
					
					// The collider stays off while growing, so the fly takes no collisions until
					// it reaches full size.
					m_GF_Script.collider2D.enabled=false;
					
					m_GF_Script.transform.localScale=
							new Vector3(0.1f,0.1f,0.1f);
			
					base.UpdateHead ();
			}
			public override bool FixUpdate (float fixedDeltaTime)
			{
					UpdateHead();
					
					// Scale runs from 0.1 to 1 over ScaleTime; with ScaleTime 0.5, after 0.25 s
					// the scale is 0.55. The last step can push the ratio past 1, which
					// Vector3.Lerp clamps.
					if(m_ScaleTimer<=m_GF_Script.ScaleTime)
					{					
							m_ScaleTimer+=fixedDeltaTime;
							
							m_GF_Script.transform.localScale=Vector3.Lerp(
									new Vector3(0.1f,0.1f,0.1f),
									Vector3.one,
									m_ScaleTimer/m_GF_Script.ScaleTime
							);			
					
							Vector2 NewPos=m_GF_Script.rigidbody2D.position;
							// m_Move_Dir is not normalized here, so the length given to Set_SB_Dir
							// multiplies SB_Speed.
							NewPos+=(
								m_GF_Script.m_Move_Dir*
								m_GF_Script.SB_Speed+
								cWB_GM.WB_GM_Instance.GetBorderSpeed()
							)*fixedDeltaTime;
				
							m_GF_Script.rigidbody2D.MovePosition(NewPos);	
					}
					else
					{
							m_GF_Script.collider2D.enabled=true;
							
							m_bGoToNextPhase=true;	
							
							Init();
					}
			
					return m_bGoToNextPhase;
			}
	}
	
	public class cGuided_Fly_Wait:cGuided_Fly_AI
	{
			float m_Timer;
			
			public cGuided_Fly_Wait(
					cGuided_Fly GF_script
			):base(GF_script)
			{
			
			}
			
			protected override void UpdateHead ()
			{
					if(m_bUpdateHeadDone)
					{
							return;	
					}
					
					// The wait length varies by 30% either way: a Wait_Time of 2 gives a random
					// time between 1.4 and 2.6 seconds.
					m_Timer=UnityEngine.Random.Range(
							m_GF_Script.Wait_Time*0.7f,
							m_GF_Script.Wait_Time*1.3f
					);
			
					base.UpdateHead ();
			}
			public override bool FixUpdate (float fixedDeltaTime)
			{

					
					UpdateHead();
					
					// While waiting, the fly only drifts with the border, so it keeps its offset
					// from it.
					Vector2 NewPos=m_GF_Script.rigidbody2D.position;
							NewPos+=
									cWB_GM.WB_GM_Instance.GetBorderSpeed()*fixedDeltaTime;
				
					m_GF_Script.rigidbody2D.MovePosition(NewPos);	

					
					if(m_Timer>0)
					{
							m_Timer-=fixedDeltaTime;
							
							if(m_Timer<=0)
							{
									// Decides whether the fly attacks again or departs, depending
									// on the remaining act time.
									if(m_GF_Script.m_fAct_Timer>0)
									{
											Next_Phase_Key=(int)cGuided_Fly_AI.PhaseEnum.charge;	
									}
									else
									{
											Next_Phase_Key=(int)cGuided_Fly_AI.PhaseEnum.leave;	
									}
									
									Init();
									m_bGoToNextPhase=true;
							}
					}
					

					return m_bGoToNextPhase;
			}
	}
	
	public class cGuided_Fly_Charge:cGuided_Fly_AI
	{
			Vector2 m_Des;
			
			public cGuided_Fly_Charge(
					cGuided_Fly GF_script
			):base(GF_script)
			{
			
			}
			
			protected override void UpdateHead ()
			{
					if(m_bUpdateHeadDone)
					{
							return;	
					}
					
					
					
					// The target is fixed once, at phase entry; without a player, m_Des keeps its
					// previous value.
					if(cWB_GM.WB_GM_Instance.Player!=null)
					{
							m_GF_Script.m_Move_Dir=
							cWB_GM.WB_GM_Instance.Player.rigidbody2D.position-
							m_GF_Script.rigidbody2D.position;
							
							// Stored as an offset from the border centre, so the target moves with
							// the border: a player at (300,100) with the border at (100,0) gives
							// (200,100), and with the border later at (150,0) the fly heads to
							// (350,100).
							m_Des=
							cWB_GM.WB_GM_Instance.Player.rigidbody2D.position-
							cWB_GM.WB_GM_Instance.GetBorderPos();
					}
					
					
					
					base.UpdateHead ();
			}
			public override bool FixUpdate (float fixedDeltaTime)
			{
					UpdateHead();
					
					Vector2 NewPos=m_Des+cWB_GM.WB_GM_Instance.GetBorderPos();
									
					Vector2 To_Target=NewPos-
									m_GF_Script.rigidbody2D.position;
					
					
					// Arrival is within 15 units, compared on the squared length so that no square
					// root is needed.
					if(To_Target.sqrMagnitude<=15*15)
					{
							Init();
							m_bGoToNextPhase=true;
					}
					else
					{
							NewPos=m_GF_Script.rigidbody2D.position;
							NewPos+=
									(To_Target.normalized*
										m_GF_Script.Charge_Speed+
										cWB_GM.WB_GM_Instance.GetBorderSpeed()
									)*fixedDeltaTime;
					
							m_GF_Script.rigidbody2D.MovePosition(NewPos);	
					}
					
					
					return m_bGoToNextPhase;
			}
	}
	
	public class cGuided_Fly_Leave:cGuided_Fly_AI
	{
			public cGuided_Fly_Leave(
					cGuided_Fly GF_script
			):base(GF_script)
			{
			
			}
			
			protected override void UpdateHead ()
			{
					if(m_bUpdateHeadDone)
					{
							return;	
					}

					// Flies straight away from the border centre; a zero offset falls back to up
					// so that normalized still has a direction.
					m_GF_Script.m_Move_Dir=(Vector2)m_GF_Script.transform.position-
							cWB_GM.WB_GM_Instance.GetBorderPos();
					
					if(m_GF_Script.m_Move_Dir==Vector2.zero)
					{
							m_GF_Script.m_Move_Dir=Vector2.up;
					}
					
					base.UpdateHead ();
			}
			
			public override bool FixUpdate (float fixedDeltaTime)
			{
					UpdateHead();
					
					
							Vector2 NewPos=m_GF_Script.rigidbody2D.position;
							NewPos+=
									(m_GF_Script.m_Move_Dir.normalized*
									m_GF_Script.Charge_Speed+
									cWB_GM.WB_GM_Instance.GetBorderSpeed()
									)*fixedDeltaTime;
							m_GF_Script.rigidbody2D.MovePosition(NewPos);	

					
					
					return m_bGoToNextPhase;
			}
	}
	#endregion
	protected override void Awake ()
	{
			base.Awake ();
			
			m_Base_Trans=DalnetraTool.GetChildTransform(gameObject,"base");

			m_LR=Left_Right.left;
		
			m_Main_Phase=new cGuided_Fly_Main
			(
					this
			);
	}
	public override void When_Spawned (SpawnPool pool)
	{
			base.When_Spawned (pool);
			// Pooled instances keep their state between uses, so each spawn restores full scale, a
			// left-facing base and the collider, which SB may have left disabled.
			transform.localScale=Vector3.one;
			m_Base_Trans.rotation=Quaternion.LookRotation(Vector3.forward);
			
			
			m_LR=Left_Right.left;
			
			m_fAct_Timer=UnityEngine.Random.Range(
					Act_Time*0.7f,
					Act_Time*1.3f
			);
			
			collider2D.enabled=true;
			
			cBasic CB=m_Base_Trans.GetComponent<cBasic>();
			if(CB.IsFrozen)
			{
					CB.Freeze(int.MaxValue,false);
			}
			
			
			m_Main_Phase.Init();
	}
	protected override void Update ()
	{
			base.Update ();
			
			// Facing and the phase Update stop while the fly is frozen or paused.
			if(m_bIsFrozen||m_bIsPaused)
			{
					return;
			}

			
			// A zero or purely vertical direction keeps the last facing.
			if(m_Move_Dir!=Vector2.zero)
			{
					if(m_Move_Dir.x>0)
					{
							m_LR=Left_Right.right;
					}
					else if(m_Move_Dir.x<0)
					{
							m_LR=Left_Right.left;	
					}
			}	

			if(m_LR==Left_Right.left)
			{
					// Each frame, Lerp covers the fraction Time.deltaTime*Turn_Speed of the
					// remaining turn; a Turn_Speed of 5 at 60 fps turns about 8% per frame.
					m_Base_Trans.rotation=Quaternion.Lerp(
							m_Base_Trans.rotation,
							m_Left_Facing,
							Time.deltaTime*Turn_Speed
					);	
			}
			else if(m_LR==Left_Right.right)
			{
					m_Base_Trans.rotation=Quaternion.Lerp(
						m_Base_Trans.rotation,
						m_Right_Facing,
						Time.deltaTime*Turn_Speed
					);	
			}		
			

			m_Main_Phase.Update(
					Time.deltaTime
			);

	}
	
	protected override void FixedUpdate ()
	{
			base.FixedUpdate ();
			
			if(m_bIsFrozen)
			{
					return;
			}
			
			
			
			// The act timer counts down every physics step unless the fly is frozen, whichever
			// phase is running.
			m_fAct_Timer-=Time.fixedDeltaTime;

			m_Main_Phase.FixUpdate(
					Time.fixedDeltaTime
			);
	}
	
	#region Inherited from cHitable
	public override void Set_LR (Left_Right lr)
	{
			m_LR=lr;
	}
	#endregion
	
	/// <summary>
	/// Forces entry into small_big. Scale is zeroed at once so nothing shows before SB's setup sets
	/// 0.1, and dir, left unnormalized, gives both the facing and the growth drift.
	/// </summary>
	public void Set_SB_Dir(Vector2 dir)
	{
			m_Move_Dir=dir;
			transform.localScale=Vector3.zero;
			m_Main_Phase.Set_CurrentSubPhase(
					(int)cGuided_Fly_AI.PhaseEnum.small_big
			);
	}
	
	public override void GetHit ()
	{
			base.GetHit ();
			
			// A fly that survives flashes the hit colour; at zero HP it spawns FlyMeat, reports
			// score, amp and a guided kill, then despawns.
			if(m_iHP>0)
			{
					Set_To_Hit_Color();	
			}
			else
			{
					cWB_GM.WB_GM_Instance.Effect_Pool.Spawn(FlyMeat,transform.position,Quaternion.identity);
				cWB_GM.WB_GM_Instance.Add_Score(Score,transform.position);
				cWB_GM.WB_GM_Instance.Add_Amp(Amp);
				cWB_GM.WB_GM_Instance.Kill_Some_One(
					cWB_GM.EnemyType.guided
				);
				Base_Despawn();
			}
	}
}
