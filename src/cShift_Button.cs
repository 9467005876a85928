/*
 * Cooldown button that starts a timed shift. When the player is alive and the game is not ending,
 * Push disables the button, turns shift on for the player, shows a countdown and plays the
 * attached audio, without calling the base Push. FixedUpdate, skipped while m_bIsFrozen, ticks the
 * countdown with one decimal. At zero it turns shift off, hides the label and starts the cooldown.
 */
using UnityEngine;

public class cShift_Button : cCD_Button {

	public		float					Shift_Time;
	private		float					m_fShift_Timer;
	private		UILabel					m_Count;

	protected override void Awake (){

		base.Awake ();
		m_Count = DalnetraTool.GetChildComponent< UILabel >( gameObject, "count" );

		m_Count.enabled = false;
	}

	protected override void FixedUpdate (){

		base.FixedUpdate ();

		if( m_bIsFrozen ){

			return;
		}

		if( m_fShift_Timer > 0 ){

			m_fShift_Timer -= Time.fixedDeltaTime;
			m_Count.text = m_fShift_Timer.ToString( "0.0" );
			if( m_fShift_Timer <= 0 ){

				cWB_GM.WB_GM_Instance.Player.SetShift( false );
				m_Count.enabled = false;
				// The cooldown starts only when the shift ends, not when the button is pushed.
				m_fCD_Time = CD_Time;
			}
		}
	}

	public override void Push (){

		if( cWB_GM.WB_GM_Instance.Player == null || cWB_GM.WB_GM_Instance.Player.HP <= 0 || cWB_GM.WB_GM_Instance.Ending_Flag ){
			
			return;
		}

		m_Button.isEnabled = false;
		m_Count.enabled = true;
		m_fShift_Timer = Shift_Time;
		cWB_GM.WB_GM_Instance.Player.SetShift( true );

		audio.Play();
	}
}
