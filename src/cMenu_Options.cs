/*
 * Options screen that reads settings from cWB_GM into its widgets and writes each change straight
 * back. Settings are only persisted when Back calls SaveGameSettings. Awake finds widgets by child
 * name, OnEnable refreshes the ad toggle, and Start loads the slider values. The remaining public
 * methods are widget callbacks.
 */
using UnityEngine;

public class cMenu_Options : MonoBehaviour
{
    private UISlider m_Sound_Silder = null;
    private UISlider m_BGM_Silder = null;
    private UISlider m_Touch_Silder = null;
    private UISlider m_Time_Silder = null;
    private UILabel m_Time_Text = null;
    private GameObject m_Direct_Fire_Checkmark = null;
    private GameObject m_8_Dir_Checkmark = null;

	private UIButton m_AD_Button = null;
    private UILabel m_AD_Label = null;

    private void Awake()
    {
        m_Sound_Silder = DalnetraTool.GetChildComponent<UISlider>( gameObject, "Sound_Silder" );
        m_BGM_Silder = DalnetraTool.GetChildComponent<UISlider>( gameObject, "BGM_Silder" );
        m_Touch_Silder = DalnetraTool.GetChildComponent<UISlider>( gameObject, "Touch_Silder" );
        m_Time_Silder = DalnetraTool.GetChildComponent<UISlider>( gameObject, "time_Silder" );
        m_Time_Text = DalnetraTool.GetChildComponent<UILabel>( gameObject, "time_text" );
        m_8_Dir_Checkmark = DalnetraTool.GetChildTransform( gameObject, "8_Dir_Checkmark" ).gameObject;

		m_AD_Button = DalnetraTool.GetChildComponent<UIButton>( gameObject, "AD Button" );
		m_AD_Button.GetComponent<UIEventListener>().onClick = Click_AD_Button;
        m_AD_Label = DalnetraTool.GetChildComponent<UILabel>( m_AD_Button.gameObject, "label" );
    }

    private void OnEnable()
    {
        // The ad button can be pressed only when the lowest bit of Cash_Unlock is set; its label
        // shows the current state either way.
        ulong SlowMo = cWB_GM.WB_GM_Instance.Cash_Unlock & 1ul;
        if( SlowMo == 1ul )
        {
            m_AD_Button.isEnabled = true;
        }
        else
        {
            m_AD_Button.isEnabled = false;
        }

        if (cWB_GM.WB_GM_Instance.Turn_AD_Off == false)
        {
            m_AD_Label.text = "AD ON";
        }
        else
        {
            m_AD_Label.text = "AD OFF";
        }
    }

    // Use this for initialization
    void Start()
    {
        if( cWB_GM.WB_GM_Instance != null )
        {
            m_Sound_Silder.value = cWB_GM.WB_GM_Instance.SoundVolume;
            m_BGM_Silder.value = cWB_GM.WB_GM_Instance.MusicVolume;
            m_Touch_Silder.value = cWB_GM.WB_GM_Instance.TouchSensitivity;
            // Maps Init_Time from 0..999 onto the slider's 0..1 range, so 333 becomes 0.333.
            m_Time_Silder.value = (float)( cWB_GM.WB_GM_Instance.Init_Time / 999d );
            m_Time_Text.text = m_Time_Silder.value.ToString();

            // The time slider and its text are removed right after loading, so this setting is not
            // shown on the screen.
            Destroy( m_Time_Silder.gameObject );
            Destroy( m_Time_Text.gameObject );
        }
    }

    /// <summary>
    /// Each slider callback copies the slider's value unchanged into cWB_GM.
    /// </summary>
    public void Sound_Change()
    {
        cWB_GM.WB_GM_Instance.SoundVolume = m_Sound_Silder.value;
    }

    public void BGM_Change()
    {
        cWB_GM.WB_GM_Instance.MusicVolume = m_BGM_Silder.value;
    }

    public void Touch_Change()
    {
        cWB_GM.WB_GM_Instance.TouchSensitivity = m_Touch_Silder.value;
    }

    public void Init_Time_Change()
    {
        // The inverse of the mapping in Start, truncated to int: a slider value of 0.5 gives 499.
        cWB_GM.WB_GM_Instance.Init_Time = (int)( 999 * m_Time_Silder.value );
        m_Time_Text.text = cWB_GM.WB_GM_Instance.Init_Time.ToString();
    }

    public void Eight_Dir_Click()
    {
        cWB_GM.WB_GM_Instance.Eight_Dir_Move = !cWB_GM.WB_GM_Instance.Eight_Dir_Move;
        m_8_Dir_Checkmark.SetActive( cWB_GM.WB_GM_Instance.Eight_Dir_Move );
    }

    /// <summary>
    /// Steps to the next language and stops at the last one instead of wrapping. With three
    /// languages, index 2 stays 2. Language_Left likewise stops at 0.
    /// </summary>
    public void Language_Right()
    {
        string[] Lang = Localization.knownLanguages;

        cWB_GM.WB_GM_Instance.LanguageIndex++;
        if( cWB_GM.WB_GM_Instance.LanguageIndex >= Lang.Length )
        {
            cWB_GM.WB_GM_Instance.LanguageIndex = Lang.Length - 1;
        }
        Localization.language = Lang[cWB_GM.WB_GM_Instance.LanguageIndex];
    }

    public void Language_Left()
    {
        string[] Lang = Localization.knownLanguages;

        cWB_GM.WB_GM_Instance.LanguageIndex--;
        if( cWB_GM.WB_GM_Instance.LanguageIndex < 0 )
        {
            cWB_GM.WB_GM_Instance.LanguageIndex = 0;
        }

        Localization.language = Lang[cWB_GM.WB_GM_Instance.LanguageIndex];
    }

    public void Back()
    {
        cWB_GM.WB_GM_Instance.SaveGameSettings();
    }

    /// <summary>
    /// After the record is cleared, the three sliders are set to cWB_GM's initial values so the
    /// screen matches the reset.
    /// </summary>
    public void ClearRecord()
    {
        cWB_GM.WB_GM_Instance.Clear_Player_Record();

        m_Sound_Silder.value = cWB_GM.WB_GM_Instance.InitSoundVolume;
        m_BGM_Silder.value = cWB_GM.WB_GM_Instance.InitMusicVolume;
        m_Touch_Silder.value = cWB_GM.WB_GM_Instance.InitTouchSensitivity;
    }

	/// <summary>
	/// Flips Turn_AD_Off and shows "AD ON" while it is false, the same label rule OnEnable uses.
	/// </summary>
	private void Click_AD_Button( GameObject go )
	{
		cWB_GM.WB_GM_Instance.Turn_AD_Off = !cWB_GM.WB_GM_Instance.Turn_AD_Off;

        if (cWB_GM.WB_GM_Instance.Turn_AD_Off == false)
        {
		    m_AD_Label.text = "AD ON";
        }
        else
        {
            m_AD_Label.text = "AD OFF";
        }
	}
}
