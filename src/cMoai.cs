/*
 * An enemy head that sweeps a light ray back and forth and tracks the player once the ray hits a
 * target. While its mouth is open it fires three-bullet bursts. The nested classes form a phase
 * machine (search, attack, wait) that reads and writes the outer cMoai's private fields through
 * m_Moai_Script. Update and FixedUpdate only drive that machine while the head is alive, not
 * frozen and inside the border rect. The Open and Close animation events set m_bOpen, which gates
 * firing. The attack phase queues shots in m_iFire_Amt, and the Fire timer callback spends them
 * one at a time.
 */
using UnityEngine;
using System.Collections.Generic;

public class cMoai : cHitable {

    public LayerMask TargetMask;
    public float Track_Dis_Squ;
    public float Track_Angle;
    public float MaxAngle;
    public float Seacrh_Speed;
    public float Search_Dis;
    public float Fire_Rate = 1;
    public float Attack_Dis;
    public Transform Bullet_Prefab;
    public float Bullet_Speed;
    public ParticleSystem Exp_Prefab;
    public Left_Right LR;

    /// <summary>
    /// The root phase. It owns the search, attack and wait sub-phases and always restarts at
    /// search.
    /// </summary>
    cMoai_Main m_Main_Phase;

    bool m_bOpen =false;
    Transform m_Eye_Trans;
    Transform m_Light_Trans;
    Transform m_Light_Dir_Trans;
    Transform m_Fire_Point_Trans;
    Transform m_Dir_Trans;

    /// <summary>
    /// The number of shots still queued for the current burst. Attack sets it to 3, and Fire lowers
    /// it by one per shot.
    /// </summary>
    int m_iFire_Amt = 0;

    public class cMoai_AI : cBasePhase
    {
        public enum PhaseEnum { none, search, attack, wait };
        protected cMoai m_Moai_Script;

        public cMoai_AI(cMoai M_Script)
        {
            m_Moai_Script = M_Script;
        }
    }

    public class cMoai_Main : cMoai_AI
    {
        cMoai_Search m_Search;
        cMoai_Attcak m_Attack;
        cMoai_Wait m_Wait;

        public cMoai_Main(cMoai M_Script)
            : base(M_Script)
        {
            m_Search = new cMoai_Search(M_Script);
            AddSubPhase((int)PhaseEnum.search, m_Search);
            // Search hands over to attack and attack hands over to wait. Wait sets its own next
            // key at run time, to either search or attack.
            m_Search.Next_Phase_Key = (int)PhaseEnum.attack;

            m_Attack = new cMoai_Attcak(M_Script);
            AddSubPhase((int)PhaseEnum.attack, m_Attack);
            m_Attack.Next_Phase_Key = (int)PhaseEnum.wait;

            m_Wait = new cMoai_Wait(M_Script);
            AddSubPhase((int)PhaseEnum.wait, m_Wait);

            Init();

        }

        public override void Init()
        {
            // Each sub-phase is reset before search is made current, so timers left over from an
            // earlier run do not carry over.
            foreach (KeyValuePair<int, cBasePhase> pair in m_SubPhaseDic)
            {
                pair.Value.Init();

            }

            Set_CurrentSubPhase((int)PhaseEnum.search);

            base.Init();
        }
    }

    public class cMoai_Search : cMoai_AI
    {

        public cMoai_Search(cMoai M_Script) : base(M_Script)
        {
        }
        float m_fRadian = 0;
        float m_fAngle = 0;

        public override void Init()
        {
            base.Init();

        }

        protected override void UpdateHead()
        {
            // The setup runs only once each time the phase is entered, and the base UpdateHead
            // call at the end marks it as done.
            if (m_bUpdateHeadDone)
            {
                return;
            }

            if (m_Moai_Script.m_bOpen)
            {
                m_Moai_Script.animation.CrossFade("close",0.1f);
            }

            Vector2 dir_to_head = m_Moai_Script.m_Dir_Trans.position - m_Moai_Script.m_Eye_Trans.position;
            Vector2 dir_to_light = m_Moai_Script.m_Light_Dir_Trans.position - m_Moai_Script.m_Light_Trans.position;
            int sign = 0;
            m_fAngle = DalnetraTool.V2_Angle(dir_to_head, dir_to_light, out sign);
            // This inverts the sweep formula m_fAngle = MaxAngle·sin(radian), so the sweep resumes
            // from where the light currently points instead of snapping to centre. For example,
            // with MaxAngle 60 and the light 30° off, asin(0.5) ≈ 0.524. The clamp keeps asin
            // defined when the light is beyond MaxAngle.
            m_fRadian = Mathf.Asin(Mathf.Clamp(m_fAngle * sign * (int)m_Moai_Script.m_LR / m_Moai_Script.MaxAngle, -1f, 1f));




            base.UpdateHead();
        }

        public override bool FixUpdate(float fixedDeltaTime)
        {
            UpdateHead();

            Vector2 dir_to_light = m_Moai_Script.m_Light_Dir_Trans.position - m_Moai_Script.m_Light_Trans.position;

            // The ray is cast along the light's current direction for Search_Dis, against
            // TargetMask only.
            bool detect = Physics2D.Raycast(m_Moai_Script.m_Light_Trans.position, dir_to_light, m_Moai_Script.Search_Dis, m_Moai_Script.TargetMask);
            if (detect)
            {
                m_bGoToNextPhase = true;
                Init();
            }
            else
            {
                // The light swings sinusoidally between -MaxAngle and +MaxAngle relative to the
                // eye, with Seacrh_Speed setting how fast the angle advances.
                m_fRadian += Time.fixedDeltaTime * m_Moai_Script.Seacrh_Speed;
                m_fAngle = m_Moai_Script.MaxAngle * Mathf.Sin(m_fRadian);
                m_Moai_Script.m_Light_Trans.rotation = m_Moai_Script.m_Eye_Trans.rotation * Quaternion.AngleAxis(m_fAngle, Vector3.forward);
            }

            return m_bGoToNextPhase;
        }

    }
    public class cMoai_Attcak : cMoai_AI
    {
        float m_fFireTimer;
        public cMoai_Attcak(cMoai M_Script)
            : base(M_Script)
        {

        }

        public override void Init()
        {
            base.Init();

            m_fFireTimer = 0;
        }

        protected override void UpdateHead()
        {
            if (m_bUpdateHeadDone)
            {
                return;
            }

            m_Moai_Script.animation.CrossFade("open", 0.1f);

            base.UpdateHead();
        }

        public override bool FixUpdate(float fixedDeltaTime)
        {
            UpdateHead();
            // move the lightray

            Vector2 dir_to_target = cWB_GM.WB_GM_Instance.Player.transform.position - m_Moai_Script.m_Eye_Trans.position;
            Vector2 dir_to_head = m_Moai_Script.m_Dir_Trans.position - m_Moai_Script.m_Eye_Trans.position;
            Vector2 dir_to_light = m_Moai_Script.m_Light_Dir_Trans.position - m_Moai_Script.m_Light_Trans.position;

            // Attack uses Attack_Dis rather than Search_Dis to decide whether it is still locked
            // on. Losing the hit sends the machine to wait.
            bool detect = Physics2D.Raycast(m_Moai_Script.m_Light_Trans.position, dir_to_light, m_Moai_Script.Attack_Dis, m_Moai_Script.TargetMask);

            if (detect)
            {
                int sign = 0;
                float angle = DalnetraTool.V2_Angle(dir_to_head, dir_to_target, out sign);

                // Only the magnitude is capped; sign and m_LR supply the side. This keeps the
                // light within MaxAngle of the head's forward direction.
                if (angle > m_Moai_Script.MaxAngle)
                {
                    angle = m_Moai_Script.MaxAngle;
                }

                Quaternion target = m_Moai_Script.m_Eye_Trans.rotation * Quaternion.AngleAxis(angle * sign * (int)m_Moai_Script.m_LR, Vector3.forward);
                // The light eases toward the player by a fraction of 10·dt per step, which is 0.2
                // per step at a 0.02 s fixed step, instead of snapping.
                m_Moai_Script.m_Light_Trans.rotation = Quaternion.Lerp(m_Moai_Script.m_Light_Trans.rotation, target, 10 * Time.fixedDeltaTime);
            }
            else
            {
                m_bGoToNextPhase = true;
                Init();
            }




            // fire timer
            if (m_Moai_Script.m_bOpen)
            {
                m_fFireTimer -= fixedDeltaTime;
                if (m_fFireTimer <= 0)
                {
                    float interval = 1 / m_Moai_Script.Fire_Rate;
                    // Each burst interval varies by ±20% around 1/Fire_Rate. For example,
                    // Fire_Rate 0.5 gives 1.6 to 2.4 seconds.
                    m_fFireTimer = Random.Range(interval * 0.8f, interval * 1.2f);
                    m_Moai_Script.m_iFire_Amt = 3;
                }
            }


            return m_bGoToNextPhase;

        }



    }

    public class cMoai_Wait : cMoai_AI
    {
        float m_fWait_Timer;

        public cMoai_Wait(cMoai M_Script)
            : base(M_Script)
        {
        }

        public override void Init()
        {
            base.Init();

            // The pause lasts 2.5 to 3 seconds, after which Update sends the machine back to
            // search.
            m_fWait_Timer = Random.Range(2.5f, 3f);
        }

        /// <summary>
        /// Wait is the only phase shown that overrides the frame Update, which it uses to count
        /// down its pause timer.
        /// </summary>
        public override bool Update(float deltaTime)
        {
            UpdateHead();

            m_fWait_Timer -= deltaTime;
            if (m_fWait_Timer <= 0)
            {
                Next_Phase_Key = (int)PhaseEnum.search;
                m_bGoToNextPhase = true;
                Init();
            }

            return m_bGoToNextPhase;
        }

        public override bool FixUpdate(float fixedDeltaTime)
        {
            UpdateHead();

            Vector2 dir_to_light = m_Moai_Script.m_Light_Dir_Trans.position - m_Moai_Script.m_Light_Trans.position;

            // If the target comes back into the Attack_Dis ray during the pause, the machine
            // returns to attack without waiting out the timer.
            bool detect = Physics2D.Raycast(m_Moai_Script.m_Light_Trans.position, dir_to_light, m_Moai_Script.Attack_Dis, m_Moai_Script.TargetMask);
            if (detect)
            {
                Next_Phase_Key = (int)PhaseEnum.attack;
                m_bGoToNextPhase = true;
                Init();
            }

            return m_bGoToNextPhase;
        }
    }






    protected override void Awake()
    {
        base.Awake();
        InitRenderer();

        // The child transforms are looked up by name. The eye and dir children give the head's
        // facing, the light and light_dir children give the ray's direction, and fire_point is
        // where bullets leave.
        m_Eye_Trans = DalnetraTool.GetChildTransform(gameObject, "eye");
        m_Light_Trans = DalnetraTool.GetChildTransform(gameObject, "light");
        m_Light_Dir_Trans = DalnetraTool.GetChildTransform(gameObject, "light_dir");
        m_Fire_Point_Trans = DalnetraTool.GetChildTransform(gameObject, "fire_point");
        m_Dir_Trans = DalnetraTool.GetChildTransform(gameObject, "dir");

        // Fire becomes the base timer callback, and it keeps running while Timer_Fun_Check returns
        // true.
        m_Timer_Fun_Event = new CommonHandler(Fire);

        m_Main_Phase = new cMoai_Main(this);
        m_Main_Phase.Init();

        Set_LR(LR);
    }

    public override void When_Spawned(PathologicalGames.SpawnPool pool)
    {
	    base.When_Spawned (pool);
        m_bOpen = false;
        m_iFire_Amt = 0;
        // Setting the head to frame 0 of "open" poses it shut, in line with m_bOpen being false.
        DalnetraTool.Set_Animation_Frame(animation, "open", 0); 

        m_Main_Phase.Set_CurrentSubPhase((int)cMoai.cMoai_AI.PhaseEnum.search);
        Set_LR(Left_Right.right);

        // Facing defaults to right. An upright head (within 10° of up) turns left on a 75% roll. A
        // head turned more than 150° turns left only when that roll fails, which is 25% of the
        // time. All other orientations stay right.
        bool lf = DalnetraTool.Chance(0.75f);

        if (Vector2.Angle(Vector2.up, transform.up) < 10f && lf)
        {
            Set_LR(Left_Right.left);
        }
        else if (Vector2.Angle(Vector2.up, transform.up) > 150f && !lf)
        {
            Set_LR(Left_Right.left);
        }
    }

    protected override void Update()
    {
        base.Update();

        // Frame updates stop while frozen, paused or dead, and also while the head is outside the
        // border rect, so off-screen heads neither search nor fire.
        if (m_bIsFrozen || m_bIsPaused || m_iHP <= 0)
        {
            return;
        }
        if (!cWB_GM.WB_GM_Instance.GetBorderRect().Contains(transform.position))
        {
            return;
        }

        m_Main_Phase.Update(Time.deltaTime);
    }


    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        if (m_bIsFrozen || m_iHP <= 0)
        {
            return;
        }
        if (!cWB_GM.WB_GM_Instance.GetBorderRect().Contains(transform.position))
        {
            return;
        }
        m_Main_Phase.FixUpdate(Time.fixedDeltaTime);
    }

    void Fire()
    {
        if (cWB_GM.WB_GM_Instance.Player == null)
        {
            return;
        }
        // This sets a 0.25-second gap between the shots of one burst.
        m_fFunTimer = 0.25f;

        Transform bullet = cWB_GM.WB_GM_Instance.Bullet_Pool.Spawn(Bullet_Prefab, m_Fire_Point_Trans.position, m_Fire_Point_Trans.rotation);

        Vector2 dir = cWB_GM.WB_GM_Instance.Player.transform.position - m_Fire_Point_Trans.position;

        // The aim at the player is varied by a spread of 15 about the back axis before the
        // direction is normalised, so the bullet speed is always Bullet_Speed.
        dir = DalnetraTool.Get_Spread_Dir(dir, Vector3.back, 15);

        dir = dir.normalized;

        bullet.rigidbody2D.velocity = dir * Bullet_Speed;
        bullet.rigidbody2D.angularVelocity = 720;
        bullet.renderer.sortingLayerName = "building";
        bullet.renderer.sortingOrder = 22;
        audio.Play();

        m_iFire_Amt--;

    }

    protected override bool Timer_Fun_Check()
    {
        // The burst ends when its three shots are spent or the head dies.
        if (m_iFire_Amt > 0 && m_iHP > 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Open and Close are animation events.
    /// </summary>
    void Open()
    {
        m_bOpen = true;
    }

    void Close()
    {
        m_bOpen = false;
    }

    public override void GetHit()
    {
        base.GetHit();
        if (m_iHP > 0)
        {
            Set_To_Hit_Color();
        }
        else if (m_iHP <= 0)
        {
            // drop ore
            cWB_GM.WB_GM_Instance.SpawnOre(transform.position, Ore, HeartChance);
            // create explosion
            ParticleSystem ex = cWB_GM.WB_GM_Instance.Effect_Pool.Spawn(Exp_Prefab, transform.position, Quaternion.identity);
            DalnetraTool.Set_All_Sort(ex.gameObject, "building", 10);
            // give score
            cWB_GM.WB_GM_Instance.Add_Score(Score, transform.position);
            cWB_GM.WB_GM_Instance.Add_Amp(Amp);
            // camera shake
            cWB_GM.WB_GM_Instance.ShakeCamera_M();
            cWB_GM.WB_GM_Instance.Kill_Some_One(cWB_GM.EnemyType.moai);
            Base_Despawn();
        }

    }



}
