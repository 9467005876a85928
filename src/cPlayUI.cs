/*
 * Runs the in-play HUD: Awake finds child widgets by name, hooks the move stick and right button
 * to both the game manager and local handlers, picks the ability button prefab and fits the listed
 * widgets to the screen aspect. Update handles Escape for pause, counts down Dead_Wait_Time once
 * the player object is gone, and then fills the death panel from the round record; the win panel
 * reuses that panel. On first play a tutorial state machine of nested phases steps through move,
 * fire, ability and ready, reading stick position and right-button state from this class, and
 * finishes by clearing FirstTimePlay.
 */
using UnityEngine;
using System.Collections.Generic;

public class cPlayUI : MonoBehaviour {
    
	public float Dead_Wait_Time;
	public GameObject[ ] Ability_Button;
	public GameObject OK_Buton;
	public Transform[] Adjust_UI;

	private Camera m_UICamera;
	private Transform m_Pause_Trans;
	private GameObject m_Move_Button;
	private Transform m_Move_Stick_Trans;

	/// <summary>
	/// Non-null while a popup panel is shown; Pause_or_Resume uses it to decide between pausing and
	/// resuming.
	/// </summary>
	private Transform m_Pop_UI_Trans;

	private Transform m_Ability_Button_Pos;
	private UIButton m_Ability_Button;
	private Transform m_PC_Ability_Pos;
	private Transform m_Control_Trans;

	// deathscene
	private UILabel m_Score_Label;
	private UILabel m_Ore_Label;
	private UILabel m_Time_Label;
	private UILabel m_Amp_Label;
	private Vector3 m_Ore_Pos;

	private Transform m_Death_Trans;
	private UILabel m_DeathScore_Label;
	private UILabel m_DeathScore_NR;
	private UILabel m_DeathOreLabel;
	private UILabel m_DeathOre_NR;
	private UILabel m_DeathTime_Label;
	private UILabel m_DeathTime_NR;
	private UILabel m_DeathAmp_Label;
	private UILabel m_DeathAmp_NR;
	private UILabel m_DeathKill_Label;
	private UILabel m_DeathKill_NR;
	private UILabel m_Spend;

	private UISlider m_Boss_Health;
	private UILabel m_Boss_Name;

	// ending
	private UILabel m_Ending_Text;
	// tutorial
	private UILabel m_Tutorial_Text;
	private Transform m_Move_Finger;
	private Transform m_Right_Finger;
	private Transform m_AB_Finger;

	// PC
	private Transform m_Crosshair_Trans;

	// Playing
	private Transform m_Right_Button_Trans;
	/// <summary>
	/// Set by Press_Right_Button and read by the fire tutorial phase to count how long the button
	/// is held.
	/// </summary>
	private bool m_bRight_Press;

	// FB Button
	private UIButton m_FB_Button_Death;

	// TT Button
	private UIButton m_TT_Button_Death;

	// main phase
	cPlayUI_Main				m_Main_Phase;

	public UILabel Score_Label{

		get{ return m_Score_Label; }
	}

	public UILabel Ore_Label{

		get{ return m_Ore_Label; }
	}

	public UILabel Time_Label{

		get{ return m_Time_Label; }
	}

	/// <summary>
	/// The ore label's position in main-camera world space, recomputed on every Update.
	/// </summary>
	public Vector3 Ore_Pos{
		
		get{ return m_Ore_Pos; }
	}

	public UILabel Amp_Label{

		get{return m_Amp_Label; }
	}

	public Transform Crosshair_Trans{

		get{ return m_Crosshair_Trans; }
	}

	public UISlider Boss_Health{

		get{ return m_Boss_Health; }
	}

	public UILabel Boss_Name{

		get{ return m_Boss_Name; }
	}

	public UILabel Ending_Text{

		get{ return m_Ending_Text; }
	}

    // Use this for initialization
	void Awake () {

		m_UICamera = GetComponentInChildren< Camera >();
		m_Move_Button = DalnetraTool.GetChildTransform( gameObject, "Move_Button" ).gameObject;
		m_Move_Stick_Trans = DalnetraTool.GetChildTransform( m_Move_Button, "stick" );
		m_Pause_Trans = DalnetraTool.GetChildTransform( gameObject, "Panel_Pause" );
		m_Ability_Button_Pos = DalnetraTool.GetChildTransform( gameObject, "Ability_Button_Pos" );
		m_PC_Ability_Pos = DalnetraTool.GetChildTransform( gameObject, "PC_Ability_Pos" );

		// DeathScene
		m_Score_Label = DalnetraTool.GetChildComponent< UILabel >( gameObject, "Score" );
		m_Ore_Label = DalnetraTool.GetChildComponent< UILabel >( gameObject, "ore_num" );
		m_Time_Label = DalnetraTool.GetChildComponent< UILabel >( gameObject, "Time" );
		m_Amp_Label = DalnetraTool.GetChildComponent< UILabel >( gameObject, "Amp" );
		m_Control_Trans = DalnetraTool.GetChildTransform( gameObject, "control" );

		// The game manager and this class both get press events. For drags, the manager's handler
		// is assigned rather than added, which replaces any drag handler already on the listener,
		// and then this class's handler is appended.
		m_Move_Button.GetComponent< UIEventListener >().onPress += cWB_GM.WB_GM_Instance.Press_Move_Button;
		m_Move_Button.GetComponent< UIEventListener >().onPress += Press_Move_Button;
		m_Move_Button.GetComponent< UIEventListener >().onDrag = cWB_GM.WB_GM_Instance.Drag_Move_Button;
		m_Move_Button.GetComponent< UIEventListener >().onDrag += Drag_Move_Button;

		//Tutorial attribute
		m_Right_Finger = DalnetraTool.GetChildTransform( gameObject, "right_finger" );
		m_Right_Finger.gameObject.SetActive( false );
		m_Move_Finger = DalnetraTool.GetChildTransform( gameObject, "move_finger" );
		m_Move_Finger.gameObject.SetActive( false );
		m_AB_Finger = DalnetraTool.GetChildTransform( gameObject, "ab_finger" );
		m_AB_Finger.gameObject.SetActive( false );

		m_Crosshair_Trans = DalnetraTool.GetChildTransform( gameObject, "crosshair" );

		m_Right_Button_Trans = DalnetraTool.GetChildTransform( gameObject, "Right_Button" );
		m_Right_Button_Trans.GetComponent< UIEventListener >().onPress += cWB_GM.WB_GM_Instance.Press_Right_Button;
		m_Right_Button_Trans.GetComponent< UIEventListener >().onPress += Press_Right_Button;
		// Only Drag_Right_Button handles drags on the right button, because the assignment
		// replaces any earlier drag handler.
		m_Right_Button_Trans.GetComponent< UIEventListener >().onDrag = Drag_Right_Button;

		// The pause panel is hidden by moving it to y = 5000; Pause_or_Resume moves it back to the
		// origin to show it.
		m_Pause_Trans.localPosition = new Vector3( 0, 5000, 0 );

		m_Death_Trans = DalnetraTool.GetChildTransform( gameObject, "Panel_Death" );
		m_DeathScore_Label = DalnetraTool.GetChildComponent< UILabel >( gameObject, "DeathScore_Num" );
		m_DeathScore_NR = DalnetraTool.GetChildComponent< UILabel >( gameObject, "DeathScore_NR" );
		m_DeathOreLabel = DalnetraTool.GetChildComponent< UILabel >( gameObject, "DeathOre_Num" );
		m_DeathOre_NR = DalnetraTool.GetChildComponent< UILabel >( gameObject, "DeathOre_NR" );
		m_DeathTime_Label = DalnetraTool.GetChildComponent< UILabel >( gameObject, "DeathTime_Num" );
		m_DeathTime_NR = DalnetraTool.GetChildComponent< UILabel >( gameObject, "DeathTime_NR" );
		m_DeathAmp_Label = DalnetraTool.GetChildComponent< UILabel >( gameObject, "DeathAmp_Num" );
		m_DeathAmp_NR = DalnetraTool.GetChildComponent< UILabel >( gameObject, "DeathAmp_NR" );
		m_DeathKill_Label = DalnetraTool.GetChildComponent< UILabel >( gameObject, "DeathKill_Num" );
		m_DeathKill_NR = DalnetraTool.GetChildComponent< UILabel >( gameObject, "DeathKill_NR" );

		m_Spend = DalnetraTool.GetChildComponent< UILabel >( gameObject, "spend" );

		m_Boss_Health = DalnetraTool.GetChildComponent< UISlider >( gameObject, "Boss_Health" );
		m_Boss_Name = DalnetraTool.GetChildComponent< UILabel >( gameObject, "boss_name" );
		m_Boss_Health.gameObject.SetActive( false );

		m_Ending_Text = DalnetraTool.GetChildComponent< UILabel >( gameObject, "Ending_Text" );
		m_Tutorial_Text = DalnetraTool.GetChildComponent< UILabel >( gameObject, "Tutorial_Text" );

		m_Tutorial_Text.enabled = false;

		m_FB_Button_Death = DalnetraTool.GetChildComponent< UIButton >( gameObject, "FB_Button_Death" );
		m_TT_Button_Death = DalnetraTool.GetChildComponent< UIButton >( gameObject, "TT_Button_Death" );

		m_Score_Label.text = "0";
		m_Ore_Label.text = "0";
		m_Time_Label.text = "999";
		m_Amp_Label.text = "X1";


		// An AbilityIndex of -1 or lower means no ability button is created.
		if( cWB_GM.WB_GM_Instance.PlayerData.AbilityIndex > -1 ){

			int index = cWB_GM.WB_GM_Instance.PlayerData.AbilityIndex;
			int level = cWB_GM.WB_GM_Instance.PlayerData.ItemLevel[ index + 4 ];
			// The prefab index is index * 3 + level, with the level read from ItemLevel at index +
			// 4; e.g. AbilityIndex 1 at level 2 uses prefab 5.
			m_Ability_Button = NGUITools.AddChild( m_Ability_Button_Pos.gameObject, Ability_Button[ index * 3 + level ] ).GetComponent< UIButton >();
			m_Ability_Button.transform.localScale = new Vector3( 1.5f, 1.5f, 1.5f );

			// On first play the button starts disabled; the ability tutorial phase enables it.
			if( cWB_GM.WB_GM_Instance.PlayerData.FirstTimePlay ){

				m_Ability_Button.isEnabled = false;
			}
		}

		// Registers with the game manager before the tutorial phases are built.
		cWB_GM.WB_GM_Instance.SetPlayerUI( this );
		if( cWB_GM.WB_GM_Instance.PlayerData.FirstTimePlay ){

			m_Main_Phase = new cPlayUI_Main( this );
		}

		// Scales each Adjust_UI entry vertically by the original aspect ratio divided by the
		// current one. For example, an original size of 1280x720 (1.78) on a 1024x768 screen
		// (1.33) gives a y scale of about 1.33. The float casts keep the resolution ratio from
		// being integer division.
		for( int i = 0; i < Adjust_UI.Length; ++i ){

			Vector3 temp = Adjust_UI[ i ].localScale;
			temp.y = cBasicGameSetting.Instance.Origional_Screen_Size.x / cBasicGameSetting.Instance.Origional_Screen_Size.y /
				( (float)cBasicGameSetting.Instance.ResolutionWidth / (float)cBasicGameSetting.Instance.ResolutionHeight );
			Adjust_UI[ i ].localScale = temp;
		}

	}

	// Update is called once per frame
	void Update () {

		if( UnityEngine.Input.GetKeyDown( KeyCode.Escape ) ){
			
			Pause_or_Resume();
		}

		// The countdown runs only while the player object is gone and stops once it reaches zero,
		// so the death panel pops once.
		if( cWB_GM.WB_GM_Instance.Player == null && Dead_Wait_Time > 0 ){

			Dead_Wait_Time -= Time.deltaTime;
			if( Dead_Wait_Time <= 0 ){

				Pop_Panel_Death();
			}
		}

		// Maps the ore label from UI-camera space to screen space, then into main-camera world
		// space, and flattens z to 0.
		m_Ore_Pos =  m_UICamera.WorldToScreenPoint( m_Ore_Label.transform.position );
		m_Ore_Pos = Camera.main.ScreenToWorldPoint( m_Ore_Pos );
		m_Ore_Pos.z = 0;

		// m_Main_Phase is created only when FirstTimePlay was true in Awake, so both update loops
		// check it for null.
		if( m_Main_Phase != null ){

			m_Main_Phase.Update( Time.deltaTime );
		}
	}

	void FixedUpdate (){

		// Uses the same UI-to-world mapping as the ore label and publishes the crosshair's world
		// position to the game manager on every physics step.
		Vector3 pos_in_UICam = m_UICamera.WorldToScreenPoint( m_Crosshair_Trans.position );
		cWB_GM.WB_GM_Instance.Crosshair_Pos = Camera.main.ScreenToWorldPoint( pos_in_UICam );

		if( m_Main_Phase != null ){

			m_Main_Phase.FixUpdate( Time.fixedDeltaTime );
		}
	}

	public void Press_Right_Button( GameObject go, bool state ){

		m_bRight_Press = state;
	}

	/// <summary>
	/// The drag delta is scaled by 1 + 5 * TouchSensitivity; e.g. a sensitivity of 0.4 turns a (2,
	/// 1) drag into (6, 3). The crosshair is then clamped to ±640 by ±360 local units.
	/// </summary>
	public void Drag_Right_Button( GameObject go, Vector2 delta ){

		Vector3 crosshair_pos = m_Crosshair_Trans.localPosition;
		Vector3 drag_delta = delta * ( 1 + cWB_GM.WB_GM_Instance.TouchSensitivity * 5 );
		crosshair_pos += drag_delta;

		crosshair_pos.x = Mathf.Clamp( crosshair_pos.x, -640, 640 );
		crosshair_pos.y = Mathf.Clamp( crosshair_pos.y, -360, 360 );

		m_Crosshair_Trans.localPosition = crosshair_pos;

	}

	/// <summary>
	/// While pressed, the stick is offset by the touch position minus the button's screen position,
	/// capped at 60 units; e.g. a touch 100 px right of the button puts the stick at (60, 0).
	/// Releasing recenters it.
	/// </summary>
	private void Press_Move_Button( GameObject go, bool state ){
		
		if( state ){
			
			Vector3 pos = UICamera.currentCamera.WorldToScreenPoint( go.transform.position );
			Vector2 vec = UICamera.currentTouch.pos - ( Vector2 )pos;
			vec = Vector2.ClampMagnitude( vec, 60.0f );
			m_Move_Stick_Trans.localPosition = Vector2.zero + vec;
		} else {
			
			m_Move_Stick_Trans.localPosition = Vector2.zero;
		}
	}

	/// <summary>
	/// Repeats the press placement on every drag, so the stick follows the finger within the
	/// 60-unit radius.
	/// </summary>
	private void Drag_Move_Button( GameObject go, Vector2 delta ){

		Vector3 pos = UICamera.currentCamera.WorldToScreenPoint( go.transform.position );
		Vector2 vec = UICamera.currentTouch.pos - ( Vector2 )pos;
		
		vec = Vector2.ClampMagnitude( vec, 60.0f );
		m_Move_Stick_Trans.localPosition = Vector2.zero + vec;
	}

	/// <summary>
	/// The direction is capped at length 1, shown as a stick offset of up to 60 units, and
	/// forwarded to the game manager.
	/// </summary>
	private void Press_WSAD( Vector2 dir ){

		dir = Vector2.ClampMagnitude( dir, 1.0f );
		m_Move_Stick_Trans.localPosition = ( Vector2.zero + dir * 60);
		cWB_GM.WB_GM_Instance.Press_WSAD( dir );
	}

	/// <summary>
	/// Pausing happens only while a player exists; resuming hides whichever panel m_Pop_UI_Trans
	/// holds and unpauses the game.
	/// </summary>
	public void Pause_or_Resume(){

		if( m_Pop_UI_Trans == null ){

			// to pause
			if( cWB_GM.WB_GM_Instance.Player != null ){

				m_Pop_UI_Trans = m_Pause_Trans;
				m_Pop_UI_Trans.localPosition = Vector3.zero;
				cWB_GM.WB_GM_Instance.Pause( true ) ;
			}
		} else {

			// to resume
			m_Pop_UI_Trans.localPosition = new Vector3( 0, 5000, 0 );
			m_Pop_UI_Trans = null;
			cWB_GM.WB_GM_Instance.Pause( false ) ;
		}
	}

	/// <summary>
	/// Plays the panel's "death_in" animation and fills in each round statistic. Each record label
	/// is enabled only when the round set a new high. Player data is saved afterwards.
	/// </summary>
	private void Pop_Panel_Death(){

		ActiveAnimation.Play( m_Death_Trans.animation, "death_in", AnimationOrTween.Direction.Forward, AnimationOrTween.EnableCondition.EnableThenPlay, AnimationOrTween.DisableCondition.DoNotDisable );

		// Random.Range with ints excludes the upper bound, so titles come from the keys You_dead0
		// through You_dead7.
		int title_index = Random.Range( 0, 8 );
		DalnetraTool.GetChildComponent< UILabel >( m_Death_Trans.gameObject, "Title" ).text = Localization.Get( "You_dead" + title_index );

		m_DeathScore_Label.text = cWB_GM.WB_GM_Instance.RoundRecord.Score.ToString( );
		if( cWB_GM.WB_GM_Instance.RoundRecord.IsHighScore ){
			
			m_DeathScore_NR.enabled = true;
		} else {
			
			m_DeathScore_NR.enabled = false;
		}

		m_DeathTime_Label.text = cWB_GM.WB_GM_Instance.RoundRecord.Time.ToString( "0.00" );
		if( cWB_GM.WB_GM_Instance.RoundRecord.IsHighTime ){

			m_DeathTime_NR.enabled = true;
		} else {

			m_DeathTime_NR.enabled = false;
		}
		
		m_DeathAmp_Label.text = cWB_GM.WB_GM_Instance.RoundRecord.HighAmp.ToString( "0.0" );
		if( cWB_GM.WB_GM_Instance.RoundRecord.IsHighAmp ){
			
			m_DeathAmp_NR.enabled = true;
		} else {
			
			m_DeathAmp_NR.enabled = false;
		}
		
		m_DeathOreLabel.text = cWB_GM.WB_GM_Instance.RoundRecord.Ore.ToString( );
		if( cWB_GM.WB_GM_Instance.RoundRecord.IsHighOre ){
			
			m_DeathOre_NR.enabled = true;
		} else {
			
			m_DeathOre_NR.enabled = false;
		}
		
		m_DeathKill_Label.text = cWB_GM.WB_GM_Instance.RoundRecord.Kill.ToString();
		if( cWB_GM.WB_GM_Instance.RoundRecord.IsHighKill ){
			
			m_DeathKill_NR.enabled = true;
		} else {
			
			m_DeathKill_NR.enabled = false;
		}

		// The spend label shows if the ore can pay for the next level of any item. For item i the
		// next level is ItemLevel[i] + 1, and the item is skipped when that index is past the end
		// of LevelCost[i]. For example, level 1 with costs {0, 50, 120} checks 120, so 150 ore
		// shows the label. The loop stops at the first affordable item.
		bool spend_enough = false;
		for( int i = 0; i < cWB_GM.WB_GM_Instance.PlayerData.ItemLevel.Length; ++i ){

			int[ ] temp = cWB_GM.WB_GM_Instance.PlaySetting.LevelCost[ i ];
			int level = cWB_GM.WB_GM_Instance.PlayerData.ItemLevel[ i ] + 1;
			if( level < temp.Length ){

				if( cWB_GM.WB_GM_Instance.PlayerData.Ore >= temp[ level ] ){

					spend_enough = true;
					break;
				}
			}
		}
		m_Spend.enabled = spend_enough;

		cWB_GM.WB_GM_Instance.SavePlayerData();

		// The banner is shown only when the player object is gone, the banner control exists and
		// ads are not turned off; Which_Scene is set whenever the first two conditions hold.
		if( cWB_GM.WB_GM_Instance.Player == null && cBanner_Control.Instance != null ){
			if( !cWB_GM.WB_GM_Instance.Turn_AD_Off ){
				cWB_GM.WB_GM_Instance.Show_Banner( );
			}
			cBanner_Control.Instance.Which_Scene = cBanner_Control.Show_Scene.Play_Scene;

		}

		// Scaling the control root to zero hides the on-screen controls behind the panel.
		m_Control_Trans.localScale = Vector3.zero;
	}

	/// <summary>
	/// Reuses the death panel, so the title override must come after Pop_Panel_Death, which sets a
	/// random death title. Menu and retry are hidden in favour of OK_Buton.
	/// </summary>
	public void Pop_Panel_Win(){

		Pop_Panel_Death();
		DalnetraTool.GetChildTransform( m_Death_Trans.gameObject, "Button_Menu" ).gameObject.SetActive( false );
		DalnetraTool.GetChildTransform( m_Death_Trans.gameObject, "Button_Retry" ).gameObject.SetActive( false );
		OK_Buton.SetActive( true );
		DalnetraTool.GetChildComponent< UILabel >( m_Death_Trans.gameObject, "Title" ).text = Localization.Get( "You_Win" );
	}

	/// <summary>
	/// Hides the panel by scaling it to zero, then starts the ending sector's final sequence.
	/// </summary>
	public void Push_OK( ){

		m_Death_Trans.localScale = Vector3.zero;
		cWB_GM.WB_GM_Instance.Ending_Sector.Start_Final();
	}

	// tutorial
	public void Start_Tutorial( ){

		// m_Main_Phase exists only if FirstTimePlay was already true when Awake ran.
		if( cWB_GM.WB_GM_Instance.PlayerData.FirstTimePlay ){
		
			m_Main_Phase.Set_CurrentSubPhase( ( int )cPlayUI_AI.PhaseEnum.t_move );
		}
	}




	// Button
	public void FB_Message(){

		cWB_GM.WB_GM_Instance.PostWithAuthCheck();
	}

	/// <summary>
	/// Disables the button and shows a waiting label until FB_Screen_Shot_Done changes the text;
	/// nothing here re-enables the button.
	/// </summary>
	public void FB_Screen_Shot(){

		m_FB_Button_Death.isEnabled = false;
		m_FB_Button_Death.GetComponentInChildren< UILabel >( ).text = "Please Wait...";
		cWB_GM.WB_GM_Instance.PostScreehShot();
	}

	public void FB_Screen_Shot_Done(){

		m_FB_Button_Death.GetComponentInChildren< UILabel >( ).text = "Done!!";
	}

	public void TT_Message(){

		cWB_GM.WB_GM_Instance.PostImage_TT();
	}

	/// <summary>
	/// Disables the button before posting the native screenshot, so it cannot be pushed again from
	/// this code.
	/// </summary>
	public void TT_Screen_Shot(){

		m_TT_Button_Death.isEnabled = false;
		cWB_GM.WB_GM_Instance.PostNativeScreenshot_TT();
	}



	/// <summary>
	/// Base class for the tutorial phases. Because it is nested, the phases can read and write
	/// cPlayUI's private widgets and flags through m_PlayUI_Script.
	/// </summary>
	public class cPlayUI_AI : cBasePhase {

		public enum PhaseEnum{

			none,
			t_move,
			t_fire,
			t_AB,
			t_ready,
		}


		protected cPlayUI		m_PlayUI_Script;
		
		public cPlayUI_AI( cPlayUI p_Script ) {
			
			m_PlayUI_Script = p_Script;
		}
		
	}

	/// <summary>
	/// Chains the tutorial as move, fire, AB, then ready through Next_Phase_Key; the ready phase
	/// sets no next key.
	/// </summary>
	public class cPlayUI_Main : cPlayUI_AI {

		cPlayUI_T_Move			m_Move;
		cPlayUI_T_Fire			m_Fire;
		cPlayUI_T_AB			m_AB;
		cPlayUI_T_Ready			m_Ready;
		
		public cPlayUI_Main( cPlayUI p_Script ) : base ( p_Script ) {
			
			m_Move = new cPlayUI_T_Move( p_Script );
			m_Move.Next_Phase_Key	= ( int )PhaseEnum.t_fire;
			AddSubPhase( ( int )PhaseEnum.t_move, m_Move );
			
			m_Fire = new cPlayUI_T_Fire( p_Script );
			m_Fire.Next_Phase_Key	= ( int )PhaseEnum.t_AB;
			AddSubPhase( ( int )PhaseEnum.t_fire, m_Fire );

			m_AB = new cPlayUI_T_AB( p_Script );
			m_AB.Next_Phase_Key		= ( int )PhaseEnum.t_ready;
			AddSubPhase( ( int )PhaseEnum.t_AB, m_AB );

			m_Ready = new cPlayUI_T_Ready( p_Script );
			AddSubPhase( ( int )PhaseEnum.t_ready, m_Ready );
			
			// Init 一定要留
			Init();
		}
		
		/// <summary>
		/// Initializes every registered sub-phase before initializing the base phase itself.
		/// </summary>
		public override void Init () {
			
			foreach( KeyValuePair< int, cBasePhase > kvp in m_SubPhaseDic ){
				
				kvp.Value.Init();
			}
			
			base.Init ();
		}
	}

	/// <summary>
	/// Ability tutorial: on entry a random enemy spawns from the fly spawner. After 3 s the hint,
	/// the finger and the ability button appear. Once cWB_GM.Freeze turns true, a 3 s message runs
	/// before the phase advances.
	/// </summary>
	public class cPlayUI_T_AB : cPlayUI_AI {

		private		float			m_fInitTimer;
		private		float			m_fWaitTimer;

		private		bool			m_bFreeze;
		
		public cPlayUI_T_AB( cPlayUI p_Script ) : base ( p_Script ) {
			
		}
		
		protected override void UpdateHead (){
			
			// The m_bUpdateHeadDone guard stops this setup from running again while the flag is
			// set.
			if( m_bUpdateHeadDone ){
				
				return;
			}

			m_fInitTimer = 3;
			m_fWaitTimer = 0;

			cWB_GM.WB_GM_Instance.Spawner_Dic[ cSpawner.SpawnerEnum.fly ].SpawnEnemyRandom();
			
			base.UpdateHead();
		}
		
		public override bool Update( float deltaTime ){
			
			UpdateHead();
			
			if( m_fInitTimer > 0 ){

				m_fInitTimer -= deltaTime;
				if( m_fInitTimer <= 0 ){

					m_PlayUI_Script.m_Tutorial_Text.text = Localization.Get( "Tutorial_4" );
					m_PlayUI_Script.m_AB_Finger.gameObject.SetActive( true );
					m_PlayUI_Script.m_Ability_Button.isEnabled = true;
				}
			}

			// m_bFreeze latches the first frame on which Freeze is seen, so the wait timer is
			// started only once.
			if( !m_bFreeze && cWB_GM.Freeze ){

				m_bFreeze = true;
				m_fWaitTimer = 3;
				m_PlayUI_Script.m_Tutorial_Text.text = Localization.Get( "Tutorial_5" );
			}

			if( m_fWaitTimer > 0 ){
				
				m_fWaitTimer -= deltaTime;
				if( m_fWaitTimer <= 0 ){

					m_PlayUI_Script.m_AB_Finger.gameObject.SetActive( false );
					Init();
					m_bGoToNextPhase = true;
				}
			}
			
			return m_bGoToNextPhase;
		}
	}

	/// <summary>
	/// Fire tutorial: the 3 s fire timer drains only while the right button is held, then a further
	/// 3 s wait runs before advancing; e.g. holding the button for 1.5 s twice completes the first
	/// part.
	/// </summary>
	public class cPlayUI_T_Fire : cPlayUI_AI {
		
		private		float			m_fFireTimer;
		private		float			m_fWaitTimer;
		
		public cPlayUI_T_Fire( cPlayUI p_Script ) : base ( p_Script ) {
			
		}
		
		protected override void UpdateHead (){
			
			if( m_bUpdateHeadDone ){
				
				return;
			}
			
			m_fFireTimer = 3;
			m_fWaitTimer = 3;
			
			m_PlayUI_Script.m_Tutorial_Text.text = Localization.Get("Tutorial_2");
			m_PlayUI_Script.m_Right_Finger.gameObject.SetActive( true );
			
			base.UpdateHead();
		}
		
		public override bool Update( float deltaTime ){
			
			UpdateHead();
			
			if( m_fFireTimer > 0 ){
				
				if( m_PlayUI_Script.m_bRight_Press ){
					
					m_fFireTimer -= deltaTime;
					if( m_fFireTimer <= 0 ){
						
						m_PlayUI_Script.m_Tutorial_Text.text = Localization.Get( "Tutorial_3" );
						m_PlayUI_Script.m_Right_Finger.gameObject.SetActive( false );
					}
				}
			} else {
				
				// The wait timer starts counting only after the fire requirement is met.
				m_fWaitTimer -= deltaTime;
				
			}
			
			if( m_fWaitTimer <= 0 ){
				
				Init();
				m_bGoToNextPhase = true;
			}
			
			return m_bGoToNextPhase;
		}
	}

	/// <summary>
	/// Move tutorial: stops the border, shows the move hint, and requires the stick to be pushed at
	/// least 30 units (half the 60-unit cap) for 2 s in total, followed by a 3 s wait.
	/// </summary>
	public class cPlayUI_T_Move : cPlayUI_AI {

		private		float			m_fMoveTimer;
		private		float			m_fWaitTimer;

		public cPlayUI_T_Move( cPlayUI p_Script ) : base ( p_Script ) {
			
		}
		
		protected override void UpdateHead (){
			
			if( m_bUpdateHeadDone ){
				
				return;
			}

			m_PlayUI_Script.m_Tutorial_Text.enabled = true;
			cWB_GM.WB_GM_Instance.Border.Stop	= true;
			m_PlayUI_Script.m_Move_Finger.gameObject.SetActive( true );
			m_fMoveTimer = 2;
			m_fWaitTimer = 3;

			m_PlayUI_Script.m_Tutorial_Text.text = Localization.Get("Tutorial_0");
			
			base.UpdateHead();
		}
		
		public override bool Update( float deltaTime ){

			UpdateHead();

			if( m_fMoveTimer > 0 ){

				if( m_PlayUI_Script.m_Move_Stick_Trans.localPosition.magnitude >= 30 ){

					m_fMoveTimer -= deltaTime;
					if( m_fMoveTimer <= 0 ){
						
						m_PlayUI_Script.m_Tutorial_Text.text = Localization.Get( "Tutorial_1" );
						m_PlayUI_Script.m_Move_Finger.gameObject.SetActive( false );
					}
				}
			} else {

				m_fWaitTimer -= deltaTime;

			}

			if( m_fWaitTimer <= 0 ){

				Init();
				m_bGoToNextPhase = true;
			}
			
			return m_bGoToNextPhase;
		}
	}

	/// <summary>
	/// Final tutorial step: shows Tutorial_6 for 3 s, then Tutorial_7 while the border resumes and
	/// FirstTimePlay is cleared. After 3 more seconds it hides the tutorial text and reports done.
	/// </summary>
	public class cPlayUI_T_Ready : cPlayUI_AI {
		
		private		float			m_fWaitTimer0;
		private		float			m_fWaitTimer1;
		
		public cPlayUI_T_Ready( cPlayUI p_Script ) : base ( p_Script ) {
			
		}
		
		protected override void UpdateHead (){
			
			if( m_bUpdateHeadDone ){
				
				return;
			}

			m_PlayUI_Script.m_Tutorial_Text.text = Localization.Get( "Tutorial_6" );

			m_fWaitTimer0 = 3;
			m_fWaitTimer1 = 0;
			
			base.UpdateHead();
		}
		
		public override bool Update( float deltaTime ){
			
			UpdateHead();

			if( m_fWaitTimer0 > 0 ){

				m_fWaitTimer0 -= deltaTime;
				if( m_fWaitTimer0 <= 0 ){

					m_fWaitTimer1 = 3;
					m_PlayUI_Script.m_Tutorial_Text.text = Localization.Get( "Tutorial_7" );

					cWB_GM.WB_GM_Instance.Border.Stop	= false;

					// With FirstTimePlay cleared, a later Awake skips the tutorial and leaves the
					// ability button enabled.
					cWB_GM.WB_GM_Instance.PlayerData.FirstTimePlay = false;
				}
			}

			if( m_fWaitTimer1 > 0 ){
				
				m_fWaitTimer1 -= deltaTime;
				if( m_fWaitTimer1 <= 0 ){

					m_PlayUI_Script.m_Tutorial_Text.enabled = false;
					Init();
					m_bGoToNextPhase = true;
				}
			}
			
			return m_bGoToNextPhase;
		}
	}
}
