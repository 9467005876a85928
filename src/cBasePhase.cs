/*
 * Runs a tree of phases as a state machine: a parent keeps sub-phases by int key and forwards
 * Update and FixUpdate to the current one. When that sub-phase returns true, the parent moves to
 * the sub-phase named by its Next_Phase_Key, and key 0 ends the sequence so the parent itself
 * returns true to its own parent. Set_CurrentSubPhase starts or jumps, and calls Init on the phase
 * being left.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class cBasePhase
{
    #region var

    public cBasePhase ParentPhase;
    protected cBasePhase m_CurrentSubPhase;
    /// <summary>
    /// Keys must be unique and each phase may be added once; AddSubPhase also sets the child's
    /// ParentPhase.
    /// </summary>
    protected Dictionary<int, cBasePhase> m_SubPhaseDic = new Dictionary<int, cBasePhase>();
    private int m_iCurrent_Sub_Phase_Key = -1;
    public int Current_Sub_Phase_Key
    {
        get
        {
            return m_iCurrent_Sub_Phase_Key;
        }
    }
    /// <summary>
    /// Read by the parent after this phase's Update or FixUpdate returns true; 0 means finished,
    /// and a key the parent lacks leaves it with no current sub-phase.
    /// </summary>
    public int Next_Phase_Key;
    protected bool m_bGoToNextPhase;
    protected bool m_bUpdateHeadDone;

    #endregion

    #region method

    public void AddSubPhase(int enumkey, cBasePhase phase)
    {
        if (m_SubPhaseDic.ContainsKey(enumkey) || m_SubPhaseDic.ContainsValue(phase))
        {
            // A duplicate key or phase is logged, Debug.Break pauses the editor, and nothing is
            // added.
            Debug.Log("AddSubPhase error");

            Debug.Break();

            return;
        }

        phase.ParentPhase = this;
        m_SubPhaseDic.Add(enumkey, phase);
    }

    public virtual bool Update(float deltaTime)
    {
        if (m_CurrentSubPhase != null)
        {
            // The child's m_bGoToNextPhase is cleared before every step.
            m_CurrentSubPhase.m_bGoToNextPhase = false;
            if (m_CurrentSubPhase.Update(deltaTime))
            {
                if (m_CurrentSubPhase.Next_Phase_Key == 0)
                {
                    m_iCurrent_Sub_Phase_Key = 0;
                    m_CurrentSubPhase = null;

                    return true;
                }
                else
                {
                    if (m_SubPhaseDic.ContainsKey(m_CurrentSubPhase.Next_Phase_Key))
                    {
                        m_iCurrent_Sub_Phase_Key = m_CurrentSubPhase.Next_Phase_Key;
                        m_CurrentSubPhase = m_SubPhaseDic[m_CurrentSubPhase.Next_Phase_Key];
                    }
                    else
                    {
                        // m_iCurrent_Sub_Phase_Key keeps the old key here although no sub-phase
                        // runs; transitions made by Update never call Init.
                        m_CurrentSubPhase = null;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Same transition rules as Update, driven by the fixed step.
    /// </summary>
    public virtual bool FixUpdate(float fixedDeltaTime)
    {
        if (m_CurrentSubPhase != null)
        {
            m_CurrentSubPhase.m_bGoToNextPhase = false;

            if (m_CurrentSubPhase.FixUpdate(fixedDeltaTime))
            {
                if (m_CurrentSubPhase.Next_Phase_Key == 0)
                {
                    m_iCurrent_Sub_Phase_Key = 0;
                    m_CurrentSubPhase = null;

                    return true;
                }
                else
                {
                    if (m_SubPhaseDic.ContainsKey(m_CurrentSubPhase.Next_Phase_Key))
                    {
                        m_iCurrent_Sub_Phase_Key = m_CurrentSubPhase.Next_Phase_Key;
                        m_CurrentSubPhase = m_SubPhaseDic[m_CurrentSubPhase.Next_Phase_Key];
                    }
                    else
                    {
                        m_CurrentSubPhase = null;
                    }
                }
            }
        }

        return false;
    }

    public virtual void Init()
    {
        m_bUpdateHeadDone = false;
    }

    /// <summary>
    /// Runs its body once until Init clears m_bUpdateHeadDone; this base version only sets the
    /// flag.
    /// </summary>
    protected virtual void UpdateHead()
    {
        if (m_bUpdateHeadDone)
        {
            return;
        }

        m_bUpdateHeadDone = true;
    }

    public bool Set_CurrentSubPhase(int phaseKey)
    {
        if (m_SubPhaseDic.ContainsKey(phaseKey))
        {
            m_iCurrent_Sub_Phase_Key = phaseKey;

            if (m_CurrentSubPhase != null)
            {
                // The outgoing phase is reset with Init so its UpdateHead can run again when it is
                // next entered; the incoming phase is not reset here.
                m_CurrentSubPhase.Init();
            }

            m_CurrentSubPhase = m_SubPhaseDic[phaseKey];

            return true;
        }
        else
        {
            return false;
        }
    }
    #endregion
}
