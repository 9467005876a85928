/*
 * A hangar item button. StateCheck reads the item's level from PlayerData.ItemLevel to set the
 * lock icon and the Unlock flag, and plays a finger hint when the next level is affordable. The
 * hangar calls Highlight to mark the selected item.
 */
using UnityEngine;

public class cHangerLockButton : cLockItem
{
    public enum Button_Type
    {
        none = 0,
        weapon = 1,
        ability = 2,
    }

    public Button_Type Type = Button_Type.none;
    /// <summary>
    /// Buton_Index picks the row in ItemLevel and LevelCost. Function_Index is the value written to
    /// WeaponIndex or AbilityIndex when the item is selected.
    /// </summary>
    public int Buton_Index = 0;
    public int Function_Index = 0;
    public int MaxLevel = 0;

    public string Title = null;
    public string Desc = null;

    /// <summary>
    /// Indexed by level, from 0 to MaxLevel.
    /// </summary>
    public string[] Icon_Name = null;

    protected UISprite m_Hightlight = null;
    protected UISprite m_Lock = null;

    protected Transform m_Click_Trans = null;

    private void Awake()
    {
        m_Hightlight = DalnetraTool.GetChildComponent<UISprite>( gameObject, "hightlight" );
        m_Lock = DalnetraTool.GetChildComponent<UISprite>( gameObject, "lock" );
        m_Click_Trans = DalnetraTool.GetChildTransform( gameObject, "finger_click" );

        if( m_Hightlight != null )
        {
            m_Hightlight.enabled = false;
        }
    }

    private void OnEnable()
    {
        StateCheck();
    }

    public override void StateCheck()
    {
        base.StateCheck();

        // The lock state is updated only on buttons that have a "hightlight" child; on other
        // buttons Unlock keeps its previous value.
        if( m_Hightlight != null )
        {
            if( cWB_GM.WB_GM_Instance.PlayerData.ItemLevel[Buton_Index] >= 0 )
            {
                m_Lock.enabled = false;
                Unlock = true;
            }
            else
            {
                m_Lock.enabled = true;
                Unlock = false;
            }
        }

        if( m_Click_Trans != null )
        {
            bool ShowClick = false;

            int level = cWB_GM.WB_GM_Instance.PlayerData.ItemLevel[Buton_Index];
            // At MaxLevel there is no next cost to read, so the hint stays off. With level 1,
            // MaxLevel 3, 300 ore and LevelCost[row][2] of 250, the hint shows.
            if( level < MaxLevel )
            {
                int Ore = cWB_GM.WB_GM_Instance.PlayerData.Ore;
                int NextCost = cWB_GM.WB_GM_Instance.PlaySetting.LevelCost[Buton_Index][level+1];

                if( Ore >= NextCost )
                {
                    ShowClick = true;
                }
            }
            
            m_Click_Trans.gameObject.SetActive( ShowClick );
            if( ShowClick == true )
            {
                m_Click_Trans.animation.Play( "finger_click", PlayMode.StopAll );
            }
        }

    }

    public void Highlight( bool onoff )
    {
        if( m_Hightlight == null )
        {
            Debug.Log(gameObject.name);
            return;
        }
        m_Hightlight.enabled = onoff;
    }
}
