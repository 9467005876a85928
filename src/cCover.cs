/*
 * Controls the scene-transition cover. Awake sets the static Instance. Start plays the opening
 * clip unless the manager's IsCoverOpen flag says the cover is already open. Buttons load the menu
 * or play scene. Retry and StartButton may first show an interstitial ad, then wait five seconds
 * in Update before Continue_Load_Play loads the play scene. Loading clears IsCoverOpen, so the
 * next scene's cover plays its opening again.
 */
using UnityEngine;

public class cCover : MonoBehaviour {
	
	private static cCover m_Instance;
	private float m_fIn_AD_Timer;
			
	public static cCover Instance {
		get{ return m_Instance; }
	}
	
	void Awake() {
		// The most recently awoken cover becomes Instance.
		m_Instance = this;
	}
	
	// Use this for initialization
	void Start () {
		if(cWB_GM.WB_GM_Instance != null) {
			if(cWB_GM.WB_GM_Instance.IsCoverOpen) {
				gameObject.SetActive(false);
			} else {
				ActiveAnimation.Play(
				                    animation, 
				                    "cover_open", 
				                    AnimationOrTween.Direction.Forward, 
				                    AnimationOrTween.EnableCondition.EnableThenPlay, 
				                    AnimationOrTween.DisableCondition.DisableAfterForward
				                    );
				// If time was stopped (timeScale 0) on entry, the game is unpaused through the
				// manager as the cover opens.
				if(Time.timeScale == 0) {
					cWB_GM.WB_GM_Instance.Pause(false);
				}
				
				cWB_GM.WB_GM_Instance.IsCoverOpen = true;
				cWB_GM.WB_GM_Instance.Play_Door_Open();
			}
		}
	}
	
	void Update() {
		// A positive timer means an ad wait is running. Once it reaches zero or below, the play
		// scene loads; for example, 5 s at 60 fps is about 300 frames.
		if(m_fIn_AD_Timer > 0) {
			m_fIn_AD_Timer -= Time.deltaTime;
			if(m_fIn_AD_Timer <= 0) {
				Continue_Load_Play();
			}
		}
	}
	
	public void LoadMenu() {
		
		if(cWB_GM.WB_GM_Instance == null) {
			return;
		}
		cWB_GM.WB_GM_Instance.CleanWhenLoad();
		Application.LoadLevelAsync("menu");
		cWB_GM.WB_GM_Instance.IsCoverOpen = false;
		cWB_GM.WB_GM_Instance.SavePlayerData();	
	}
	
	public void Retry() {
		
		if(cWB_GM.WB_GM_Instance == null) {
			return;
		}
		
		cWB_GM.WB_GM_Instance.CleanWhenLoad();
		
		// An ad is shown only when the ad timer has reached its maximum, an ad is ready and ads
		// are not turned off. The ad timer then restarts, and loading waits five seconds.
		if(cWB_GM.WB_GM_Instance.AD_Timer >= cWB_GM.WB_GM_Instance.AD_Time_Max && cWB_GM.WB_GM_Instance.IsInterstisialsAdReady && !cWB_GM.WB_GM_Instance.Turn_AD_Off) {
			cWB_GM.WB_GM_Instance.ShowInterstitialAd();
			cWB_GM.WB_GM_Instance.AD_Timer = 0;
			m_fIn_AD_Timer = 5;
		} else {
			Continue_Load_Play();	
		}
	}
	
	public void StartButton() {
		if(cWB_GM.WB_GM_Instance == null) {
			return;
		}
		
		cWB_GM.WB_GM_Instance.CleanWhenLoad();
		
		// Same ad gate and five-second wait as Retry.
		if(cWB_GM.WB_GM_Instance.AD_Timer >= cWB_GM.WB_GM_Instance.AD_Time_Max && cWB_GM.WB_GM_Instance.IsInterstisialsAdReady && !cWB_GM.WB_GM_Instance.Turn_AD_Off) {
			cWB_GM.WB_GM_Instance.ShowInterstitialAd();
			cWB_GM.WB_GM_Instance.AD_Timer = 0;
			m_fIn_AD_Timer = 5;
		} else {
			Continue_Load_Play();	
		}
	}
	
	public void Continue_Load_Play() {
		// The timer is cleared first, so Update cannot trigger a second load after a direct call
		// during an ad wait.
		m_fIn_AD_Timer = 0;
		
		Application.LoadLevelAsync("play");
		cWB_GM.WB_GM_Instance.IsCoverOpen = false;
		// A new interstitial is requested only when none is ready, so a ready ad is not reloaded.
		if(!cWB_GM.WB_GM_Instance.IsInterstisialsAdReady) {
			cWB_GM.WB_GM_Instance.LoadInterstitialAd();
		}
	} 
	
	public void Play_Close_Door_Sound() {
		cWB_GM.WB_GM_Instance.Hide_Banner();
		// The banner control may be absent in a scene, so it is checked before its scene is
		// cleared.
		if(cBanner_Control.Instance != null) {
			cBanner_Control.Instance.Which_Scene = cBanner_Control.Show_Scene.none;
		}
		cWB_GM.WB_GM_Instance.Play_Door_Close();
	}
}
