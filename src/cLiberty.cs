/*
 * Runs a two-stage boss fight: first a hand stage, then a head stage. Each stage is a state
 * machine of nested cBasePhase subclasses, and every phase reaches the shared boss through
 * m_Liberty_Script. Update and FixedUpdate pass their delta times into cLiberty_Main, whose
 * current sub-phase moves the boss, fires bullets or spawns flies. Each sub-phase names its
 * successor in Next_Phase_Key, and attack phases rewrite the wait phase's successor so the waits
 * alternate between attacks. GetHit drives the boss health bar and, at zero HP, jumps straight to
 * hand_die or head_die. Flags such as m_bOpen, m_bAttack_Fire2 and m_bPike_On are set by small
 * methods outside the phases and gate when the mouth and pike phases fire.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class cLiberty : cHitable {
    #region public var
    /// <summary>
    /// Seconds Stage1_Ready takes to glide from the spawn marker to the stage-one marker; it is
    /// also the divisor of that lerp's factor.
    /// </summary>
    public float Ready_Time1;
    /// <summary>
    /// Seconds Stage2_Ready takes to glide from the stage-one marker to the stage-two marker,
    /// lerping scale between the two markers' scales over the same time.
    /// </summary>
    public float Ready_Time2;

    public AudioClip Power_Up_Sound;

    /// <summary>
    /// Restored into m_iHP by When_Spawned, and used as the health-bar maximum while m_bHand is
    /// true.
    /// </summary>
    public int Hand_HP;
    /// <summary>
    /// Loaded into m_iHP by Stage2_Ready, and used as the health-bar maximum once m_bHand is false.
    /// </summary>
    public int Head_HP;

    /// <summary>
    /// Seconds of explosions Hand_Die runs before hiding the hand; Head_Die_Time plays the same
    /// role before the final death.
    /// </summary>
    public float Hand_Die_Time;
    public float Head_Die_Time;
    public float Exp_RPS;//Explosion Rate Per Second
    public ParticleSystem Exp_Prefab_S;

    public Transform Hand_Bullet_Prefab;
    public float Hand_Bullet_Speed;

    public Transform Fly_Prefab;
    /// <summary>
    /// Each wait phase draws a random length between 70% and 130% of this value; for example, 2
    /// gives 1.4 to 2.6 seconds.
    /// </summary>
    public float Wait_Time;
    /// <summary>
    /// Both minimum and maximum are reachable, because the phases add 1 to the exclusive integer
    /// upper bound of Random.Range; for example, 2 and 4 give 2, 3 or 4 shots. The fly counts below
    /// work the same way.
    /// </summary>
    public int Min_Fire_Ball_Amt;
    public int Max_Fire_Ball_Amt;
    public int Min_Fly_Amt;
    public int Max_Fly_Amt;

    public AudioClip Mouth_Attack_Sound;
    public Transform Bullet_Prefab;
    public float Bullet_Speed;
    public int Mouth_Attack1_Amt;
    public float Mouth_Attack1_RPS;//Rate Per Second of Bullet
    public float Mouth_Attack2_RPS;
    /// <summary>
    /// Total fan width in degrees for Mouth_Fire2, split evenly among Mouth_Attack2_Head_Amt
    /// bullets.
    /// </summary>
    public float Mouth_Attack2_Angle;
    public int Mouth_Attack2_Head_Amt;

    public AudioClip Mouth_Move_Sound;

    public SpriteRenderer[] m_Crown_Glow;
    /// <summary>
    /// Measured in glow indices per second. Wait phases switch to Normal, and the end of each wait
    /// switches to Attack.
    /// </summary>
    public float Glow_Speed_Normal;
    public float Glow_Speed_Attack;

    public Transform Pike_Bullet_Prefab;
    public float Pike_Bullet_Speed;
    /// <summary>
    /// Shots per second; Pike_Attack waits 1 / this value between shots.
    /// </summary>
    public float Pike_Bullet_RPS;
    public int Pike_Bullet_Amt;

    public AudioClip Laser_Sound;

    public ParticleSystem Death_Exp;
    public AudioClip Start_Shout;
    public AudioClip Mid_Shout;
    public AudioClip Crown_Charge_Sound;
    #endregion
    #region private var
    //for stage1,stage2
    private Transform m_Spawn_Pos;
    private Transform m_Stage1_Pos;
    private Transform m_Stage2_Pos;
    //for stage1
    private Transform m_Hand_Trans;
    private Transform[] m_Hand_Exp_Trans;
    private SpriteRenderer m_Hand_Renderer;
    private Color m_Hand_Color;
    private ParticleSystem m_Hand_Fire;
    private ParticleSystem m_Hand_Shoot;
    private ParticleSystem m_Hand_Ring;
    private Transform m_Fly_Point_Trans;
    //for stage2
    private Transform m_Fire_Point;
    private Transform m_Head_Trans;
    private Transform[] m_Head_Exp_Trans;
    /// <summary>
    /// Raised by Mouth_Opened and cleared by Mouth_Closed; both mouth phases do nothing until it is
    /// true.
    /// </summary>
    private bool m_bOpen;
    /// <summary>
    /// Raised by Mouth_Fire2 when its attack animation starts and cleared by Attack2_End; the
    /// clearing ends that phase.
    /// </summary>
    private bool m_bAttack_Fire2;
    /// <summary>
    /// Float position in m_Crown_Glow, wrapped back to 0 once it reaches 3.
    /// </summary>
    private float m_fGlow_Index;
    private float m_fGlow_Speed;
    private Transform[] m_Pike_Trans;
    private ParticleSystem m_Laser_Fire;
    /// <summary>
    /// Set by Pike_On and cleared by Pike_Off; Pike_Attack neither counts down nor fires while it
    /// is false.
    /// </summary>
    private bool m_bPike_On;
    private ParticleSystem m_Odor;
    //public
    private bool m_bHand;
    #endregion
    #region AI Framework
    /// <summary>
    /// Base of every phase. It holds the owning boss, and PhaseEnum supplies the integer keys under
    /// which cLiberty_Main registers its sub-phases.
    /// </summary>
    public class cLiberty_AI : cBasePhase {
        protected cLiberty m_Liberty_Script;
        public cLiberty_AI(cLiberty l_script) {
            m_Liberty_Script = l_script;
        }
        public enum PhaseEnum {
            none, stage1_ready, hand_die, stage2_ready, head_die,
            wait1, fire_ball, fly,
            wait2, mouth_fire1, mouth_fire2, pike
        }
    }

    //Main
    private cLiberty_Main m_Main_Phase;
    /// <summary>
    /// Builds the whole graph. Stage one loops wait1 with fire_ball and fly, stage two loops wait2
    /// with mouth_fire1, pike and mouth_fire2, and GetHit alone enters hand_die or head_die.
    /// head_die is given no Next_Phase_Key.
    /// </summary>
    public class cLiberty_Main : cLiberty_AI {
        cLiberty_Stage1_Ready m_S1_Ready;
        cLiberty_Wait1 m_Wait1;
        cLiberty_Fire_Ball m_Fire_Ball;
        cLiberty_Fly m_Fly;
        cLiberty_Hand_Die m_Hand_Die;
        cLiberty_Stage2_Ready m_S2_Ready;
        cLiberty_Wait2 m_Wait2;
        cLiberty_Mouth_Fire1 m_Mouth_Fire1;
        cLiberty_Mouth_Fire2 m_Mouth_Fire2;
        cLiberty_Pike_Attack m_Pike_Attack;
        cLiberty_Head_Die m_Head_Die;

        public cLiberty_Main(cLiberty l_script)
            : base(l_script) {
            m_S1_Ready = new cLiberty_Stage1_Ready(l_script);
            m_S1_Ready.Next_Phase_Key = (int)cLiberty_AI.PhaseEnum.wait1;
            AddSubPhase((int)cLiberty_AI.PhaseEnum.stage1_ready, m_S1_Ready);

            m_Wait1 = new cLiberty_Wait1(l_script);
            m_Wait1.Next_Phase_Key = (int)cLiberty_AI.PhaseEnum.fire_ball;
            AddSubPhase((int)cLiberty_AI.PhaseEnum.wait1, m_Wait1);
            m_Fire_Ball = new cLiberty_Fire_Ball(l_script);
            m_Fire_Ball.Next_Phase_Key = (int)cLiberty_AI.PhaseEnum.wait1;
            AddSubPhase((int)cLiberty_AI.PhaseEnum.fire_ball, m_Fire_Ball);
            m_Fly = new cLiberty_Fly(l_script);
            m_Fly.Next_Phase_Key = (int)cLiberty_AI.PhaseEnum.wait1;
            AddSubPhase((int)cLiberty_AI.PhaseEnum.fly, m_Fly);

            m_Hand_Die = new cLiberty_Hand_Die(l_script);
            m_Hand_Die.Next_Phase_Key = (int)PhaseEnum.stage2_ready;
            AddSubPhase((int)PhaseEnum.hand_die, m_Hand_Die);

            m_S2_Ready = new cLiberty_Stage2_Ready(l_script);
            m_S2_Ready.Next_Phase_Key = (int)cLiberty_AI.PhaseEnum.wait2;
            AddSubPhase((int)cLiberty_AI.PhaseEnum.stage2_ready, m_S2_Ready);

            m_Wait2 = new cLiberty_Wait2(l_script);
            m_Wait2.Next_Phase_Key = (int)cLiberty_AI.PhaseEnum.mouth_fire1;
            AddSubPhase((int)cLiberty_AI.PhaseEnum.wait2, m_Wait2);
            m_Mouth_Fire1 = new cLiberty_Mouth_Fire1(l_script);
            m_Mouth_Fire1.Next_Phase_Key = (int)cLiberty_AI.PhaseEnum.wait2;
            AddSubPhase((int)cLiberty_AI.PhaseEnum.mouth_fire1, m_Mouth_Fire1);
            m_Mouth_Fire2 = new cLiberty_Mouth_Fire2(l_script);
            m_Mouth_Fire2.Next_Phase_Key = (int)cLiberty_AI.PhaseEnum.wait2;
            AddSubPhase((int)cLiberty_AI.PhaseEnum.mouth_fire2, m_Mouth_Fire2);
            m_Pike_Attack = new cLiberty_Pike_Attack(l_script);
            m_Pike_Attack.Next_Phase_Key = (int)cLiberty_AI.PhaseEnum.wait2;
            AddSubPhase((int)cLiberty_AI.PhaseEnum.pike, m_Pike_Attack);

            m_Head_Die = new cLiberty_Head_Die(l_script);
            AddSubPhase((int)PhaseEnum.head_die, m_Head_Die);

            Init();
        }

        /// <summary>
        /// Initialises every sub-phase before making stage1_ready current, so a respawn starts
        /// again from stage one's entry. It is called from the constructor and again from
        /// When_Spawned.
        /// </summary>
        public override void Init() {
            foreach (KeyValuePair<int, cBasePhase> current_phase in m_SubPhaseDic)
                current_phase.Value.Init();

            Set_CurrentSubPhase((int)cLiberty_AI.PhaseEnum.stage1_ready);

            base.Init();
        }

        /// <summary>
        /// Stage-two attacks call this as they finish to choose the attack after the next wait,
        /// giving the cycle mouth_fire1, pike, mouth_fire2, mouth_fire1.
        /// </summary>
        public void Set_Wait2_Next(PhaseEnum phase) {
            m_Wait2.Next_Phase_Key = (int)phase;
        }

        /// <summary>
        /// Fire_Ball sets fly and Fly sets fire_ball, so wait1 alternates between the two attacks;
        /// the constructor starts it at fire_ball.
        /// </summary>
        public void Set_Wait1_Next(PhaseEnum phase) {
            m_Wait1.Next_Phase_Key = (int)phase;
        }
    }

    //Stage1_Ready
    public class cLiberty_Stage1_Ready : cLiberty_AI {
        public cLiberty_Stage1_Ready(cLiberty l_script)
            : base(l_script) {

        }

        float m_fMoveTimer;
        float m_fWaitTimer;
        bool m_bPower_Sound_Done;
        /// <summary>
        /// The setup below is skipped once m_bUpdateHeadDone is set. It shows the boss bar at 0 so
        /// the power-up wait can fill it.
        /// </summary>
        protected override void UpdateHead() {
            if (m_bUpdateHeadDone) return;

            m_fMoveTimer = 0;
            m_fWaitTimer = 0;
            m_bPower_Sound_Done = false;
            cWB_GM.WB_GM_Instance.On_Off_Boss_Health(true);
            cWB_GM.WB_GM_Instance.Set_Boss_Health(0);

            base.UpdateHead();
        }

        public override bool FixUpdate(float fixedDeltaTime) {
            UpdateHead();
            if (m_fMoveTimer < m_Liberty_Script.Ready_Time1) {
                m_fMoveTimer += fixedDeltaTime;
                // Vector2.Lerp clamps its factor at 1, so a final step that overshoots Ready_Time1
                // still lands exactly on the marker; with Ready_Time1 = 2, one second in is
                // halfway.
                var pos = Vector2.Lerp(m_Liberty_Script.m_Spawn_Pos.position, m_Liberty_Script.m_Stage1_Pos.position, m_fMoveTimer / m_Liberty_Script.Ready_Time1);
                m_Liberty_Script.rigidbody2D.MovePosition(pos);
            }
            else {
                if (!m_bPower_Sound_Done) {
                    m_Liberty_Script.audio.PlayOneShot(m_Liberty_Script.Power_Up_Sound, m_Liberty_Script.audio.volume);
                    m_bPower_Sound_Done = true;
                }
                m_fWaitTimer += fixedDeltaTime;
                // Fills the bar over 3 seconds: 1.5 s gives 0.5, and 3 s gives 1.
                cWB_GM.WB_GM_Instance.Set_Boss_Health(m_fWaitTimer / 3);
                if (m_fWaitTimer >= 3) {
                    m_Liberty_Script.audio.PlayOneShot(m_Liberty_Script.Start_Shout, m_Liberty_Script.audio.volume);
                    // The hand becomes hittable only here, so the intro cannot be damaged.
                    m_Liberty_Script.m_bHand = true;
                    m_Liberty_Script.m_Hand_Trans.collider2D.enabled = true;
                    m_bGoToNextPhase = true;
                    Init();
                }
            }
            return m_bGoToNextPhase;
        }
    }

    //Wait1
    public class cLiberty_Wait1 : cLiberty_AI {
        float m_fWaitTimer;
        public cLiberty_Wait1(cLiberty l_script)
            : base(l_script) {
        }

        protected override void UpdateHead() {
            if (m_bUpdateHeadDone) return;

            m_fWaitTimer = UnityEngine.Random.Range(m_Liberty_Script.Wait_Time * 0.7f, m_Liberty_Script.Wait_Time * 1.3f);
            ((cMeteorite_Spawner)cWB_GM.WB_GM_Instance.Spawner_Dic[cSpawner.SpawnerEnum.meteorite]).Release_Mine_For_Boss(4);
            // The crown glow slows to its normal speed for the whole wait.
            m_Liberty_Script.m_fGlow_Speed = m_Liberty_Script.Glow_Speed_Normal;
            base.UpdateHead();
        }

        public override bool FixUpdate(float fixedDeltaTime) {
            UpdateHead();
            m_fWaitTimer -= fixedDeltaTime;

            if (m_fWaitTimer <= 0) {
                // The glow switches to attack speed just before the next attack phase begins.
                m_Liberty_Script.m_fGlow_Speed = m_Liberty_Script.Glow_Speed_Attack;
                Init();
                m_bGoToNextPhase = true;
            }
            return m_bGoToNextPhase;
        }
    }

    //Fire_Ball
    public class cLiberty_Fire_Ball : cLiberty_AI {
        int m_iAmt;
        float m_Timer;
        public cLiberty_Fire_Ball(cLiberty l_script)
            : base(l_script) {
        }

        protected override void UpdateHead() {
            if (m_bUpdateHeadDone) return;
            m_iAmt = UnityEngine.Random.Range(m_Liberty_Script.Min_Fire_Ball_Amt, m_Liberty_Script.Max_Fire_Ball_Amt + 1);
            base.UpdateHead();
        }

        public override bool FixUpdate(float fixedDeltaTime) {
            UpdateHead();
            // m_Timer is not reset on entry. It starts at 0, so the first entry fires at once;
            // later entries inherit the 0.75 s left by the last shot and wait that long for the
            // first ball.
            m_Timer -= fixedDeltaTime;

            if (m_Timer <= 0) {
                m_Liberty_Script.Hand_Fire();
                m_Timer = 0.75f;
                m_iAmt--;
            }

            if (m_iAmt <= 0) {
                m_Liberty_Script.m_Main_Phase.Set_Wait1_Next(cLiberty_AI.PhaseEnum.fly);
                Init();
                m_bGoToNextPhase = true;
            }
            return m_bGoToNextPhase;
        }
    }

    //Fly
    public class cLiberty_Fly : cLiberty_AI {
        int m_iAmt;
        float m_Timer;
        public cLiberty_Fly(cLiberty l_script)
            : base(l_script) {
        }

        protected override void UpdateHead() {
            if (m_bUpdateHeadDone) return;
            m_iAmt = UnityEngine.Random.Range(m_Liberty_Script.Min_Fly_Amt, m_Liberty_Script.Max_Fly_Amt + 1);
            // Unlike Fire_Ball, the timer is reset on entry, so the first fly comes 1.25 s in, and
            // the odor particles play for the whole phase.
            m_Timer = 1.25f;
            m_Liberty_Script.m_Odor.Play();
            base.UpdateHead();
        }

        public override bool FixUpdate(float fixedDeltaTime) {
            UpdateHead();
            m_Timer -= fixedDeltaTime;

            if (m_Timer <= 0) {
                m_Liberty_Script.Fire_Fly();
                m_Timer = 1.25f;
                m_iAmt--;
            }

            if (m_iAmt <= 0) {
                m_Liberty_Script.m_Main_Phase.Set_Wait1_Next(cLiberty_AI.PhaseEnum.fire_ball);
                m_Liberty_Script.m_Odor.Stop();
                Init();
                m_bGoToNextPhase = true;
            }

            return m_bGoToNextPhase;
        }
    }

    //Hand_Die
    public class cLiberty_Hand_Die : cLiberty_AI {
        float m_fDie_Timer;
        float m_fExp_Timer;
        public cLiberty_Hand_Die(cLiberty l_script)
            : base(l_script) {

        }

        protected override void UpdateHead() {
            if (m_bUpdateHeadDone) return;
            // Clearing m_bHand before stage two makes later hits use Head_HP as the maximum and
            // the head's death path.
            m_Liberty_Script.m_bHand = false;
            m_Liberty_Script.m_Hand_Trans.collider2D.enabled = false;
            m_fDie_Timer = m_Liberty_Script.Hand_Die_Time;
            // With Exp_RPS = 4, an explosion spawns every 0.25 s. These timers tick in Update with
            // deltaTime, not in FixUpdate.
            m_fExp_Timer = 1 / m_Liberty_Script.Exp_RPS;
            // A fly attack cut short by the hand's death leaves its odor on, so it is stopped here.
            m_Liberty_Script.m_Odor.Stop();
            base.UpdateHead();
        }

        public override bool Update(float deltaTime) {
            UpdateHead();

            m_fDie_Timer -= deltaTime;
            m_fExp_Timer -= deltaTime;
            if (m_fExp_Timer <= 0) {
                m_fExp_Timer = 1 / m_Liberty_Script.Exp_RPS;
                // Each explosion starts at a randomly chosen exp_pos child of the hand, shifted by
                // a random offset, drawn at sorting order 10, with a small camera shake.
                Vector2 exp_pos = (Vector2)DalnetraTool.PickOne<Transform>(m_Liberty_Script.m_Hand_Exp_Trans).position;
                exp_pos += DalnetraTool.RandomExp(50, 50);
                ParticleSystem exp = cWB_GM.WB_GM_Instance.Effect_Pool.Spawn(m_Liberty_Script.Exp_Prefab_S, exp_pos, Quaternion.identity);
                DalnetraTool.Set_All_Sort(exp.gameObject, "Default", 10);
                cWB_GM.WB_GM_Instance.ShakeCamera_S();
            }

            if (m_fDie_Timer <= 0) {
                // The hidden hand is made active again by When_Spawned.
                m_Liberty_Script.m_Hand_Trans.gameObject.SetActive(false);

                Init();
                m_bGoToNextPhase = true;
            }
            return m_bGoToNextPhase;
        }
    }

    //Stage2_Ready
    public class cLiberty_Stage2_Ready : cLiberty_AI {
        public cLiberty_Stage2_Ready(cLiberty l_script)
            : base(l_script) {

        }

        float m_MoveTimer;
        float m_WaitTimer;
        bool m_bPower_Sound_Done;
        protected override void UpdateHead() {
            if (m_bUpdateHeadDone) return;
            m_MoveTimer = 0;
            m_WaitTimer = 0;
            m_bPower_Sound_Done = false;
            // The head starts at full Head_HP, however far below zero the hand's HP went.
            m_Liberty_Script.m_iHP = m_Liberty_Script.Head_HP;
            cWB_GM.WB_GM_Instance.Set_Boss_Name("LADY LIBERTY");
            base.UpdateHead();
        }

        public override bool FixUpdate(float fixedDeltaTime) {
            UpdateHead();
            if (m_MoveTimer < m_Liberty_Script.Ready_Time2) {
                m_MoveTimer += fixedDeltaTime;
                var pos = Vector2.Lerp(m_Liberty_Script.m_Stage1_Pos.position, m_Liberty_Script.m_Stage2_Pos.position, m_MoveTimer / m_Liberty_Script.Ready_Time2);
                // Scale lerps with the same factor as position, so the boss grows or shrinks in
                // step with the move.
                m_Liberty_Script.transform.localScale = Vector3.Lerp(m_Liberty_Script.m_Stage1_Pos.localScale, m_Liberty_Script.m_Stage2_Pos.localScale, m_MoveTimer / m_Liberty_Script.Ready_Time2);
                m_Liberty_Script.rigidbody2D.MovePosition(pos);
            }
            else {

                if (!m_bPower_Sound_Done) {
                    m_Liberty_Script.audio.PlayOneShot(m_Liberty_Script.Power_Up_Sound, m_Liberty_Script.audio.volume);
                    m_bPower_Sound_Done = true;
                }
                m_WaitTimer += fixedDeltaTime;
                cWB_GM.WB_GM_Instance.Set_Boss_Health(m_WaitTimer / 3);
                if (m_WaitTimer >= 3) {
                    m_Liberty_Script.audio.PlayOneShot(m_Liberty_Script.Mid_Shout, m_Liberty_Script.audio.volume);
                    // The head becomes hittable only after its power-up wait.
                    m_Liberty_Script.m_Head_Trans.collider2D.enabled = true;
                    m_bGoToNextPhase = true;
                    Init();
                }
            }
            return m_bGoToNextPhase;
        }
    }

    //Wait2
    public class cLiberty_Wait2 : cLiberty_AI {
        float m_fWaitTimer;
        public cLiberty_Wait2(cLiberty l_script)
            : base(l_script) {
        }

        protected override void UpdateHead() {
            if (m_bUpdateHeadDone) return;

            m_fWaitTimer = UnityEngine.Random.Range(m_Liberty_Script.Wait_Time * 0.7f, m_Liberty_Script.Wait_Time * 1.3f);
            ((cMeteorite_Spawner)cWB_GM.WB_GM_Instance.Spawner_Dic[cSpawner.SpawnerEnum.meteorite]).Release_Mine_For_Boss(5);
            m_Liberty_Script.m_fGlow_Speed = m_Liberty_Script.Glow_Speed_Normal;
            base.UpdateHead();
        }

        public override bool FixUpdate(float fixedDeltaTime) {
            UpdateHead();
            m_fWaitTimer -= fixedDeltaTime;

            if (m_fWaitTimer <= 0) {
                m_Liberty_Script.m_fGlow_Speed = m_Liberty_Script.Glow_Speed_Attack;
                Init();
                m_bGoToNextPhase = true;
            }
            return m_bGoToNextPhase;
        }
    }

    //Mouth_Fire1
    public class cLiberty_Mouth_Fire1 : cLiberty_AI {
        int m_iAmt;
        float m_fTimer;
        public cLiberty_Mouth_Fire1(cLiberty l_script)
            : base(l_script) {
        }

        protected override void UpdateHead() {
            if (m_bUpdateHeadDone) return;
            // Firing waits on m_bOpen, which this phase never sets itself; only Mouth_Opened
            // raises it.
            m_Liberty_Script.animation.Play("liberty_open");
            m_iAmt = m_Liberty_Script.Mouth_Attack1_Amt;
            m_Liberty_Script.audio.PlayOneShot(m_Liberty_Script.Mouth_Move_Sound, m_Liberty_Script.audio.volume);
            base.UpdateHead();
        }

        public override bool FixUpdate(float fixedDeltaTime) {
            UpdateHead();
            if (m_Liberty_Script.m_bOpen) {
                m_fTimer -= fixedDeltaTime;
                if (m_fTimer <= 0) {
                    m_Liberty_Script.Mouth_Fire1();
                    m_iAmt--;
                    // With Mouth_Attack1_RPS = 4, shots are 0.25 s apart; Mouth_Attack1_Amt = 5
                    // gives five shots, then the close animation. m_fTimer keeps its leftover
                    // value between entries.
                    m_fTimer = 1 / m_Liberty_Script.Mouth_Attack1_RPS;
                }
                if (m_iAmt <= 0) {
                    m_Liberty_Script.m_Main_Phase.Set_Wait2_Next(cLiberty_AI.PhaseEnum.pike);
                    m_Liberty_Script.animation.Play("liberty_close");
                    Init();
                    m_bGoToNextPhase = true;
                }
            }
            return m_bGoToNextPhase;
        }
    }

    //Mouth_Fire2
    public class cLiberty_Mouth_Fire2 : cLiberty_AI {
        float m_fTimer;
        bool m_bStart_Attack;
        public cLiberty_Mouth_Fire2(cLiberty l_script)
            : base(l_script) {
        }

        protected override void UpdateHead() {
            if (m_bUpdateHeadDone) return;
            m_Liberty_Script.animation.Play("liberty_open");
            m_Liberty_Script.m_bAttack_Fire2 = false;
            m_Liberty_Script.audio.PlayOneShot(m_Liberty_Script.Mouth_Move_Sound, m_Liberty_Script.audio.volume);
            m_bStart_Attack = false;
            base.UpdateHead();
        }

        public override bool FixUpdate(float fixedDeltaTime) {
            UpdateHead();
            // The phase runs in three steps: wait for the mouth to open; start the attack2
            // animation and raise m_bAttack_Fire2; fire a fan every 1 / Mouth_Attack2_RPS while
            // the flag stays up. Once Attack2_End clears the flag, it closes the mouth and moves
            // on.
            if (m_Liberty_Script.m_bOpen) {
                if (!m_bStart_Attack) {
                    m_Liberty_Script.animation.Play("liberty_attack2");
                    m_bStart_Attack = true;
                    m_Liberty_Script.m_bAttack_Fire2 = true;
                    // Returning false leaves the phase on the tick the attack animation starts, so
                    // no fan fires on that tick.
                    return false;
                }

                if (m_Liberty_Script.m_bAttack_Fire2) {
                    m_fTimer -= fixedDeltaTime;
                    if (m_fTimer <= 0) {
                        m_Liberty_Script.Mouth_Fire2();
                        m_fTimer = 1 / m_Liberty_Script.Mouth_Attack2_RPS;
                    }
                }
                else if (!m_Liberty_Script.m_bAttack_Fire2) {
                    m_Liberty_Script.m_Main_Phase.Set_Wait2_Next(cLiberty_AI.PhaseEnum.mouth_fire1);
                    m_Liberty_Script.animation.Play("liberty_close");
                    Init();
                    m_bGoToNextPhase = true;
                }
            }
            return m_bGoToNextPhase;
        }
    }

    //Pike_Attack
    public class cLiberty_Pike_Attack : cLiberty_AI {
        int m_iAmt;
        float m_Timer;
        public cLiberty_Pike_Attack(cLiberty l_script)
            : base(l_script) {
        }

        protected override void UpdateHead() {
            if (m_bUpdateHeadDone) return;
            m_iAmt = m_Liberty_Script.Pike_Bullet_Amt;
            // Starts the pike-on animation and charge sound. Counting and firing wait until
            // Pike_On raises m_bPike_On.
            m_Liberty_Script.animation.Play("liberty_plie_on");
            m_Liberty_Script.audio.PlayOneShot(m_Liberty_Script.Crown_Charge_Sound, m_Liberty_Script.audio.volume);
            base.UpdateHead();
        }

        public override bool FixUpdate(float fixedDeltaTime) {
            UpdateHead();
            if (!m_Liberty_Script.m_bPike_On)
                return false;
            m_Timer -= fixedDeltaTime;

            if (m_Timer <= 0) {
                m_Liberty_Script.Pike_Fire();
                m_Timer = 1 / m_Liberty_Script.Pike_Bullet_RPS;
                m_iAmt--;
            }

            // Pike_Fire returns without shooting when there is no player, but each call still uses
            // up one of m_iAmt.
            if (m_iAmt <= 0) {
                m_Liberty_Script.m_Main_Phase.Set_Wait2_Next(cLiberty_AI.PhaseEnum.mouth_fire2);
                m_Liberty_Script.animation.Play("liberty_plie_off");
                Init();
                m_bGoToNextPhase = true;
            }
            return m_bGoToNextPhase;
        }

    }

    //Head_Die
    public class cLiberty_Head_Die : cLiberty_AI {
        float m_fDie_Timer;
        float m_fExp_Timer;
        public cLiberty_Head_Die(cLiberty l_script)
            : base(l_script) {
        }

        protected override void UpdateHead() {
            if (m_bUpdateHeadDone) return;
            cWB_GM.WB_GM_Instance.On_Off_Boss_Health(false);
            m_Liberty_Script.m_Head_Trans.collider2D.enabled = false;
            m_fDie_Timer = m_Liberty_Script.Head_Die_Time;
            m_fExp_Timer = 1 / m_Liberty_Script.Exp_RPS;
            base.UpdateHead();
        }

        /// <summary>
        /// Uses the same explosion cadence as Hand_Die, over the head's exp_pos children, and then
        /// calls EXP.
        /// </summary>
        public override bool Update(float deltaTime) {
            UpdateHead();
            m_fDie_Timer -= deltaTime;
            m_fExp_Timer -= deltaTime;
            if (m_fExp_Timer <= 0) {
                m_fExp_Timer = 1 / m_Liberty_Script.Exp_RPS;
                Vector2 exp_pos = (Vector2)DalnetraTool.PickOne<Transform>(m_Liberty_Script.m_Head_Exp_Trans).position;
                exp_pos += DalnetraTool.RandomExp(50, 50);
                ParticleSystem exp = cWB_GM.WB_GM_Instance.Effect_Pool.Spawn(m_Liberty_Script.Exp_Prefab_S, exp_pos, Quaternion.identity);
                DalnetraTool.Set_All_Sort(exp.gameObject, "Default", 10);
                cWB_GM.WB_GM_Instance.ShakeCamera_S();
            }

            if (m_fDie_Timer <= 0) {
                EXP();
                Init();
                m_bGoToNextPhase = true;
            }
            return m_bGoToNextPhase;
        }

        /// <summary>
        /// Drops ore, the death effect and score at m_Fire_Point, adds amp, and counts the kill. It
        /// then calls Base_Despawn and starts the ending.
        /// </summary>
        private void EXP() {
            cWB_GM.WB_GM_Instance.SpawnOre(m_Liberty_Script.m_Fire_Point.position, m_Liberty_Script.Ore, m_Liberty_Script.HeartChance);
            ParticleSystem exp = cWB_GM.WB_GM_Instance.Effect_Pool.Spawn(m_Liberty_Script.Death_Exp, m_Liberty_Script.m_Fire_Point.position, Quaternion.identity);
            DalnetraTool.Set_All_Sort(exp.gameObject, "Default", 10);
            cWB_GM.WB_GM_Instance.Add_Score(m_Liberty_Script.Score, m_Liberty_Script.m_Fire_Point.position);
            cWB_GM.WB_GM_Instance.Add_Amp(m_Liberty_Script.Amp);
            cWB_GM.WB_GM_Instance.ShakeCamera_L();
            cWB_GM.WB_GM_Instance.Kill_Some_One(cWB_GM.EnemyType.liberty);
            m_Liberty_Script.Base_Despawn();
            cWB_GM.WB_GM_Instance.Start_Ending();
        }
    }
    #endregion


    #region Base Method
    /// <summary>
    /// Finds the three scene markers by name and the boss's child objects; the hand's sub-objects
    /// are searched under the hand. m_Main_Phase is built last because its phases read these
    /// fields.
    /// </summary>
    protected override void Awake() {
        base.Awake();
        m_Spawn_Pos = GameObject.Find("liberty_spawn_pos").transform;
        m_Stage1_Pos = GameObject.Find("liberty_stage1_pos").transform;
        m_Stage2_Pos = GameObject.Find("liberty_stage2_pos").transform;
        m_Hand_Trans = DalnetraTool.GetChildTransform(this.gameObject, "hand");
        m_Head_Trans = DalnetraTool.GetChildTransform(this.gameObject, "head");
        m_Fly_Point_Trans = DalnetraTool.GetChildTransform(this.gameObject, "fly_point");
        m_Fire_Point = DalnetraTool.GetChildTransform(this.gameObject, "fire_point");
        m_Pike_Trans = DalnetraTool.GetChildsComponent<Transform>(this.gameObject, "pike").ToArray();
        m_Laser_Fire = DalnetraTool.GetChildComponent<ParticleSystem>(this.gameObject, "laser_fire");
        m_Odor = DalnetraTool.GetChildComponent<ParticleSystem>(this.gameObject, "odor");
        m_Hand_Renderer = DalnetraTool.GetChildComponent<SpriteRenderer>(m_Hand_Trans.gameObject, "sprite");
        // Cached so Return_To_Origional_Color can undo the hand's hit flash.
        m_Hand_Color = m_Hand_Renderer.color;
        m_Hand_Exp_Trans = DalnetraTool.GetChildsComponent<Transform>(m_Hand_Trans.gameObject, "exp_pos").ToArray();
        m_Hand_Fire = DalnetraTool.GetChildComponent<ParticleSystem>(m_Hand_Trans.gameObject, "fire");
        // The hand's particles use sorting order 10, the same order the explosions are set to.
        m_Hand_Fire.renderer.sortingOrder = 10;
        m_Hand_Shoot = DalnetraTool.GetChildComponent<ParticleSystem>(m_Hand_Trans.gameObject, "shoot");
        m_Hand_Shoot.renderer.sortingOrder = 10;
        m_Hand_Ring = DalnetraTool.GetChildComponent<ParticleSystem>(m_Hand_Trans.gameObject, "ring");
        m_Hand_Ring.renderer.sortingOrder = 10;
        m_Head_Exp_Trans = DalnetraTool.GetChildsComponent<Transform>(m_Head_Trans.gameObject, "exp_pos").ToArray();

        m_Main_Phase = new cLiberty_Main(this);
    }

    /// <summary>
    /// Resets the boss to stage one's state: hand HP and name, boss freeze flag, a visible hand,
    /// stage-one scale, and the phase graph at stage1_ready.
    /// </summary>
    public override void When_Spawned(PathologicalGames.SpawnPool pool) {
        base.When_Spawned(pool);
        m_iHP = Hand_HP;
        m_fGlow_Speed = Glow_Speed_Normal;
        cWB_GM.WB_GM_Instance.Set_Boss_Name("HAND OF LIBERTY");
        Freeze_Flag = (int)cFreeze_Flag_Type.Boss;
        m_Hand_Trans.gameObject.SetActive(true);
        // Stage2_Ready leaves the boss at the stage-two scale, so the scale is reset here.
        this.transform.localScale = m_Stage1_Pos.localScale;
        m_Main_Phase.Init();
    }

    protected override void Update() {
        base.Update();
        // Being frozen or paused skips the glow and the AI's Update; FixedUpdate below checks only
        // m_bIsFrozen.
        if (m_bIsFrozen || m_bIsPaused) return;
        //光效
        for (int i = 0; i < m_Crown_Glow.Length; i++) {
            // Only the element at the integer part of m_fGlow_Index is lit, so an index of 1.7
            // lights element 1. The index wraps at 3, so only elements 0 to 2 ever light; at speed
            // 6, each stays lit for about 1/6 s.
            if (i == (int)m_fGlow_Index)
                m_Crown_Glow[i].enabled = true;
            else
                m_Crown_Glow[i].enabled = false;
        }
        m_fGlow_Index += m_fGlow_Speed * Time.deltaTime;
        if (m_fGlow_Index >= 3) m_fGlow_Index = 0;
        //Update AI
        m_Main_Phase.Update(Time.deltaTime);
    }

    protected override void FixedUpdate() {
        base.FixedUpdate();
        if (m_bIsFrozen) return;
        m_Main_Phase.FixUpdate(Time.fixedDeltaTime);
    }

    public override void GetHit() {
        base.GetHit();
        // With no living player, it returns before the bar update and the death checks, so neither
        // die phase can start.
        if (cWB_GM.WB_GM_Instance.Player == null || cWB_GM.WB_GM_Instance.Player.HP <= 0)
            return;
        // The bar shows current HP over the stage maximum; for example, 30 of 120 gives 0.25.
        if (m_bHand)
            cWB_GM.WB_GM_Instance.Set_Boss_Health((float)m_iHP / (float)Hand_HP);
        else
            cWB_GM.WB_GM_Instance.Set_Boss_Health((float)m_iHP / (float)Head_HP);

        if (m_iHP > 0) {
            Set_To_Hit_Color();
        }
        else {
            if (m_bHand) {
                // Setting the sub-phase directly cuts off whatever attack was running.
                m_Main_Phase.Set_CurrentSubPhase((int)cLiberty_AI.PhaseEnum.hand_die);
            }
            else {
                // On head death, the freeze flag returns to Normal, the meteorite spawner stops,
                // and a living player is made invincible.
                Freeze_Flag = (int)cFreeze_Flag_Type.Normal;
                if (m_bIsFrozen) {
                    Freeze(int.MaxValue, false);
                }
                m_Main_Phase.Set_CurrentSubPhase((int)cLiberty_AI.PhaseEnum.head_die);
                ((cMeteorite_Spawner)cWB_GM.WB_GM_Instance.Spawner_Dic[cSpawner.SpawnerEnum.meteorite]).Stop();
                if (cWB_GM.WB_GM_Instance.Player != null && cWB_GM.WB_GM_Instance.Player.HP > 0)
                    cWB_GM.WB_GM_Instance.Player.Invincible = true;
            }
        }
    }

    protected override void Set_To_Hit_Color() {
        // m_fHit_Change_Timer limits flashes to one per 0.1 s.
        if (m_fHit_Change_Timer > 0)
            return;
        m_fHit_Change_Timer = 0.1f;

        // In the head stage, every Hit_Renderer is tinted and its current color saved first; in
        // the hand stage, only the hand sprite is tinted.
        if (!m_bHand) {
            for (int i = 0; i < Hit_Renderer.Length; i++) {
                m_All_SpriteColor_Original[i] = Hit_Renderer[i].color;
                Hit_Renderer[i].color = cHitable.m_Hit_Color;
            }
        }
        else {
            m_Hand_Renderer.color = cHitable.m_Hit_Color;
        }
    }

    protected override void Return_To_Origional_Color() {
        base.Return_To_Origional_Color();
        // The hand sprite is reset separately from m_Hand_Color, cached in Awake.
        m_Hand_Renderer.color = m_Hand_Color;
    }
    #endregion
    #region Other Method
    private void Hand_Fire() {
        cWB_GM.WB_GM_Instance.ShakeCamera_S();
        m_Hand_Trans.audio.Play();
        m_Hand_Shoot.Emit(150);
        // Fires two bullets. y accumulates across the loop, so the first spawns 600 above the
        // returned border position and the second 1200 above it. Each x is random within the
        // border rect, inset 50 on each side. Both fall straight down with a random spin.
        Vector2 bullet_pos = cWB_GM.WB_GM_Instance.GetBorderPos();
        for (int i = 0; i < 2; i++) {
            bullet_pos.y += 600;
            bullet_pos.x = UnityEngine.Random.Range(cWB_GM.WB_GM_Instance.GetBorderRect().xMin + 50, cWB_GM.WB_GM_Instance.GetBorderRect().xMax - 50);
            Transform bullet = cWB_GM.WB_GM_Instance.Bullet_Pool.Spawn(Hand_Bullet_Prefab, bullet_pos, Quaternion.identity);
            bullet.rigidbody2D.velocity = new Vector2(0, -Hand_Bullet_Speed);
            bullet.rigidbody2D.angularVelocity = UnityEngine.Random.Range(-100, 100);
        }
    }

    private void Fire_Fly() {
        var fly = cWB_GM.WB_GM_Instance.Enemy_Pool.Spawn(Fly_Prefab, m_Fly_Point_Trans.position, Quaternion.identity);
        // Spawns the fly at fly_point and gives it the direction Get_Spread_Dir returns for that
        // point's up vector with 45.
        fly.GetComponent<cGuided_Fly>().Set_SB_Dir(DalnetraTool.Get_Spread_Dir(m_Fly_Point_Trans.up, 45));
    }

    /// <summary>
    /// Mouth_Opened and Mouth_Closed are the only shown writers of m_bOpen.
    /// </summary>
    private void Mouth_Opened() {
        m_bOpen = true;
    }

    private void Mouth_Closed() {
        m_bOpen = false;
    }

    private void Mouth_Fire1() {
        // Aims at the player when one exists, otherwise along the fire point's up vector.
        Vector2 dir = (Vector2)m_Fire_Point.up;
        if (cWB_GM.WB_GM_Instance.Player != null)
            dir = (cWB_GM.WB_GM_Instance.Player.transform.position - m_Fire_Point.position).normalized;
        var bullet = cWB_GM.WB_GM_Instance.Bullet_Pool.Spawn(Bullet_Prefab, m_Fire_Point.position, Quaternion.identity);
        bullet.rigidbody2D.velocity = dir * Bullet_Speed;
        bullet.rigidbody2D.angularVelocity = 480;
        audio.PlayOneShot(Mouth_Attack_Sound, audio.volume);
    }

    private void Mouth_Fire2() {
        // The fan starts at -Angle/2 and steps by Angle/(n-1); an angle of 60 with 4 bullets gives
        // -30, -10, 10 and 30 degrees. With a single bullet, it goes at -Angle/2.
        float angle = -Mouth_Attack2_Angle / 2;
        for (int i = 0; i < Mouth_Attack2_Head_Amt; i++) {
            Quaternion quaternion = m_Fire_Point.rotation;
            // Each offset rotates about Z relative to the fire point, and the rotated up vector
            // becomes the bullet direction.
            quaternion = quaternion * Quaternion.AngleAxis(angle, Vector3.forward);
            Vector2 dir = (Vector2)(quaternion * Vector3.up);
            var bullet = cWB_GM.WB_GM_Instance.Bullet_Pool.Spawn(Bullet_Prefab, m_Fire_Point.position, Quaternion.identity);
            bullet.rigidbody2D.velocity = dir * Bullet_Speed;
            bullet.rigidbody2D.angularVelocity = 480;
            angle += Mouth_Attack2_Angle / (Mouth_Attack2_Head_Amt - 1);
        }
        audio.PlayOneShot(Mouth_Attack_Sound, audio.volume);
    }

    /// <summary>
    /// The pike used for the previous shot.
    /// </summary>
    Transform m_Last_PT;
    private void Pike_Fire() {
        if (cWB_GM.WB_GM_Instance.Player == null) return;
        Transform pike_trans = null;
        // Redraws until the pick differs from the last one, so consecutive shots come from
        // different pikes.
        while (true) {
            pike_trans = DalnetraTool.PickOne<Transform>(m_Pike_Trans);
            if (m_Last_PT != pike_trans) {
                m_Last_PT = pike_trans;
                break;
            }
        }
            
        Vector2 dir = cWB_GM.WB_GM_Instance.Player.transform.position - pike_trans.position;
        // LookRotation with forward along Z and dir as up turns the bullet's up axis toward the
        // player.
        Quaternion rota = Quaternion.LookRotation(Vector3.forward, dir);
        var bullet = cWB_GM.WB_GM_Instance.Bullet_Pool.Spawn(Pike_Bullet_Prefab, pike_trans.position, rota);
        bullet.rigidbody2D.velocity = dir.normalized * Pike_Bullet_Speed;
        // The laser flash is moved to the firing pike before its single particle is emitted.
        m_Laser_Fire.transform.position = pike_trans.position;
        m_Laser_Fire.Emit(1);
        audio.PlayOneShot(Laser_Sound, audio.volume);
    }

    /// <summary>
    /// Clearing this flag ends Mouth_Fire2's firing and lets it close the mouth.
    /// </summary>
    private void Attack2_End() {
        m_bAttack_Fire2 = false;
    }

    /// <summary>
    /// Pike_On and Pike_Off only toggle the flag that gates Pike_Attack.
    /// </summary>
    private void Pike_On() {
        m_bPike_On = true;
    }

    private void Pike_Off() {
        m_bPike_On = false;
    }
    #endregion
}
