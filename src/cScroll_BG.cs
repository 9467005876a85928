/*
 * Scrolls a background by adding Speed per second to an offset and writing it to the material's
 * "_Scroll_Offset" property each unfrozen, unpaused frame.
 */
using UnityEngine;

public class cScroll_BG : cBasic {

    public float Speed;
    private float m_fOffset;
    
    protected override void Awake()
    {
        base.Awake();

        m_bHave_Change_Material = true;
    }

	protected override void Update () 
	{
        base.Update();

        if (m_bIsFrozen || m_bIsPaused)
            return;

        m_fOffset += Speed * Time.deltaTime;

        renderer.material.SetFloat("_Scroll_Offset", m_fOffset);
	}
}
