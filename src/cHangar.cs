/*
 * Drives the hangar screen, where the player picks weapons and abilities and levels them up with
 * ore. Awake finds child widgets by name and wires their click handlers. OnEnable selects the
 * saved weapon and ability, falling back to index 0 when the saved item is locked. Clicking an
 * item either selects it or opens the level-up panel. The panel remembers the clicked button, so
 * Upgrade can charge ore, raise the item's level in PlayerData, save, and refresh every lock
 * button. A buy panel forwards purchases to cWB_GM.
 */
using UnityEngine;

public class cHangar : MonoBehaviour
{
    public AudioClip Upgrade_Sound = null;
    public AudioClip Install_Sound = null;

    /// <summary>
    /// Holds the most recently awakened hangar; it is null until one has run Awake.
    /// </summary>
    private static cHangar m_Instance = null;
    public static cHangar Instance
    {
        get
        {
            return m_Instance;
        }
    }

    private UILabel m_Ore_Num = null;

    private UIEventListener m_HP_Button = null;
    private UIEventListener m_TB_Button = null;
    private UIEventListener m_Rear_Button = null;
    /// <summary>
    /// Hightlight indexes these arrays by Function_Index. So the order set in Awake (MG, SG, Lazer;
    /// Freeze, Nuke, Shift) must match each button's Function_Index value.
    /// </summary>
    private cHangerLockButton[] m_Weapon_Button = new cHangerLockButton[3];
    private cHangerLockButton[] m_Ability_Button = new cHangerLockButton[3];

    private Transform m_LU_Panel_Trans = null;
    private Transform m_Buy_Panel_Trans = null;

    private UILabel m_CurrentTitle = null;
    private UILabel m_CurrentDesc = null;
    private UISprite m_CurrentIcon = null;

    private GameObject m_Next = null;
    private UILabel m_NextTitle = null;
    private UILabel m_NextDesc = null;
    private UISprite m_NextIcon = null;

    private UILabel m_Cost = null;
    private UIButton m_Upgrade = null;
    private UILabel m_Ugreade_Text = null;

    /// <summary>
    /// The item whose level-up panel is open. Upgrade reads it, so Open_LevelUpPanel must have set
    /// it before the upgrade button is pressed.
    /// </summary>
    private GameObject m_Current_Click_Button = null;

    /// <summary>
    /// Collected once in Awake. GetComponentsInChildren without arguments skips inactive objects,
    /// so a button that is inactive at that moment is not in this list.
    /// </summary>
    private cHangerLockButton[] m_All_Button = null;

    private cDollarLockButton m_Copy_Button = null;
    private UIButton m_Buy_Button = null;
    private UIButton m_Consume_Button = null;

    private void Awake()
    {
        m_Instance = this;

        m_Ore_Num = DalnetraTool.GetChildComponent<UILabel>( gameObject, "Ore_num" );

        m_HP_Button = DalnetraTool.GetChildComponent<UIEventListener>( gameObject, "HP_Button" );
        m_TB_Button = DalnetraTool.GetChildComponent<UIEventListener>( gameObject, "TB_Button" );
        m_Rear_Button = DalnetraTool.GetChildComponent<UIEventListener>( gameObject, "Rear_Button" );

        m_Weapon_Button[0] = DalnetraTool.GetChildComponent<cHangerLockButton>( gameObject, "MG_Button" );
        m_Weapon_Button[1] = DalnetraTool.GetChildComponent<cHangerLockButton>( gameObject, "SG_Button" );
        m_Weapon_Button[2] = DalnetraTool.GetChildComponent<cHangerLockButton>( gameObject, "Lazer_Button" );

        m_Ability_Button[0] = DalnetraTool.GetChildComponent<cHangerLockButton>(gameObject, "Freeze_Button");
        m_Ability_Button[1] = DalnetraTool.GetChildComponent<cHangerLockButton>(gameObject, "Nuke_Button");
        m_Ability_Button[2] = DalnetraTool.GetChildComponent<cHangerLockButton>(gameObject, "Shift_Button");
	
        m_Copy_Button = DalnetraTool.GetChildComponent<cDollarLockButton>( gameObject, "Copy_Button" );

        // All three level-up buttons share one handler, which tells them apart by the GameObject
        // passed to it.
        m_HP_Button.onClick = new UIEventListener.VoidDelegate( Open_LevelUpPanel );
        m_TB_Button.onClick = new UIEventListener.VoidDelegate( Open_LevelUpPanel );
        m_Rear_Button.onClick = new UIEventListener.VoidDelegate( Open_LevelUpPanel );

        m_Weapon_Button[0].GetComponent<UIEventListener>().onClick = new UIEventListener.VoidDelegate( Press_Weapon_Button );
        m_Weapon_Button[1].GetComponent<UIEventListener>().onClick = new UIEventListener.VoidDelegate( Press_Weapon_Button );
        m_Weapon_Button[2].GetComponent<UIEventListener>().onClick = new UIEventListener.VoidDelegate( Press_Weapon_Button );

        m_Ability_Button[0].GetComponent<UIEventListener>().onClick = new UIEventListener.VoidDelegate(Press_Ability_Button);
        m_Ability_Button[1].GetComponent<UIEventListener>().onClick = new UIEventListener.VoidDelegate(Press_Ability_Button);
        m_Ability_Button[2].GetComponent<UIEventListener>().onClick = new UIEventListener.VoidDelegate(Press_Ability_Button);

        m_Copy_Button.GetComponent<UIEventListener>().onClick = new UIEventListener.VoidDelegate( Open_BuyPanel );

        m_LU_Panel_Trans = DalnetraTool.GetChildTransform( gameObject, "LevelUP_Panel" );
        m_CurrentTitle = DalnetraTool.GetChildComponent<UILabel>( gameObject, "CurrentTitle" );
        m_CurrentIcon = DalnetraTool.GetChildComponent<UISprite>( gameObject, "CurrentIcon" );
        m_CurrentDesc = DalnetraTool.GetChildComponent<UILabel>( gameObject, "CurrentDesc" );
        m_Next = DalnetraTool.GetChildTransform( gameObject, "next").gameObject;
        m_NextTitle = DalnetraTool.GetChildComponent<UILabel>( gameObject, "NextTitle" );
        m_NextIcon = DalnetraTool.GetChildComponent<UISprite>( gameObject, "NextIcon" );
        m_NextDesc = DalnetraTool.GetChildComponent<UILabel>( gameObject, "NextDesc" );
        m_Cost = DalnetraTool.GetChildComponent<UILabel>( gameObject, "cost" );
        m_Upgrade = DalnetraTool.GetChildComponent<UIButton>( gameObject, "upgrade" );
        m_Upgrade.GetComponent<UIEventListener>().onClick = new UIEventListener.VoidDelegate( Upgrade );
        m_Ugreade_Text = DalnetraTool.GetChildComponent<UILabel>( gameObject, "upgrade_text" );

        m_All_Button = this.GetComponentsInChildren<cHangerLockButton>();

        m_Buy_Panel_Trans = DalnetraTool.GetChildTransform( gameObject, "Buy_Panel" );
        m_Buy_Button = DalnetraTool.GetChildComponent<UIButton>( gameObject, "buy_button" );
        m_Buy_Button.GetComponent<UIEventListener>().onClick = Go_To_Buy;
        m_Consume_Button = DalnetraTool.GetChildComponent<UIButton>( gameObject, "Consume_Button" );
        Destroy( m_Consume_Button.gameObject );
    }

    /// <summary>
    /// On first activation OnEnable runs after Awake, so the widgets that Hangar_Init uses are
    /// already found. It runs again each time the hangar is shown.
    /// </summary>
    private void OnEnable()
    {
        Hangar_Init();
    }

    /// <summary>
    /// Refreshes the ore count and highlights the saved weapon and ability. A saved item whose
    /// button is not Unlock is replaced by index 0, and index 0 is saved back into PlayerData.
    /// </summary>
    public void Hangar_Init()
    {
        if( m_Ore_Num != null )
        {
            m_Ore_Num.text = cWB_GM.WB_GM_Instance.PlayerData.Ore.ToString();
        }

        int temp = cWB_GM.WB_GM_Instance.PlayerData.WeaponIndex;
        // WeaponIndex is used directly as an array position here, so it must be 0 to 2.
        if (m_Weapon_Button[temp].GetComponent<cHangerLockButton>().Unlock == false)
        {
            temp = 0;
            cWB_GM.WB_GM_Instance.PlayerData.WeaponIndex = 0;
        }
        Hightlight(m_Weapon_Button, temp);

        temp = cWB_GM.WB_GM_Instance.PlayerData.AbilityIndex;
        // A negative AbilityIndex skips the lock check and reaches Hightlight unchanged. No button
        // matches it, so -1 leaves all three ability buttons unlit.
        if (temp >= 0 && m_Ability_Button[temp].GetComponent<cHangerLockButton>().Unlock == false)
        {
            temp = 0;
            cWB_GM.WB_GM_Instance.PlayerData.AbilityIndex = 0;
        }
        Hightlight(m_Ability_Button, temp);
    }

    /// <summary>
    /// A locked item (level -1) only opens the level-up panel, where it can be unlocked. Pressing
    /// the already selected item opens the panel. Pressing another unlocked item selects it and
    /// plays the install sound instead.
    /// </summary>
    private void Press_Weapon_Button( GameObject go )
    {
        cHangerLockButton button = go.GetComponent<cHangerLockButton>();

        int level = cWB_GM.WB_GM_Instance.PlayerData.ItemLevel[button.Buton_Index];
        if( level == -1 )
        {
            Open_LevelUpPanel( go );
            return;
        }

        if (cWB_GM.WB_GM_Instance.PlayerData.WeaponIndex == button.Function_Index)
        {
            Open_LevelUpPanel(go);
        }
        else
        {
            audio.volume = cWB_GM.WB_GM_Instance.SoundVolume;
            audio.clip = Install_Sound;
            audio.Play();
        }
        
        cWB_GM.WB_GM_Instance.PlayerData.WeaponIndex = button.Function_Index;
        Hightlight( m_Weapon_Button, button.Function_Index );
    }

    private void Press_Ability_Button(GameObject go)
    {
        cHangerLockButton button = go.GetComponent<cHangerLockButton>();

        int level = cWB_GM.WB_GM_Instance.PlayerData.ItemLevel[ button.Buton_Index ];
        if( level == -1 )
        {
            Open_LevelUpPanel(go);
            return;
        }

        if( cWB_GM.WB_GM_Instance.PlayerData.AbilityIndex == button.Function_Index )
        {
            Open_LevelUpPanel(go);
        }
        else
        {
            audio.volume = cWB_GM.WB_GM_Instance.SoundVolume;
            audio.clip = Install_Sound;
            audio.Play();
        }
        
        cWB_GM.WB_GM_Instance.PlayerData.AbilityIndex = button.Function_Index;
        Hightlight( m_Ability_Button, button.Function_Index );
    }

    /// <summary>
    /// Turns on the highlight of the button at index and turns off every other one. An index
    /// outside the array, such as -1, clears them all.
    /// </summary>
    private void Hightlight( cHangerLockButton[] buttons, int index )
    {
        for( int i= 0; i < buttons.Length; i++ )
        {
            if( i == index )
            {
                buttons[i].Highlight( true );
            }
            else
            {
                buttons[i].Highlight( false );
            }
        }
    }

    /// <summary>
    /// Plays the panel's "level_out" clip forward, enabling the panel first and leaving it enabled
    /// afterwards, then fills the panel for the clicked item.
    /// </summary>
    private void Open_LevelUpPanel( GameObject go )
    {
        m_Current_Click_Button = go;
        ActiveAnimation.Play( m_LU_Panel_Trans.animation, "level_out",
            AnimationOrTween.Direction.Forward,
            AnimationOrTween.EnableCondition.EnableThenPlay,
            AnimationOrTween.DisableCondition.DoNotDisable );
        Update_LevelUpPanel( go );
    }

    private void Open_BuyPanel(GameObject go)
    {
        ActiveAnimation.Play( m_Buy_Panel_Trans.animation, "level_out",
            AnimationOrTween.Direction.Forward,
            AnimationOrTween.EnableCondition.EnableThenPlay,
            AnimationOrTween.DisableCondition.DoNotDisable );

        // Only the lowest bit of Cash_Unlock is tested; when it is set, the buy button is hidden.
        ulong Merchant = cWB_GM.WB_GM_Instance.Cash_Unlock & 1ul;
        if( Merchant == 1ul )
        {
            m_Buy_Button.gameObject.SetActive( false );
        }
    }

    private void Go_To_Buy( GameObject go )
    {
        cWB_GM.WB_GM_Instance.Buy_Copy_Machine();
    }

    private void Consume( GameObject go )
    {
        cWB_GM.WB_GM_Instance.Consume_Machine();
    }

    /// <summary>
    /// Hides the buy button and has the copy button recheck its state; Consume_Comlpleted does the
    /// reverse by showing the buy button again.
    /// </summary>
    public void Buy_Comlpleted()
    {
        m_Buy_Button.gameObject.SetActive( false );
        m_Copy_Button.StateCheck();
    }

    public void Consume_Comlpleted()
    {
        m_Buy_Button.gameObject.SetActive( true );
        m_Copy_Button.StateCheck();
    }

    /// <summary>
    /// The upgrade button, cost and next-level block start hidden. They are shown only when the
    /// item is below MaxLevel, so a maxed item shows just its current level.
    /// </summary>
    private void Update_LevelUpPanel( GameObject go )
    {
        m_Upgrade.gameObject.SetActive( false );
        m_Cost.gameObject.SetActive( false );
        m_Next.SetActive( false );
        
        cHangerLockButton button = go.GetComponent<cHangerLockButton>();
        int level = cWB_GM.WB_GM_Instance.PlayerData.ItemLevel[button.Buton_Index];

        // Localization keys are built by appending the level number. For example, Title "Gun_" at
        // level 2 gives "Gun_2", and at level -1 gives "Gun_-1".
        string title = button.Title + level;
        string desc = button.Desc + level;
        string icon_name = string.Empty;

        // A locked item (level -1) gets no icon. Levels 0 and up index Icon_Name, and the
        // next-level preview reads up to MaxLevel, so Icon_Name needs MaxLevel+1 entries.
        if( level >= 0 )
            icon_name = button.Icon_Name[level];

        // The shown level is one-based: level -1 passes 0, meaning locked, and level 0 passes 1.
        SetCurrentLevel( level+1, title, desc, icon_name );

        if( level < button.MaxLevel )
        {
            m_Upgrade.gameObject.SetActive( true );
            m_Cost.gameObject.SetActive( true );
            m_Next.SetActive( true );

            // LevelCost is read at level+1, so entry 0 of a row is the unlock price. For example,
            // an item at level 1 costs LevelCost[Buton_Index][2].
            int cost = cWB_GM.WB_GM_Instance.PlaySetting.LevelCost[button.Buton_Index][level+1];
            m_Cost.text = cost.ToString();

            // Upgrade charges without checking ore, so this enabled state is the only ore check on
            // the upgrade path.
            if( cost <= cWB_GM.WB_GM_Instance.PlayerData.Ore )
            {
                m_Upgrade.isEnabled = true;
            }
            else
            {
                m_Upgrade.isEnabled = false;
            }

            if (level >= 0)
            {
                m_Ugreade_Text.text = "UPGRADE";
            }
            else
            {
                m_Ugreade_Text.text = "UNLOCK";
            }

            

            title = button.Title + (level+1);
            desc = button.Desc + (level+1);
            icon_name = string.Empty;
            icon_name = button.Icon_Name[level+1];

            // The preview uses the same one-based count. An item at level 0 (shown as 1) previews
            // key Title+"1", shown as level 2.
            SetNextLevel( level+2, title, desc, icon_name );
        }
    }

    /// <summary>
    /// Level 0 means locked: the description becomes the "Locked" entry and the icon is hidden. Any
    /// higher level shows the localized desc and the given sprite.
    /// </summary>
    private void SetCurrentLevel( int level, string title, string desc, string iconName )
    {
        m_CurrentTitle.text = Localization.Get( title );

        if( level == 0 )
        {
            m_CurrentDesc.text = Localization.Get("Locked");
        }
        else
        {
            m_CurrentDesc.text = Localization.Get( desc );
        }

        if( level == 0 )
        {
            m_CurrentIcon.enabled = false;
        }
        else
        {
            m_CurrentIcon.enabled = true;
            m_CurrentIcon.spriteName = iconName;
        }
    }

    private void SetNextLevel( int level, string title, string desc, string iconName )
    {
        m_NextTitle.text = Localization.Get( title );
        m_NextDesc.text = Localization.Get( desc );
        m_NextIcon.spriteName = iconName;
    }

    /// <summary>
    /// Uses the item saved by Open_LevelUpPanel. It subtracts the next level's cost from ore,
    /// raises the item's level by one, and saves before redrawing the panel from the new level. For
    /// example, level -1 with cost 100 and 250 ore leaves 150 ore and level 0, so the panel button
    /// now reads UPGRADE instead of UNLOCK.
    /// </summary>
    private void Upgrade( GameObject go )
    {
        cHangerLockButton button = m_Current_Click_Button.GetComponent<cHangerLockButton>();
        int level = cWB_GM.WB_GM_Instance.PlayerData.ItemLevel[button.Buton_Index];

        int cost = cWB_GM.WB_GM_Instance.PlaySetting.LevelCost[button.Buton_Index][level+1];
        cWB_GM.WB_GM_Instance.PlayerData.Ore -= cost;

        m_Ore_Num.text = cWB_GM.WB_GM_Instance.PlayerData.Ore.ToString();

        cWB_GM.WB_GM_Instance.PlayerData.ItemLevel[button.Buton_Index]++;
        cWB_GM.WB_GM_Instance.SavePlayerData();

        Update_LevelUpPanel( m_Current_Click_Button );

        // Unlocking or upgrading an item also equips it, using the same Function_Index rule as the
        // press handlers.
        if( button.Type == cHangerLockButton.Button_Type.weapon )
        {
            cWB_GM.WB_GM_Instance.PlayerData.WeaponIndex = button.Function_Index;
            Hightlight( m_Weapon_Button, button.Function_Index );
        }
        else if( button.Type == cHangerLockButton.Button_Type.ability )
        {
            cWB_GM.WB_GM_Instance.PlayerData.AbilityIndex = button.Function_Index;
            Hightlight( m_Ability_Button, button.Function_Index );
        }

        audio.volume = cWB_GM.WB_GM_Instance.SoundVolume;
        audio.clip = Upgrade_Sound;
        audio.Play();

        // Every lock button is refreshed because the ore just spent can change which items still
        // show the finger hint, and the upgraded item may have just become unlocked.
        for( int i = 0; i < m_All_Button.Length; i++ )
        {
            m_All_Button[i].StateCheck();
        }
    }
}
