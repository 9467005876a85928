/*
 * Tests for the menu screens, the banner, the cover's scene loads and the hangar, driven through
 * the same component calls and click listeners the game uses. The static builders assemble
 * inactive object trees with the exact child names each component looks up, add the component,
 * then activate it so its Awake and OnEnable see a complete tree. Tests then step the engine host,
 * click listeners and dispatch plugin events, asserting on labels, sprites, player data, played
 * animation clips and recorded shares. The constructor resets the shared static records so
 * assertions such as Single() see only the current test's calls.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using MG;
using MG.Events;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	public MenuTests()
	{
		// The game makes its banner control once per run; each test's world makes its own.
		typeof(cBanner_Control).GetField("instanceCreated", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		// The share and native-dialog records are static, so they are emptied before each test.
		AndroidSocialGate.Shared.Clear();
		AndroidNative.Shown.Clear();
	}

	/// <summary>
	/// Reads the text the game stored under a named string, which tests use to check status
	/// messages.
	/// </summary>
	static string Line(string name) { return EasyString.GetStringByName(name).ShowString; }
	/// <summary>
	/// Calls the listener's OnClick directly, which is what a tap on the control triggers.
	/// </summary>
	static void Click(Component c) { c.GetComponent<UIEventListener>().OnClick(); }
	/// <summary>
	/// Finds the component of a descendant by its object name, searching below the given root.
	/// </summary>
	static T Part<T>(Component root, string name) where T : Component { return DalnetraTool.GetChildComponent<T>(root.gameObject, name); }
	static GameObject Node(GameObject parent, string name)
	{
		var go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}
	/// <summary>
	/// The clip is registered under its own name, so the Played list records that name when the
	/// component plays it.
	/// </summary>
	static Animation Anim(GameObject go, string clip)
	{
		var anim = go.AddComponent<Animation>();
		anim.AddClip(new AnimationClip(clip), clip);
		return anim;
	}

	/// <summary>
	/// Built inactive so RefreshTime is already 1 when Unity runs Awake on activation; the short
	/// refresh lets the banner test see a second request within its stepped frames.
	/// </summary>
	static cBanner_Control Banner()
	{
		var go = Inactive("Banner_Control");
		var banner = go.AddComponent<cBanner_Control>();
		banner.RefreshTime = 1f;
		go.SetActive(true);
		return banner;
	}

	/// <summary>
	/// The cover needs an Animation holding "cover_open" before it wakes, because the cover test
	/// expects that clip to be played.
	/// </summary>
	static cCover Cover()
	{
		var go = Inactive("Cover");
		Anim(go, "cover_open");
		var cover = go.AddComponent<cCover>();
		go.SetActive(true);
		return cover;
	}

	/// <summary>
	/// Child names, including the "Silder" spelling, are the ones the options menu looks up; the AD
	/// button gets a listener and a label because the ad test clicks it and reads its text.
	/// </summary>
	static cMenu_Options Options()
	{
		var go = Inactive("Options");
		var options = go.AddComponent<cMenu_Options>();
		foreach (var name in new[] { "Sound_Silder", "BGM_Silder", "Touch_Silder", "time_Silder" }) Child<UISlider>(go, name);
		Child<UILabel>(go, "time_text");
		var ad = Child<UIButton>(go, "AD Button");
		ad.gameObject.AddComponent<UIEventListener>();
		Child<UILabel>(ad.gameObject, "label");
		Node(go, "8_Dir_Checkmark");
		go.SetActive(true);
		return options;
	}

	// The hangar as the menu holds it: weapons MG, SG, Lazer on ItemLevel 0..2, abilities on 4..6, the copy machine on 8.
	// cHangar.OnEnable highlights its lock buttons, so they must wake first: the parts are built awake, cHangar added last.
	static cHangar Hangar()
	{
		var go = new GameObject("Hangar");
		go.AddComponent<AudioSource>();
		Child<UILabel>(go, "Ore_num");
		foreach (var name in new[] { "HP_Button", "TB_Button", "Rear_Button" }) Child<UIEventListener>(go, name);
		string[] slots = { "MG_Button", "SG_Button", "Lazer_Button", "Freeze_Button", "Nuke_Button", "Shift_Button" };
		// Traced: i 0..2 are weapons on item 0,1,2; i 3..5 are abilities on item 4,5,6 (i + 1);
		// the slot is i % 3, so each group uses slots 0, 1 and 2.
		for (int i = 0; i < slots.Length; i++)
			LockButton<cHangerLockButton>(go, slots[i], i < 3 ? cHangerLockButton.Button_Type.weapon : cHangerLockButton.Button_Type.ability, i < 3 ? i : i + 1, i % 3);
		// The copy machine is a dollar-priced button with no weapon or ability type, on item 8.
		LockButton<cDollarLockButton>(go, "Copy_Button", cHangerLockButton.Button_Type.none, 8, 0);
		Anim(Node(go, "LevelUP_Panel"), "level_out");
		Anim(Node(go, "Buy_Panel"), "level_out");
		Node(go, "next");
		foreach (var name in new[] { "CurrentTitle", "CurrentDesc", "NextTitle", "NextDesc", "cost", "upgrade_text" }) Child<UILabel>(go, name);
		foreach (var name in new[] { "CurrentIcon", "NextIcon" }) Child<UISprite>(go, name);
		// Both buttons need listeners because the upgrade and buy tests click them.
		foreach (var name in new[] { "upgrade", "buy_button" }) Child<UIButton>(go, name).gameObject.AddComponent<UIEventListener>();
		Child<UIButton>(go, "Consume_Button");
		var hangar = go.AddComponent<cHangar>();
		// The upgrade test compares the hangar's audio clip with these instances to tell an
		// install from an upgrade.
		hangar.Install_Sound = new AudioClip("install", 1f);
		hangar.Upgrade_Sound = new AudioClip("upgrade", 1f);
		return hangar;
	}

	/// <summary>
	/// The button is configured while inactive so its type, item index, slot and max level are set
	/// before Unity wakes it; three icon names cover levels 0 to 2.
	/// </summary>
	static void LockButton<T>(GameObject hangar, string name, cHangerLockButton.Button_Type type, int item, int slot) where T : cHangerLockButton
	{
		var go = Inactive(name, hangar.transform);
		var button = go.AddComponent<T>();
		button.Type = type; button.Buton_Index = item; button.Function_Index = slot; button.MaxLevel = 2;
		button.Title = name + "_title_"; button.Desc = name + "_desc_"; button.Icon_Name = new[] { "icon0", "icon1", "icon2" };
		go.AddComponent<UIEventListener>();
		if (name != "Shift_Button") Child<UISprite>(go, "hightlight");	// a button may have no highlight
		Child<UISprite>(go, "lock");
		// The finger hint is expected to be hidden on every button after the first upgrade.
		Node(go, "finger_click").AddComponent<Animation>();
		go.SetActive(true);
	}

	// The play UI with the parts its Awake and Update read, and the death panel's share buttons.
	static cPlayUI PlayUI(cWB_GM gm)
	{
		// Player data is set before activation, so the UI's start-up reads these values instead of
		// the defaults.
		gm.PlayerData.AbilityIndex = -1;
		gm.PlayerData.FirstTimePlay = false;
		var go = Inactive("PlayUI");
		var ui = go.AddComponent<cPlayUI>();
		// An empty array gives the UI no transforms to adjust.
		ui.Adjust_UI = new Transform[0];
		Child<Camera>(go, "Camera");
		foreach (var name in new[] { "Move_Button", "Right_Button" }) Child<UIEventListener>(go, name);
		foreach (var name in new[] { "Panel_Pause", "right_finger", "move_finger", "ab_finger", "crosshair" }) Node(go, name);
		foreach (var name in new[] { "Score", "ore_num", "Time", "Amp", "Tutorial_Text" }) Child<UILabel>(go, name);
		Child<UISlider>(go, "Boss_Health");
		// The label under the death-panel post button is where the screenshot test reads the wait
		// and done messages.
		Child<UILabel>(Child<UIButton>(go, "FB_Button_Death").gameObject, "label");
		Child<UIButton>(go, "TT_Button_Death");
		go.SetActive(true);
		return ui;
	}

	[Fact]
	public void MainMenuOpensTheBannerPostsSharesAndQuitDestroysTheBanner()
	{
		// The manager is created before the banner control and the menu, so they find it when they
		// wake.
		GameManager();
		Banner();
		var go = Inactive("Menu");
		var menu = go.AddComponent<cMenu_Main>();
		go.SetActive(true);
		EngineHost.Step();
		var banner = AndroidAdMobController.instance.GetBanner(1);
		Assert.True(banner.IsOnScreen);
		Assert.Equal(cBanner_Control.Show_Scene.Menu_Scene, cBanner_Control.Instance.Which_Scene);

		// With no login in the host, the post ends in the failure message, while the other button
		// records exactly one share.
		menu.Click_FB_Button();
		Assert.Equal("Opps, post failed, something was wrong", Line("OnPost"));
		menu.Click_TT_Button();
		Assert.Equal("twi", AndroidSocialGate.Shared.Single().packageNamePattern);

		// Quitting removes banner 1 at once; the application only ends on the following step.
		EngineHost.Send(go, "Click_Quit_Button", go);
		Assert.Null(AndroidAdMobController.instance.GetBanner(1));
		Assert.False(banner.IsOnScreen);
		EngineHost.Step();
		Assert.True(EngineHost.Ended);
	}

	[Fact]
	public void BannerShowsOnTheMenuUnlessTheHangarIsOpenOrAdsAreOffAndRefreshesKeepingTheLastOne()
	{
		int requests = 0;
		// The handler is hooked to a static event, and each raise is counted as one banner
		// request; it is unhooked in finally so later tests are not counted.
		EventHandler count = (s, e) => requests++;
		MoreGamers.OnBannerFailedToLoad += count;
		try
		{
			var gm = GameManager();
			var control = Banner();
			gm.Open_Banner();
			control.Which_Scene = cBanner_Control.Show_Scene.Menu_Scene;
			EngineHost.Step();
			var banner = AndroidAdMobController.instance.GetBanner(1);
			Assert.True(banner.IsOnScreen);
			Assert.Equal(1, requests);

			// Over 60 steps the one-second refresh asks again and the handed-in texture is drawn
			// through GUI.
			MoreGamers.HandInBanner(new EventBannerArgs("https://ad", new Texture2D(1, 1) { name = "ad" }));
			EngineHost.Step(60);
			Assert.Equal(2, requests);
			Assert.Contains("texture ad", GUI.Drawn);

			// An active hangar hides the banner, and deactivating it brings the banner back.
			var hangar = Hangar();
			EngineHost.Step();
			Assert.False(banner.IsOnScreen);
			hangar.gameObject.SetActive(false);
			EngineHost.Step();
			Assert.True(banner.IsOnScreen);

			// With ads off the banner hides, no further request is made and nothing is drawn.
			gm.Turn_AD_Off = true;
			EngineHost.Step(60);
			Assert.False(banner.IsOnScreen);
			Assert.Equal(2, requests);
			Assert.Empty(GUI.Drawn);

			gm.Turn_AD_Off = false;
			// Even with ads on, a scene of none keeps the banner hidden.
			control.Which_Scene = cBanner_Control.Show_Scene.none;
			EngineHost.Step();
			Assert.False(banner.IsOnScreen);
		}
		finally { MoreGamers.OnBannerFailedToLoad -= count; }
	}

	[Fact]
	public void CoverOpensOncePerLoadAndLoadMenuSavesAndLoadsTheMenu()
	{
		var gm = GameManager(ore: 77);
		var covers = new cCover[2];
		EngineHost.RegisterScene("menu", () => { covers[0] = Cover(); covers[1] = Cover(); });
		var first = Cover();
		EngineHost.Step();
		// Before any scene load the cover plays nothing and deactivates itself.
		Assert.Empty(first.animation.Played);
		Assert.False(first.gameObject.activeSelf);

		first.LoadMenu();
		// LoadMenu clears the cover flag and saves at once, so reloading after setting ore to 1
		// brings back 77; the menu level is only loaded on the next step.
		Assert.False(gm.IsCoverOpen);
		gm.PlayerData.Ore = 1;
		Assert.True(gm.LoadPlayerData());
		Assert.Equal(77, gm.PlayerData.Ore);
		EngineHost.Step();
		Assert.Equal("menu", EngineHost.LoadedLevel);

		// A zero time scale here shows that opening the cover restores it to 1.
		Time.timeScale = 0f;
		EngineHost.Step();
		Assert.Equal(new[] { "cover_open" }, covers[0].animation.Played);
		// Of two covers in the loaded scene only the first opens; the second deactivates, and the
		// door sound plays once.
		Assert.Empty(covers[1].animation.Played);
		Assert.False(covers[1].gameObject.activeSelf);
		Assert.True(gm.IsCoverOpen);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(1, Part<AudioSource>(gm, "Door_Open_Sound").PlayCount);
	}

	// The game manager and the cover one frame in, "play" registered and the ad timer at its maximum.
	static cCover CoverAtAdTime(out cWB_GM gm)
	{
		gm = GameManager();
		EngineHost.RegisterScene("play", () => { });
		gm.AD_Time_Max = 30f;
		var cover = Cover();
		EngineHost.Step();
		// The timer is set after the first step, so the helper hands over a timer equal to its
		// maximum.
		gm.AD_Timer = 30f;
		return cover;
	}

	[Fact]
	public void StartButtonWithAdsOffCleansTheRoundAndLoadsPlay()
	{
		var cover = CoverAtAdTime(out var gm);
		gm.Turn_AD_Off = true;
		// Freeze is set first so the assertion proves the button clears it.
		cWB_GM.Freeze = true;
		cover.StartButton();
		Assert.False(cWB_GM.Freeze);
		// With ads off no ad is shown, so the timer keeps its 30.
		Assert.Equal(30f, gm.AD_Timer);
		EngineHost.Step();
		Assert.Equal("play", EngineHost.LoadedLevel);
		Assert.False(gm.IsCoverOpen);
	}

	[Fact]
	public void RetryShowsTheReadyInterstitialAndLoadsPlayWhenItCloses()
	{
		var cover = CoverAtAdTime(out var gm);
		// The host reports an interstitial ready from start-up, so Retry takes the ad path.
		Assert.True(gm.IsInterstisialsAdReady);
		cWB_GM.Freeze = true;
		cover.Retry();
		Assert.False(cWB_GM.Freeze);
		// Showing the ad resets the timer to zero; the asserts expect play loaded and a new ad
		// ready after the next step.
		Assert.Equal(0f, gm.AD_Timer);
		EngineHost.Step();
		Assert.Equal("play", EngineHost.LoadedLevel);
		Assert.True(gm.IsInterstisialsAdReady);
	}

	[Fact]
	public void StartButtonLoadsPlayAfterFiveSecondsWhenTheAdNeverCloses()
	{
		var cover = CoverAtAdTime(out var gm);
		cover.gameObject.SetActive(true);	// the closing cover
		// An ad whose close never comes back.
		AndroidAdMobController.instance.removeEventListener("on_interstitial_ad_closed",
			(EventHandlerFunction)Delegate.CreateDelegate(typeof(EventHandlerFunction), gm, "After_AD"));
		cover.StartButton();
		Assert.Equal(0f, gm.AD_Timer);
		// The fallback must not load play in the first 240 steps and must load it within 20 more.
		EngineHost.Step(240);
		Assert.Null(EngineHost.LoadedLevel);
		EngineHost.Step(20);
		Assert.Equal("play", EngineHost.LoadedLevel);
	}

	[Fact]
	public void DeathPanelScreenshotsPostThroughTheFrameEnd()
	{
		var gm = GameManager();
		var ui = PlayUI(gm);
		EngineHost.Step();
		ui.TT_Screen_Shot();
		// The button is disabled at once, but the capture waits for the frame end, so nothing is
		// shared until the next step.
		Assert.False(Part<UIButton>(ui, "TT_Button_Death").isEnabled);
		Assert.Empty(AndroidSocialGate.Shared);
		EngineHost.Step();
		var share = AndroidSocialGate.Shared.Single();
		Assert.Equal("twi", share.packageNamePattern);
		// The shared texture must be read from the whole screen.
		Assert.Equal(new Rect(0, 0, Screen.width, Screen.height), share.texture.ReadFrom);

		ui.FB_Screen_Shot();
		var label = Part<UILabel>(ui, "label");
		Assert.False(Part<UIButton>(ui, "FB_Button_Death").isEnabled);
		// The label shows the wait text at once; the failure message appears after the step and
		// the success event changes the label to done.
		Assert.Equal("Please Wait...", label.text);
		EngineHost.Step();
		Assert.Equal("Opps, post failed, something was wrong", Line("OnPost"));
		SPFacebook.instance.dispatch("post_succeeded");
		Assert.Equal("Done!!", label.text);
	}

	[Fact]
	public void OptionsSlidersEightDirectionsClearRecordAndBack()
	{
		var gm = GameManager();
		var options = Options();
		EngineHost.Step();
		var sound = Part<UISlider>(options, "Sound_Silder");
		// Each change handler copies its slider value into the manager's matching setting.
		sound.value = 0.3f; options.Sound_Change();
		Part<UISlider>(options, "BGM_Silder").value = 0.4f; options.BGM_Change();
		Part<UISlider>(options, "Touch_Silder").value = 0.5f; options.Touch_Change();
		Assert.Equal(0.3f, gm.SoundVolume);
		Assert.Equal(0.4f, gm.MusicVolume);
		Assert.Equal(0.5f, gm.TouchSensitivity);

		var check = DalnetraTool.GetChildTransform(options.gameObject, "8_Dir_Checkmark").gameObject;
		// Each click flips the eight-direction flag and shows or hides the checkmark to match.
		options.Eight_Dir_Click();
		Assert.True(gm.Eight_Dir_Move);
		Assert.True(check.activeSelf);
		options.Eight_Dir_Click();
		Assert.False(gm.Eight_Dir_Move);
		Assert.False(check.activeSelf);

		// Back saves the settings, so resetting the volume to 1 and loading yields 0.3 again.
		options.Back();
		gm.SoundVolume = 1f;
		gm.LoadGameSettings();
		Assert.Equal(0.3f, gm.SoundVolume);

		gm.PlayerData.Ore = 5;
		// Clearing the record resets ore to 100 and moves the sound slider back to the initial
		// volume.
		options.ClearRecord();
		Assert.Equal(100, gm.PlayerData.Ore);
		Assert.Equal(gm.InitSoundVolume, sound.value);
	}

	[Fact]
	public void OptionsLanguageStepsAndStopsAtBothEnds()
	{
		var gm = GameManager();
		var options = Options();
		EngineHost.Step();
		// Three languages are loaded; the finally block restores the bundled table because
		// Localization is static.
		Localization.Load("KEY,English,French,German\nHello,Hello,Bonjour,Hallo");
		try
		{
			// Traced: Left at index 0 stays at 0, Right goes to 1 (French), then two more go to 2
			// and stay at 2.
			options.Language_Left();
			Assert.Equal(0, gm.LanguageIndex);
			Assert.Equal("English", Localization.language);
			options.Language_Right();
			Assert.Equal("Bonjour", Localization.Get("Hello"));
			options.Language_Right();
			options.Language_Right();
			Assert.Equal(2, gm.LanguageIndex);
			Assert.Equal("German", Localization.language);
		}
		finally { Localization.Load(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "Localization.txt"))); }
	}

	[Fact]
	public void OptionsAdButtonNeedsTheCopyMachineAndTogglesAds()
	{
		var gm = GameManager();
		var options = Options();
		EngineHost.Step();
		var button = Part<UIButton>(options, "AD Button");
		var label = Part<UILabel>(options, "label");
		// Without the copy machine the button is disabled and ads read as on.
		Assert.False(button.isEnabled);
		Assert.Equal("AD ON", label.text);

		AndroidInAppPurchaseManager.instance.inventory.MarkPurchased(cWB_GM.COPY_MACHINE);
		gm.Buy_Copy_Machine();
		// Toggling the object off and on reruns OnEnable, which is when the menu enables the
		// button again.
		options.gameObject.SetActive(false);
		options.gameObject.SetActive(true);
		Assert.True(button.isEnabled);
		Click(button);
		Assert.True(gm.Turn_AD_Off);
		Assert.Equal("AD OFF", label.text);
		Click(button);
		Assert.False(gm.Turn_AD_Off);
		Assert.Equal("AD ON", label.text);
	}

	[Fact]
	public void RecordsShowBestTotalsAndKillsWithNeverKilledIconsDimmed()
	{
		var gm = GameManager();
		var data = gm.PlayerData;
		// Only kill entry 3 is nonzero, so entry 0 is the never-killed case.
		data.HighScore = 1234; data.HighTime = 55.5; data.HighAmp = 2.5f; data.TotalOre = 99; data.Kill[3] = 7;
		var go = Inactive("Record");
		foreach (var name in new[] { "high_score", "best_flight", "best_combo", "best_ore", "best_kill", "total_score", "total_flight", "total_ore", "total_crash", "total_kill" })
			Child<UILabel>(go, name);
		// One node per Kill entry, each with the icon and count the record screen fills.
		for (int i = 0; i < data.Kill.Length; i++)
		{
			var kill = Node(go, "kill_" + i);
			Child<UISprite>(kill, "icon");
			Child<UILabel>(kill, "num");
		}
		var record = go.AddComponent<cMenu_Record>();
		go.SetActive(true);
		Assert.Equal("1234", Part<UILabel>(record, "high_score").text);
		// Flight time is shown with two decimals (55.5 as "55.50"), the combo as given (2.5 as
		// "2.5").
		Assert.Equal("55.50", Part<UILabel>(record, "best_flight").text);
		Assert.Equal("2.5", Part<UILabel>(record, "best_combo").text);
		Assert.Equal("99", Part<UILabel>(record, "total_ore").text);
		var kill3 = DalnetraTool.GetChildTransform(go, "kill_3");
		Assert.Equal("7", kill3.GetComponentInChildren<UILabel>().text);
		Assert.Equal(Color.white, kill3.GetComponentInChildren<UISprite>().color);
		// An entry with zero kills gets a half-transparent black icon; entry 3 with 7 kills stays
		// white.
		Assert.Equal(new Color(0f, 0f, 0f, 0.5f), DalnetraTool.GetChildTransform(go, "kill_0").GetComponentInChildren<UISprite>().color);
	}

	[Fact]
	public void AchievementsShowIconTimeAndNewOrTheLockAndBackClearsNew()
	{
		var gm = GameManager();
		var data = gm.PlayerData.Achievements;
		// Entry 0 is unlocked and new, entry 1 unlocked only, entry 2 locked.
		data[0].Unlocked = true; data[0].New = true; data[0].Time = new DateTime(2020, 1, 2, 3, 4, 5);
		data[1].Unlocked = true;
		var go = Inactive("Achievement");
		var menu = go.AddComponent<cMenu_Achievement>();
		var items = new cAchievement[3];
		for (int i = 0; i < 3; i++)
		{
			var item = Node(go, "ach_" + i);
			items[i] = item.AddComponent<cAchievement>();
			// DataIndex is set while the tree is inactive, so each item has it before it wakes.
			items[i].DataIndex = i;
			Child<UISprite>(item, "icon");
			Child<UILabel>(item, "new");
			Child<UILabel>(item, "time");
		}
		go.SetActive(true);
		Assert.Equal("First Blood", Part<UISprite>(items[0], "icon").spriteName);
		Assert.True(Part<UILabel>(items[0], "new").enabled);
		Assert.Equal(data[0].Time.ToString(), Part<UILabel>(items[0], "time").text);
		Assert.False(Part<UILabel>(items[1], "new").enabled);
		Assert.True(Part<UILabel>(items[1], "time").enabled);
		// A locked entry shows the lock sprite and hides its time.
		Assert.Equal("lock", Part<UISprite>(items[2], "icon").spriteName);
		Assert.False(Part<UILabel>(items[2], "time").enabled);

		// Back clears the New flags and saves, which the reload confirms.
		menu.Achievement_Back();
		Assert.True(gm.LoadPlayerData());
		Assert.True(gm.PlayerData.Achievements[0].Unlocked);
		Assert.False(gm.PlayerData.Achievements[0].New);
	}

	[Fact]
	public void HangarTapsOpenTheLevelPanelOrEquipAndALockedIndexFallsBack()
	{
		var gm = GameManager(ore: 100);
		// Level -1 marks the Lazer item as locked.
		gm.PlayerData.ItemLevel[2] = -1;
		var hangar = Hangar();
		EngineHost.Step();
		Assert.Equal("100", Part<UILabel>(hangar, "Ore_num").text);
		var upgrade = Part<UIButton>(hangar, "upgrade");
		var lazer = Part<cHangerLockButton>(hangar, "Lazer_Button");

		// With 100 ore the 1000 unlock cost is out of reach, so the upgrade button stays disabled
		// and the weapon is not equipped.
		Click(lazer);
		Assert.Equal(new[] { "level_out" }, Part<Animation>(hangar, "LevelUP_Panel").Played);
		Assert.Equal("1000", Part<UILabel>(hangar, "cost").text);
		Assert.Equal("UNLOCK", Part<UILabel>(hangar, "upgrade_text").text);
		Assert.False(upgrade.isEnabled);
		Assert.Equal(0, gm.PlayerData.WeaponIndex);

		var mg = Part<cHangerLockButton>(hangar, "MG_Button");
		Click(mg);
		Assert.Equal("250", Part<UILabel>(hangar, "cost").text);
		Assert.Equal("UPGRADE", Part<UILabel>(hangar, "upgrade_text").text);
		// MG is already equipped, so tapping it only opens the panel and plays no sound.
		Assert.Equal(0, hangar.audio.PlayCount);

		Click(Part<cHangerLockButton>(hangar, "SG_Button"));
		// Tapping an unlocked weapon equips it, plays the install sound and moves the highlight.
		Assert.Equal(1, gm.PlayerData.WeaponIndex);
		Assert.Same(hangar.Install_Sound, hangar.audio.clip);
		Assert.Equal(1, hangar.audio.PlayCount);
		Assert.True(Part<UISprite>(Part<cHangerLockButton>(hangar, "SG_Button"), "hightlight").enabled);
		Assert.False(Part<UISprite>(mg, "hightlight").enabled);

		hangar.gameObject.SetActive(false);
		// Re-enabling with a locked weapon index makes the hangar fall back to index 0.
		gm.PlayerData.WeaponIndex = 2;
		hangar.gameObject.SetActive(true);
		Assert.Equal(0, gm.PlayerData.WeaponIndex);
		Assert.True(Part<UISprite>(mg, "hightlight").enabled);
	}

	[Fact]
	public void HangarUpgradeSpendsOreLevelsUpSavesEquipsAndRefreshesEveryButton()
	{
		var gm = GameManager(ore: 1000);
		gm.PlayerData.ItemLevel[2] = -1;
		var hangar = Hangar();
		EngineHost.Step();
		var lazer = Part<cHangerLockButton>(hangar, "Lazer_Button");
		var mg = Part<cHangerLockButton>(hangar, "MG_Button");
		var lazerFinger = DalnetraTool.GetChildTransform(lazer.gameObject, "finger_click").gameObject;
		var mgFinger = DalnetraTool.GetChildTransform(mg.gameObject, "finger_click").gameObject;
		Assert.True(lazerFinger.activeSelf);
		Assert.True(mgFinger.activeSelf);

		Click(lazer);
		Click(Part<UIButton>(hangar, "upgrade"));
		// Traced: 1000 ore minus the 1000 unlock cost leaves 0; level goes from -1 to 0 and the
		// Lazer is equipped.
		Assert.Equal(0, gm.PlayerData.Ore);
		Assert.Equal("0", Part<UILabel>(hangar, "Ore_num").text);
		Assert.Equal(0, gm.PlayerData.ItemLevel[2]);
		Assert.Equal(2, gm.PlayerData.WeaponIndex);
		Assert.True(Part<UISprite>(lazer, "hightlight").enabled);
		Assert.False(Part<UISprite>(lazer, "lock").enabled);
		Assert.Same(hangar.Upgrade_Sound, hangar.audio.clip);
		Assert.Equal("UPGRADE", Part<UILabel>(hangar, "upgrade_text").text);
		// The next level's cost of 12500 exceeds the 0 ore left, so upgrading is disabled.
		Assert.Equal("12500", Part<UILabel>(hangar, "cost").text);
		Assert.False(Part<UIButton>(hangar, "upgrade").isEnabled);
		Assert.False(lazerFinger.activeSelf);
		Assert.False(mgFinger.activeSelf);

		gm.PlayerData.Ore = 5;
		// The upgrade was saved, so reloading over ore 5 restores level 0 and ore 0.
		Assert.True(gm.LoadPlayerData());
		Assert.Equal(0, gm.PlayerData.ItemLevel[2]);
		Assert.Equal(0, gm.PlayerData.Ore);
	}

	[Fact]
	public void BuyingTheCopyMachineFailsUnpaidAndUnlocksOnceBought()
	{
		var gm = GameManager();
		var hangar = Hangar();
		EngineHost.Step();
		var copy = Part<cDollarLockButton>(hangar, "Copy_Button");
		var buy = Part<UIButton>(hangar, "buy_button");
		Click(copy);
		Assert.Equal(new[] { "level_out" }, Part<Animation>(hangar, "Buy_Panel").Played);

		// Without a purchase in the inventory the buy leaves everything locked and the button
		// shown.
		Click(buy);
		Assert.Equal(0ul, gm.Cash_Unlock);
		Assert.True(buy.gameObject.activeSelf);
		Assert.False(copy.Unlock);
		Assert.True(Part<UISprite>(copy, "lock").enabled);

		AndroidInAppPurchaseManager.instance.inventory.MarkPurchased(cWB_GM.COPY_MACHINE);
		// Once purchased, the buy sets Cash_Unlock to 1, hides the button and unlocks the copy
		// machine.
		Click(buy);
		Assert.Equal(1ul, gm.Cash_Unlock);
		Assert.False(buy.gameObject.activeSelf);
		Assert.True(copy.Unlock);
		Assert.False(Part<UISprite>(copy, "lock").enabled);
	}

	[Fact]
	public void StartUpSetsUpBillingAdsFacebookAndTwitterAndTheirEventsReachTheHandlers()
	{
		// The purchase is recorded before start-up, so billing set-up alone must unlock the copy
		// machine.
		AndroidInAppPurchaseManager.instance.inventory.MarkPurchased(cWB_GM.COPY_MACHINE);
		var gm = GameManager();
		EngineHost.Step();
		Assert.Equal(1ul, gm.Cash_Unlock);
		Assert.Equal("Init Bill : True", Line("init bill"));

		var ads = AndroidAdMobController.instance;
		Assert.Equal("YOUR_BANNER_AD_UNIT_ID", ads.BannersUnitID);
		Assert.True(gm.IsInterstisialsAdReady);
		// An opened interstitial is no longer ready.
		ads.dispatch("on_interstitial_ad_opened");
		Assert.False(gm.IsInterstisialsAdReady);
		// A purchase request from an ad is resolved as a success and reported in a native dialog
		// naming the item.
		ads.dispatch("on_ad_purchase_request", "coins");
		Assert.Equal(GADInAppResolution.RESOLUTION_SUCCESS, ads.InAppResolution);
		Assert.Contains("coins", AndroidNative.Shown.Single().message);

		Assert.Equal("user Login -> fale", Line("OnInit"));
		Assert.Equal("TT user Login -> fale", Line("OnInit_TT"));
		SPFacebook.instance.dispatch("post_succeeded");
		Assert.Equal("Posting complete", Line("OnPost"));
		SPFacebook.instance.dispatch("post_failed");
		Assert.Equal("Opps, post failed, something was wrong", Line("OnPost"));
		AndroidTwitterManager.instance.dispatch("post_failed");
		Assert.Equal("Opps, post failed, something was wrong", Line("OnPost_TT"));
		// Losing focus stops the game's time scale and regaining it restores 1.
		SPFacebook.instance.dispatch("game_focus_changed", false);
		Assert.Equal(0f, Time.timeScale);
		SPFacebook.instance.dispatch("game_focus_changed", true);
		Assert.Equal(1f, Time.timeScale);
	}
}
