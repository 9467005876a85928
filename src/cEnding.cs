/*
 * Runs the level's end sequence as a two-step phase machine owned by this sector. cEnding_Main
 * starts in the wait sub-phase, which halts the border, counts down, then shows the win panel and
 * clears ore and enemies. Start_Final switches to the ready sub-phase, which restarts the border
 * at Border_Speed, plays the ending animation and fades the music. Ready then moves the player
 * each step until the border reaches this sector's x. Update and FixedUpdate pass frame time to
 * the main phase unless frozen, and Update also stops while paused.
 */
using UnityEngine;
using System.Collections.Generic;

public class cEnding : cSector {

    public float Wait_Time;
    public float Border_Speed;

    public class cEnding_AI : cBasePhase {

        protected cEnding m_Ending_Script;

        public cEnding_AI(cEnding ending_Script)
        {
            m_Ending_Script = ending_Script;
        }

        public enum PhaseEnum {none, wait, ready};
    }

    public class cEndinfg_Wait : cEnding_AI{
        
        private float m_fWaitTimer;
        
        public cEndinfg_Wait(cEnding ending_Script):base(ending_Script)
        {
        }
        
        
        protected override void UpdateHead()
        {
            // Setup runs from the first FixUpdate call behind the m_bUpdateHeadDone check, so
            // Wait_Time is read and the border stopped only when this phase actually runs.
            if (m_bUpdateHeadDone)
                return;
            
            m_fWaitTimer = m_Ending_Script.Wait_Time;
            cWB_GM.WB_GM_Instance.Border.Stop = true;
            
            
            base.UpdateHead();
        }
        
        
        public override bool FixUpdate (float fixedDeltaTime)
        {
            UpdateHead();

            m_fWaitTimer -= fixedDeltaTime;

            // Once no cDragable_Item remains, the wait is cut to at most one second. Example:
            // Wait_Time 10 with all items gone after 3 seconds drops the timer from 7 to 1.
            if (cDragable_Item.Total_Num <= 0 && m_fWaitTimer > 1)
                m_fWaitTimer = 1; 
           
            
            if (m_fWaitTimer <= 0)
            {
                cWB_GM.WB_GM_Instance.PlayerUI.Pop_Panel_Win();
                cWB_GM.WB_GM_Instance.Ore_Pool.DespawnAll();
                cWB_GM.WB_GM_Instance.Enemy_Pool.DespawnAll();
                m_bGoToNextPhase = true;
                Init();
            }
            
            return m_bGoToNextPhase;
        }
    }
    
    public class cEnding_Main : cEnding_AI{
        
        private cEndinfg_Wait m_Wait;
        private cEnding_Ready m_Ready;
        
        public cEnding_Main(cEnding ending_Script):base(ending_Script)
            {

                m_Wait = new cEndinfg_Wait(ending_Script);
                AddSubPhase((int)cEnding_AI.PhaseEnum.wait,m_Wait);

                m_Ready = new cEnding_Ready(ending_Script);
                AddSubPhase((int)cEnding_AI.PhaseEnum.ready,m_Ready);

                Init();
            }
        
        
        /// <summary>
        /// Every sub-phase is reset before wait is selected, so re-entering the ending restarts
        /// from the wait step.
        /// </summary>
        public override void Init ()
        {
            
            foreach(KeyValuePair<int,cBasePhase> kvp in m_SubPhaseDic)
                kvp.Value.Init();
            
            Set_CurrentSubPhase((int)cEnding_AI.PhaseEnum.wait);
            
            
            
            base.Init();
        }  
    }


    public class cEnding_Ready : cEnding_AI{

        public cEnding_Ready(cEnding ending_Script):base(ending_Script)
            {
            }
        
        
        protected override void UpdateHead()
        {
            if (m_bUpdateHeadDone)
                return;
            
            cWB_GM.WB_GM_Instance.Border.Stop = false;
            cWB_GM.WB_GM_Instance.SetBorderSpeed(new Vector2(m_Ending_Script.Border_Speed,0));
            cWB_GM.WB_GM_Instance.Play_Ending_Animation();
            cBGM.Instance.Fade_Out_To(3,5);
            
            
            base.UpdateHead();
        }
        
        
        public override bool FixUpdate (float fixedDeltaTime)
        {
            UpdateHead();
            
            cWB_GM.WB_GM_Instance.Player.Move_To_Ending(fixedDeltaTime);

            
            // Ready ends when the border position's x reaches this sector's transform x, and the
            // border is stopped there.
            if (cWB_GM.WB_GM_Instance.GetBorderPos().x >= m_Ending_Script.transform.position.x)
            {
                cWB_GM.WB_GM_Instance.Border.Stop = true;
                Init();
                m_bGoToNextPhase = true;
            }

            return m_bGoToNextPhase;
        }
    }

    private cEnding_Main m_Main_Phase;

    protected override void Awake()
        {
            base.Awake();
            
            cWB_GM .WB_GM_Instance.Set_Ending_Sector(this);
            m_Main_Phase = new cEnding_Main(this);
        }
    
    /// <summary>
    /// Re-initialising on enable makes each activation of the sector begin at the wait sub-phase.
    /// </summary>
    protected override void OnEnable()
        {
            base.OnEnable();
            m_Main_Phase.Init();
        }
    
    protected override void Update()
        {
            base.Update();
            
            if (m_bIsFrozen  || m_bIsPaused)
                return;
            
            m_Main_Phase.Update(Time.deltaTime);
        }
    
    protected override void FixedUpdate ()
        {
            base.FixedUpdate();

            if (m_bIsFrozen)
                return;
            
            m_Main_Phase.FixUpdate(Time.fixedDeltaTime);
        }


    /// <summary>
    /// Apart from this method, no code in cEnding selects the ready sub-phase.
    /// </summary>
    public void Start_Final()
        {
            m_Main_Phase.Set_CurrentSubPhase((int)cEnding_AI.PhaseEnum.ready);
        }

}
