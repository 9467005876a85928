/*
 * Runs a cooldown for a UI button. Push disables the button and starts a timer at CD_Time. Update
 * counts the timer down only while the inherited frozen and paused flags are clear and a player
 * exists. When the timer reaches zero, the button is re-enabled and an optional sound plays. The
 * "cd" child sprite's fill shows the fraction of the cooldown still left.
 */
using UnityEngine;

public class cCD_Button : cBasic
{
    public float CD_Time = 0.0f;
    public AudioClip CD_End_Sound = null;

    protected float m_fCD_Time = 0.0f;
    protected UIButton m_Button = null;
    protected UISprite m_CD = null;

    protected override void Awake()
    {
        base.Awake();

        m_Button = GetComponent<UIButton>();
        m_CD = DalnetraTool.GetChildComponent<UISprite>( this.gameObject, "cd" );
    }

    protected override void Update()
    {
        base.Update();
        if( m_bIsFrozen == true || m_bIsPaused == true )
            return;

        if( m_fCD_Time > 0.0f && cWB_GM.WB_GM_Instance.Player != null )
        {
            m_fCD_Time -= Time.deltaTime;
            if( m_fCD_Time <= 0.0f )
            {
                m_fCD_Time = 0.0f;
                m_Button.isEnabled = true;

                if( audio && CD_End_Sound != null )
                {
                    audio.PlayOneShot( CD_End_Sound, audio.volume );
                }
            }
            // With CD_Time 5 and 2 seconds elapsed, 3 remain, so the fill is 0.6; at the end the
            // timer is clamped to 0, so the fill is 0.
            m_CD.fillAmount = m_fCD_Time / CD_Time;
        }
    }

    public virtual void Push()
    {
        if( cWB_GM.WB_GM_Instance.Player == null || cWB_GM.WB_GM_Instance.Player.HP <= 0 )
        {
            return;
        }
        if( cWB_GM.WB_GM_Instance.Ending_Flag == true )
        {
            return;
        }

        m_fCD_Time = CD_Time;
        m_Button.isEnabled = false;
    }
}
