/*
 * Watches the horizontal distance to the player each physics step. Once it drops below the
 * window's trigger distance, it makes the window jump and switches itself off.
 */
using UnityEngine;

public class cJump_Detect : MonoBehaviour
{
    cWindow m_Window;

    void Awake()
    {
        m_Window = GetComponent<cWindow>();
    }

    void FixedUpdate()
    {
        if (cWB_GM.WB_GM_Instance.Player == null || cWB_GM.Freeze) return;

        if (Mathf.Abs(cWB_GM.WB_GM_Instance.Player.transform.position.x - transform.position.x) < m_Window.Trigger_Dis)
        {
            m_Window.Jump();

            enabled = false;
        }
    }
}
