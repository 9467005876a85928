/*
 * Registers itself with the game manager and shows an on or off colour and sound each frame.
 */
using UnityEngine;

public class cTractor_Device : cBasic
{
    public int Max_Drag;
    public int Current_Drag;
    public float Range;
    public float Force;
    public Color OFF_Color;
    public Color ON_Color;
    public bool ON;
    
    SpriteRenderer m_SpriteRenderer;

    protected override void Awake()
    {
        base.Awake();

        m_SpriteRenderer = DalnetraTool.GetChildComponent<SpriteRenderer>(gameObject, "sprite");

        if (cWB_GM.WB_GM_Instance != null)
        {
            cWB_GM.WB_GM_Instance.SetTractorDevice(this);
        }
    }

    protected override void Update()
    {
        base.Update();

        if (Current_Drag < 0) Current_Drag = 0;

        // While frozen or paused, the look and the ON flag are left as they were.
        if (m_bIsFrozen || m_bIsPaused) return;

        if (ON)
        {
            m_SpriteRenderer.color = ON_Color;
        }
        else
        {
            m_SpriteRenderer.color = OFF_Color;
        }

        // ON lasts one frame because it is cleared here. Other code must set it every frame to
        // keep the device lit and sounding.
        audio.enabled = ON;

        ON = false;
    }
}
