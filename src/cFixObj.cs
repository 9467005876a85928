/*
 * Base for sector props, which the sector sets up through FixObjInit and retires through
 * FixObjEnd; Init_Ok tells which of the two came last.
 */
using UnityEngine;

public abstract class cFixObj : MonoBehaviour
{
    protected bool m_bInit_Ok;

    public bool Init_Ok
    {
        get
        {
            return m_bInit_Ok;
        }
    }

    public virtual void FixObjInit()
    {
        m_bInit_Ok = true;
    }

    public virtual void FixObjEnd()
    {
        m_bInit_Ok = false;
    }
}
