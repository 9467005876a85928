/*
 * Extends the cooldown button with a freeze phase before the cooldown. Push sets the static
 * cWB_GM.Freeze flag, calls FreezeSomething with cWB_GM.Ability_Freeze and true, shows a countdown
 * label and spawns a pooled effect at the player. FixedUpdate counts that phase down. When it
 * ends, FixedUpdate reverses the freeze and loads m_fCD_Time, so the inherited Update then runs
 * the normal cooldown. The button stays disabled through both phases.
 */
using UnityEngine;

public class cFreeze_Button : cCD_Button
{
    public float Freeze_Time = 0.0f;
    public ParticleSystem Effect = null;

    private float m_fFreeze_Timer = 0.0f;
    private UILabel m_Count = null;

    protected override void Awake()
    {
        base.Awake();

        m_Count = DalnetraTool.GetChildComponent<UILabel>( this.gameObject, "count" );

        m_Count.enabled = false;
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        if( m_bIsFrozen == true )
            return;

        if( m_fFreeze_Timer > 0.0f )
        {
            m_fFreeze_Timer -= Time.fixedDeltaTime;
            // "0.0" rounds to one decimal, so 2.37 seconds left shows as "2.4".
            m_Count.text = m_fFreeze_Timer.ToString( "0.0" );

            if( m_fFreeze_Timer <= 0.0f )
            {
                cWB_GM.Freeze = false;
                FreezeSomething( cWB_GM.Ability_Freeze, false );
                m_Count.enabled = false;
                m_fCD_Time = CD_Time;
            }
        }
    }

    /// <summary>
    /// Does not call base.Push, so the cooldown timer starts only when the freeze phase ends in
    /// FixedUpdate.
    /// </summary>
    public override void Push()
    {
        if( cWB_GM.WB_GM_Instance.Player == null || cWB_GM.WB_GM_Instance.Player.HP <= 0 )
        {
            return;
        }
        if( cWB_GM.WB_GM_Instance.Ending_Flag == true )
        {
            return;
        }

        m_Button.isEnabled = false;
        m_Count.enabled = true;
        cWB_GM.Freeze = true;
        FreezeSomething( cWB_GM.Ability_Freeze, true );
        m_fFreeze_Timer = Freeze_Time;

        audio.Play();

        ParticleSystem effect = cWB_GM.WB_GM_Instance.Effect_Pool.Spawn( Effect,
            cWB_GM.WB_GM_Instance.Player.transform.position,
            Quaternion.identity );
        DalnetraTool.Set_All_Sort( effect.gameObject, "Default", -1 );
    }
}
