/*
 * A pooled turret enemy that swings a child tower through a nested phase machine. cTurrent_Main
 * holds Wait, Search and Track sub-phases, and each one reaches the owning turret through
 * m_Turrent_Script. Wait counts down and then hands off to Search, which turns toward a random
 * angle and returns to Wait when it gets there. Both Wait and Search switch to Track when
 * Detect_Player reports the player, and Track returns to Wait once the player is lost. Update and
 * FixedUpdate only drive the machine while the turret is alive, not frozen and inside the
 * manager's border rect. When HP runs out, GetHit pays out ore, score and amp, records the kill
 * and despawns.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;

public class cTurrent : cHitable
{
    /// <summary>
    /// Used only on death, to choose the enemy category passed to Kill_Some_One.
    /// </summary>
    public enum T_Type
    {
        normal,
        armor,
        super,
    }
    public T_Type Turrent_Type;

    /// <summary>
    /// Shots per second while tracking; each interval is drawn from 0.8 to 1.2 times 1 / Fire_Rate,
    /// so 2 gives 0.4 to 0.6 seconds.
    /// </summary>
    public float Fire_Rate = 1f;

    /// <summary>
    /// Eye flash colours used by both the Search and Wait phases.
    /// </summary>
    public Color Search_Color_0;
    public Color Search_Color_1;

    public Color Track_Color_0;
    public Color Track_Color_1;

    /// <summary>
    /// Degrees either side of the turret body's up axis that searching aims within and tracking is
    /// limited to.
    /// </summary>
    public float Turn_Range;

    public float Search_Turn_Speed;
    public float Track_Turn_Speed;

    /// <summary>
    /// Distance argument handed to Detect_Player, together with Track_Angle, by every phase that
    /// checks for the player.
    /// </summary>
    public float Track_Dis_Squ;
    public float Track_Angle;

    public Transform Bullet_Prefab;
    public float Bullet_Speed;

    public ParticleSystem Exp_Prefab;

    protected Transform m_Tower_Trans;
    /// <summary>
    /// Read by each cTurrent_Barrel, so bullets share the tower's sorting layer.
    /// </summary>
    public SpriteRenderer Tower_SpriteRenderer { get { return m_Tower_SpriteRenderer; } }
    protected SpriteRenderer m_Tower_SpriteRenderer;
    protected SpriteRenderer m_Barrel_SpriteRenderer;

    protected SpriteRenderer m_Eye_SpriteRenderer;
    /// <summary>
    /// Collected from children in Awake; Fire triggers each one in turn.
    /// </summary>
    protected cTurrent_Barrel[] m_Barrel;

    private ParticleSystem m_Flame;

    /// <summary>
    /// Common base of the phases; PhaseEnum values are the integer keys under which sub-phases are
    /// registered and named as Next_Phase_Key.
    /// </summary>
    public class cTurrent_AI : cBasePhase
    {
        public enum PhaseEnum
        {
            none,
            search,
            wait,
            track,
        }

        protected cTurrent m_Turrent_Script;

        public cTurrent_AI(cTurrent t_script)
        {
            m_Turrent_Script = t_script;
        }
    }

    public class cTurrent_Main : cTurrent_AI
    {
        private cTurrent_Search m_Search;
        private cTurrent_Wait m_Wait;
        private cTurrent_Track m_Track;

        /// <summary>
        /// Registers the three sub-phases under their PhaseEnum keys and then runs Init, so a new
        /// machine starts in Wait.
        /// </summary>
        public cTurrent_Main(cTurrent t_script)
            : base(t_script)
        {
            m_Search = new cTurrent_Search(t_script);
            AddSubPhase((int)PhaseEnum.search, m_Search);

            m_Wait = new cTurrent_Wait(t_script);
            AddSubPhase((int)PhaseEnum.wait, m_Wait);

            m_Track = new cTurrent_Track(t_script);
            AddSubPhase((int)PhaseEnum.track, m_Track);

            Init();
        }

        /// <summary>
        /// Resets every registered sub-phase and selects Wait; When_Spawned calls it again, so a
        /// reused turret always restarts in Wait.
        /// </summary>
        public override void Init()
        {
            foreach (KeyValuePair<int, cBasePhase> l_kvp in m_SubPhaseDic)
            {
                l_kvp.Value.Init();
            }

            Set_CurrentSubPhase((int)PhaseEnum.wait);
            base.Init();
        }
    }

    public class cTurrent_Search : cTurrent_AI
    {
        private Quaternion m_Target_Quaternion;

        public cTurrent_Search(cTurrent t_script)
            : base(t_script)
        { }

        protected override void UpdateHead()
        {
            // While m_bUpdateHeadDone stays set, the random target is not re-rolled each frame.
            if (m_bUpdateHeadDone)
            {
                return;
            }

            // The offset is taken from the turret body's rotation, not the tower's. With the body
            // at 0 degrees and Turn_Range 45, the target falls between -45 and 45.
            m_Target_Quaternion = m_Turrent_Script.transform.rotation * Quaternion.AngleAxis(
                Random.Range(-m_Turrent_Script.Turn_Range, m_Turrent_Script.Turn_Range)
                , Vector3.forward);

            base.UpdateHead();
        }

        public override bool Update(float deltaTime)
        {
            UpdateHead();

            // Twice real time fed through |sin| makes the eye ping-pong between the two colours
            // about every 1.57 seconds.
            m_Turrent_Script.m_fEye_Flash_Timer += Time.deltaTime * 2f;
            // While the hit colour timer is running the eye is left alone, so the hit flash is not
            // overwritten.
            if (m_Turrent_Script.m_fHit_Change_Timer <= 0f)
            {
                m_Turrent_Script.m_Eye_SpriteRenderer.color = Color.Lerp(m_Turrent_Script.Search_Color_0,
                                                                        m_Turrent_Script.Search_Color_1,
                                                                        Mathf.Abs(Mathf.Sin(m_Turrent_Script.m_fEye_Flash_Timer))
                                                                        );
            }

            return m_bGoToNextPhase;
        }

        public override bool FixUpdate(float fixedDeltaTime)
        {
            UpdateHead();

            // Turns at up to Search_Turn_Speed degrees per second of fixed time.
            m_Turrent_Script.m_Tower_Trans.rotation = Quaternion.RotateTowards(m_Turrent_Script.m_Tower_Trans.rotation, m_Target_Quaternion,
                                                                                m_Turrent_Script.Search_Turn_Speed * fixedDeltaTime);

            float l_PlayerAngle;
            // Spotting the player is checked before arrival, so detection wins when both happen on
            // the same step.
            if (cWB_GM.WB_GM_Instance.Detect_Player(m_Turrent_Script.Track_Dis_Squ, 
                                                    m_Turrent_Script.Track_Angle, 
                                                    m_Turrent_Script.m_Tower_Trans, out l_PlayerAngle))
            {
                Next_Phase_Key = (int)cTurrent_AI.PhaseEnum.track;
                m_bGoToNextPhase = true;
                Init();
            }
            else if (Quaternion.Angle(m_Turrent_Script.m_Tower_Trans.rotation,m_Target_Quaternion) <= 0.5f)
            {
                Next_Phase_Key = (int)cTurrent_AI.PhaseEnum.wait;
                m_bGoToNextPhase = true;
                Init();
            }

            return m_bGoToNextPhase;
        }
    }

    public class cTurrent_Track : cTurrent_AI
    {
        public cTurrent_Track(cTurrent t_script)
            : base(t_script)
        { }

        float m_fFireTimer;

        public override void Init()
        {
            base.Init();

            // The first shot after entering Track also waits a randomized interval rather than
            // firing at once.
            float l_fFireTime = 1f / m_Turrent_Script.Fire_Rate;
            m_fFireTimer = Random.Range(l_fFireTime * 0.8f, l_fFireTime * 1.2f);
        }
        public override bool Update(float deltaTime)
        {
            UpdateHead();

            // Eight times real time, four times the searching rate, so the eye flashes faster
            // while tracking.
            m_Turrent_Script.m_fEye_Flash_Timer += Time.deltaTime * 8f;
            if (m_Turrent_Script.m_fHit_Change_Timer <= 0f)
            {
                m_Turrent_Script.m_Eye_SpriteRenderer.color = Color.Lerp(m_Turrent_Script.Track_Color_0,
                                                                        m_Turrent_Script.Track_Color_1,
                                                                        Mathf.Abs(Mathf.Sin(m_Turrent_Script.m_fEye_Flash_Timer))
                                                                        );
            }

            return m_bGoToNextPhase;
        }
        public override bool FixUpdate(float fixedDeltaTime)
        {
            UpdateHead();

            float l_PlayerAngle;
            if (! cWB_GM.WB_GM_Instance.Detect_Player(m_Turrent_Script.Track_Dis_Squ, 
                                                        m_Turrent_Script.Track_Angle, 
                                                        m_Turrent_Script.m_Tower_Trans, out l_PlayerAngle))
            {
                Next_Phase_Key = (int)cTurrent_AI.PhaseEnum.wait;
                m_bGoToNextPhase = true;
                Init();
                // Returns at once, so the tower neither turns nor fires on the step the player is
                // lost.
                return m_bGoToNextPhase;
            }

            // Measured from the turret body, the same origin the Turn_Range checks use.
            Vector3 l_ToPlayer_Vec = cWB_GM.WB_GM_Instance.Player.transform.position - m_Turrent_Script.transform.position;
            // While the tower is within Turn_Range of the body's up, it always turns toward the
            // player. Once it is outside, it only turns when the player's direction is itself
            // inside Turn_Range. With Turn_Range 60 and the tower at 65 degrees, it moves only
            // when the player lies within 60 degrees.
            if (Vector3.Angle(m_Turrent_Script.transform.up, m_Turrent_Script.m_Tower_Trans.transform.up) < m_Turrent_Script.Turn_Range)
            {
                Quaternion l_Want_Quaternion = Quaternion.LookRotation(Vector3.forward, l_ToPlayer_Vec);
                m_Turrent_Script.m_Tower_Trans.transform.rotation = Quaternion.RotateTowards(m_Turrent_Script.m_Tower_Trans.transform.rotation,
                                                                            l_Want_Quaternion,
                                                                            m_Turrent_Script.Track_Turn_Speed * Time.fixedDeltaTime);
            }
            else
            {
                float l_fTargetAngle = Vector3.Angle(m_Turrent_Script.transform.up, l_ToPlayer_Vec);
                if (l_fTargetAngle < m_Turrent_Script.Turn_Range)
                {
                    Quaternion l_Want_Quaternion = Quaternion.LookRotation(Vector3.forward, l_ToPlayer_Vec);
                    m_Turrent_Script.m_Tower_Trans.transform.rotation = Quaternion.RotateTowards(m_Turrent_Script.m_Tower_Trans.transform.rotation,
                                                                                l_Want_Quaternion,
                                                                                m_Turrent_Script.Track_Turn_Speed * Time.fixedDeltaTime);
                }
            }

            // Fires only while the player is within 5 degrees of the tower's facing, even though
            // tracking follows him across the whole Track_Angle.
            if (l_PlayerAngle <= 5f)
            {
                // The countdown pauses whenever the player leaves the 5 degree cone and carries on
                // from where it was.
                m_fFireTimer -= fixedDeltaTime;
                if (m_fFireTimer <= 0f)
                {
                    float l_fFireTime = 1f / m_Turrent_Script.Fire_Rate;
                    m_fFireTimer = Random.Range(l_fFireTime * 0.8f, l_fFireTime * 1.2f);

                    m_Turrent_Script.Fire();
                }
            }

            // Track only reports a hand-off through the early return when the player is lost.
            return false;
        }
    }

    public class cTurrent_Wait : cTurrent_AI
    {
        private float m_fWait_Timer;

        public cTurrent_Wait(cTurrent t_script)
            : base(t_script)
        {
        }

        public override void Init()
        {
            base.Init();

            // Each entry to Wait lasts a random 1.5 to 2.5 seconds.
            m_fWait_Timer = Random.Range(1.5f, 2.5f);
        }
        public override bool Update(float deltaTime)
        {
            UpdateHead();

            m_Turrent_Script.m_fEye_Flash_Timer += Time.deltaTime * 2f;
            if (m_Turrent_Script.m_fHit_Change_Timer <= 0f)
            {
                m_Turrent_Script.m_Eye_SpriteRenderer.color = Color.Lerp(m_Turrent_Script.Search_Color_0,
                                                                        m_Turrent_Script.Search_Color_1,
                                                                        Mathf.Abs(Mathf.Sin(m_Turrent_Script.m_fEye_Flash_Timer))
                                                                        );
            }

            // The wait ends in Update using frame time, while the switch to Track on detection
            // happens in FixUpdate.
            m_fWait_Timer -= deltaTime;
            if (m_fWait_Timer <= 0f)
            {
                Next_Phase_Key = (int)cTurrent_AI.PhaseEnum.search;
                m_bGoToNextPhase = true;
                Init();
            }

            return m_bGoToNextPhase;
        }

        public override bool FixUpdate(float fixedDeltaTime)
        {
            UpdateHead();

            float l_PlayerAngle;
            if (cWB_GM.WB_GM_Instance.Detect_Player(m_Turrent_Script.Track_Dis_Squ,
                                        m_Turrent_Script.Track_Angle,
                                        m_Turrent_Script.m_Tower_Trans, out l_PlayerAngle))
            {
                Next_Phase_Key = (int)cTurrent_AI.PhaseEnum.track;
                m_bGoToNextPhase = true;
                Init();
            }

            return m_bGoToNextPhase;
        }
    }

    /// <summary>
    /// Owned by the turret rather than by a phase, so the flash keeps its place across phase
    /// switches.
    /// </summary>
    float m_fEye_Flash_Timer;

    protected override void Awake()
    {
        base.Awake();

        // Needs children named "tower" and "eye"; the tower's SpriteRenderer is read straight from
        // it.
        m_Tower_Trans = DalnetraTool.GetChildTransform(gameObject, "tower");
        m_Eye_SpriteRenderer = DalnetraTool.GetChildComponent<SpriteRenderer>(gameObject, "eye");
        m_Tower_SpriteRenderer = m_Tower_Trans.GetComponent<SpriteRenderer>();
        m_Barrel = GetComponentsInChildren<cTurrent_Barrel>();

        m_Main_Phase = new cTurrent_Main(this);
    }

    public override void When_Spawned(SpawnPool pool)
    {
        base.When_Spawned(pool);

        // Faces the tower along the body again, the base that Search targets and Turn_Range are
        // measured from.
        m_Tower_Trans.localRotation = Quaternion.identity;
        DalnetraTool.Set_All_Sort(gameObject, "building", -1);
        // The int overload of Random.Range is used, so the start value is a whole number from 0 to
        // 9.
        m_fEye_Flash_Timer = Random.Range(0, 10);

        m_Main_Phase.Init();
    }

    public override void When_Despawn()
    {
        base.When_Despawn();

        for (int i = 0; i < m_Barrel.Length; ++i)
        {
            // Sets each barrel's "barrel_fire" animation back to time zero, so a reused turret
            // does not start partway through the recoil.
            DalnetraTool.Set_Animation_Frame(m_Barrel[i].animation, "barrel_fire", 0f);
        }
    }

    cTurrent_Main m_Main_Phase;

    protected override void Update()
    {
        base.Update();

        // Being paused stops Update only; FixedUpdate keeps running the phase machine, including
        // turning and firing.
        if (m_bIsFrozen || m_bIsPaused || m_iHP <= 0)
        {
            return;
        }

        // Off-border turrets keep their phase state but neither flash, count down nor switch
        // phases.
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

    /// <summary>
    /// Fires every barrel once each time it is called.
    /// </summary>
    protected virtual void Fire()
    {
        for (int i = 0; i < m_Barrel.Length; ++i)
        {
            m_Barrel[i].Fire();
        }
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
            cWB_GM.WB_GM_Instance.SpawnOre(transform.position, Ore, HeartChance);

            ParticleSystem l_Exp = cWB_GM.WB_GM_Instance.Effect_Pool.Spawn(Exp_Prefab, transform.position, Quaternion.identity);
            // The explosion is placed on the tower's sorting layer at order 10.
            DalnetraTool.Set_All_Sort(l_Exp.gameObject, m_Tower_SpriteRenderer.sortingLayerName, 10);

            cWB_GM.WB_GM_Instance.Add_Score(Score, transform.position);
            cWB_GM.WB_GM_Instance.Add_Amp(Amp);

            cWB_GM.WB_GM_Instance.ShakeCamera_S();

            // Maps Turrent_Type onto the manager's enemy categories.
            if (Turrent_Type == T_Type.normal)
            {
                cWB_GM.WB_GM_Instance.Kill_Some_One(cWB_GM.EnemyType.turrent);
            }
            else if (Turrent_Type == T_Type.armor)
            {
                cWB_GM.WB_GM_Instance.Kill_Some_One(cWB_GM.EnemyType.ar);
            }
            else if (Turrent_Type == T_Type.super)
            {
                cWB_GM.WB_GM_Instance.Kill_Some_One(cWB_GM.EnemyType.super);
            }

            Base_Despawn();
        }
    }
}
