/*
 * Starts the boss the first time this marker reaches the left border. Setup clears the flag so a
 * reused sector can trigger the boss again.
 */
using UnityEngine;

public class cCentor : cFixObj
{
    bool m_bHaveActive;

    public override void FixObjInit()
    {
        base.FixObjInit();

        m_bHaveActive = false;
    }

    void FixedUpdate()
    {
        if (m_bHaveActive) return;

        if (transform.position.x <= cWB_GM.WB_GM_Instance.GetBorderPos().x)
        {
            cWB_GM.WB_GM_Instance.Start_Boss();

            m_bHaveActive = true;
        }
    }
}
