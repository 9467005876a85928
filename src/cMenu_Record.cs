/*
 * Records screen. Awake finds the best and total labels, plus one icon and one label per entry of
 * PlayerData.Kill. OnEnable fills them from PlayerData each time the screen opens.
 */
using UnityEngine;

public class cMenu_Record : MonoBehaviour
{
    private UILabel m_High_Score = null;
    private UILabel m_Best_Flight = null;
    private UILabel m_Best_Combo = null;
    private UILabel m_Best_Ore = null;
    private UILabel m_Best_Kill = null;

    private UILabel m_Total_Score = null;
    private UILabel m_Total_Flight = null;
    private UILabel m_Total_Ore = null;
    private UILabel m_Total_Crash = null;
    private UILabel m_Total_Kill = null;

    private UISprite[] m_Kill_Icon = null;
    private UILabel[] m_Kill_Text = null;

    void Awake()
    {
    	m_High_Score = DalnetraTool.GetChildComponent<UILabel>( gameObject, "high_score" );
    	m_Best_Flight = DalnetraTool.GetChildComponent<UILabel>( gameObject, "best_flight" );
    	m_Best_Combo = DalnetraTool.GetChildComponent<UILabel>( gameObject, "best_combo" );
    	m_Best_Ore = DalnetraTool.GetChildComponent<UILabel>( gameObject, "best_ore" );
    	m_Best_Kill = DalnetraTool.GetChildComponent<UILabel>( gameObject, "best_kill" );

    	m_Total_Score = DalnetraTool.GetChildComponent<UILabel>( gameObject, "total_score" );
    	m_Total_Flight = DalnetraTool.GetChildComponent<UILabel>( gameObject, "total_flight" );
    	m_Total_Ore = DalnetraTool.GetChildComponent<UILabel>( gameObject, "total_ore" );
    	m_Total_Crash = DalnetraTool.GetChildComponent<UILabel>( gameObject, "total_crash" );
    	m_Total_Kill = DalnetraTool.GetChildComponent<UILabel>( gameObject, "total_kill" );

        // The arrays are sized from PlayerData.Kill, so cWB_GM must exist before this Awake. The
        // screen needs children named "kill_0", "kill_1" and so on, one per entry.
        m_Kill_Icon = new UISprite[cWB_GM.WB_GM_Instance.PlayerData.Kill.Length];
        m_Kill_Text = new UILabel[cWB_GM.WB_GM_Instance.PlayerData.Kill.Length];

        for( int i = 0; i < cWB_GM.WB_GM_Instance.PlayerData.Kill.Length; i++ )
        {
            Transform parent = DalnetraTool.GetChildTransform( gameObject, "kill_" + i.ToString() );
            // The first sprite and the first label found under each kill group become its icon and
            // count.
            m_Kill_Icon[i] = parent.GetComponentInChildren<UISprite>();
            m_Kill_Text[i] = parent.GetComponentInChildren<UILabel>();
        }
    }

    /// <summary>
    /// Runs on every activation, so the figures match PlayerData as it stands when the screen
    /// opens.
    /// </summary>
    void OnEnable()
    {
        m_High_Score.text = cWB_GM.WB_GM_Instance.PlayerData.HighScore.ToString();
        // Flight times show two decimals and the combo shows one; for example, 12.347 shows as
        // "12.35" and 3.27 as "3.3".
        m_Best_Flight.text = cWB_GM.WB_GM_Instance.PlayerData.HighTime.ToString( "0.00" );
        m_Best_Combo.text = cWB_GM.WB_GM_Instance.PlayerData.HighAmp.ToString( "0.0" );
        m_Best_Ore.text = cWB_GM.WB_GM_Instance.PlayerData.HighOre.ToString();
        m_Best_Kill.text = cWB_GM.WB_GM_Instance.PlayerData.HighKill.ToString();

        m_Total_Score.text = cWB_GM.WB_GM_Instance.PlayerData.TotalScore.ToString();
        m_Total_Flight.text = cWB_GM.WB_GM_Instance.PlayerData.TotalFlight.ToString( "0.00" );
        m_Total_Ore.text = cWB_GM.WB_GM_Instance.PlayerData.TotalOre.ToString();
        m_Total_Crash.text = cWB_GM.WB_GM_Instance.PlayerData.TotalCrash.ToString();
        m_Total_Kill.text = cWB_GM.WB_GM_Instance.PlayerData.TotalKill.ToString();

        for( int i = 0; i < cWB_GM.WB_GM_Instance.PlayerData.Kill.Length; i++ )
        {
            m_Kill_Text[i].text = cWB_GM.WB_GM_Instance.PlayerData.Kill[i].ToString();

            // An entry with at least one kill shows its icon in full color. An entry with none is
            // tinted black at half alpha, so it shows as a dim dark shape.
            if( cWB_GM.WB_GM_Instance.PlayerData.Kill[i] > 0 )
            {
                m_Kill_Icon[i].color = Color.white;
            }
            else
            {
                m_Kill_Icon[i].color = new Color( 0.0f, 0.0f, 0.0f, 0.5f );
            }
        }
    }
}
