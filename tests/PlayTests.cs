/*
 * Exercises a round of play through cWB_GM and the scene pieces PlayScene builds: the scrolling
 * border and its rects, sector and spawn-trigger spawning, the player's entry, flight, damage,
 * regeneration and crash, touch controls and pause, the score and achievement HUD, the death and
 * win panels, camera shake and the first-play tutorial. Each test takes a fresh manager from
 * GameManager(), builds only the pieces it needs, then advances the engine with EngineHost.Step
 * and checks positions, labels and flags. Step counts are set against the game's timers, at 0.02 s
 * per step, so the border's 2 units per step is 100 units a second.
 */
using UnityEngine;
using Xunit;

public class PlayTests : GameTest
{
	[Fact]
	public void BorderScrollsRebuildsItsRectsAndTakesTheDifficultysSpeed()
	{
		var gm = GameManager();
		var border = PlayScene.Border();
		PlayScene.PlayUI();
		// The border registers itself with the manager when built, so later speed and rect calls
		// act on this same object.
		Assert.Same(border, gm.Border);
		// At difficulty 0 the border moves 2 units a step, so ten steps carry it to x 20, which is
		// 100 units a second.
		EngineHost.Step(10);
		Assert.Equal(20f, border.transform.position.x, 3);
		// Both rects are centred on x 18, the border's position one step earlier, so they trail it
		// by a step: 18 - 600 = -582 for the 1200 by 680 play rect and 18 - 800 = -782 for the
		// 1600 by 1000 trash rect.
		Assert.Equal(new Rect(-582f, -340f, 1200f, 680f), gm.GetBorderRect());
		Assert.Equal(new Rect(-782f, -500f, 1600f, 1000f), gm.GetTrashRect());

		// Forty-five seconds of round time lift the difficulty to 1, and the border then covers 21
		// units in ten steps, which is 105 units a second.
		gm.Add_Time(45d);
		Assert.Equal(1, gm.Difficulty);
		EngineHost.Step(10);
		Assert.Equal(41f, border.transform.position.x, 3);

		// While stopped the border does not move, and the speed read back afterwards is still 105
		// rather than the (1, 0) just set.
		border.Stop = true;
		gm.SetBorderSpeed(new Vector2(1f, 0f));
		EngineHost.Step(10);
		Assert.Equal(41f, border.transform.position.x, 3);
		border.Stop = false;
		Assert.Equal(new Vector2(105f, 0f), gm.GetBorderSpeed());
	}

	[Fact]
	public void SectorsWaitThenTheFirstAsksForTheNextAndStartsAndEndsItsProps()
	{
		var gm = GameManager();
		var border = PlayScene.Border();
		// Sectors start inactive and wait, and the boss and end sectors register themselves on the
		// manager by type.
		var a = PlayScene.Sector(cSector.Sector_Type.normal);
		var boss = PlayScene.Sector(cSector.Sector_Type.boss);
		var end = PlayScene.Sector(cSector.Sector_Type.end);
		Assert.False(a.gameObject.activeSelf || boss.gameObject.activeSelf || end.gameObject.activeSelf);
		Assert.Same(boss, gm.Boss_Sector);
		Assert.Same(end, gm.End_Sector);
		// The first sector is built last, at x 510 with seven cFixObj props, and it drives
		// everything that follows.
		var first = PlayScene.Sector(cSector.Sector_Type.first, props: 7, x: 510f);
		var props = first.GetComponentsInChildren<cFixObj>();

		// Props start over several steps rather than all at once: five after the first step, all
		// seven by the fourth.
		EngineHost.Step();
		Assert.Equal(5, System.Array.FindAll(props, p => p.Init_Ok).Length);
		EngineHost.Step(3);
		Assert.All(props, p => Assert.True(p.Init_Ok));
		Assert.False(a.gameObject.activeSelf);
		// On the fifth step the first sector asks for the next one, which is activated 200 units
		// past the spawn point.
		EngineHost.Step();
		Assert.True(a.gameObject.activeSelf);
		Assert.Equal(gm.GetSpawnPos().x + 200f, a.transform.position.x, 3);

		// Jumping the border to x 1600 leaves the first sector at 510 behind the trash rect's left
		// edge, so it ends its props and deactivates itself.
		border.transform.position = new Vector3(1600f, 0f, 0f);
		EngineHost.Step();
		Assert.All(props, p => Assert.False(p.Init_Ok));
		Assert.False(first.gameObject.activeSelf);
	}

	[Fact]
	public void SpawnSectorNeverRepeatsAndTakesTheBossSectorAtBossTime()
	{
		var gm = GameManager();
		PlayScene.Border(stopped: false);
		PlayScene.PlayUI();
		PlayScene.HUD();
		PlayScene.BGM();
		// The two normal sectors differ only in their six weights, and the checks below require
		// that no pick repeats the one before it.
		var a = PlayScene.Sector(cSector.Sector_Type.normal, new[] { 1, 1, 1, 1, 1, 1 });
		var b = PlayScene.Sector(cSector.Sector_Type.normal, new[] { 9, 9, 9, 9, 9, 9 });
		var boss = PlayScene.Sector(cSector.Sector_Type.boss);
		var picks = new System.Collections.Generic.List<cSector>();
		for (int i = 0; i < 6; i++)
		{
			gm.SpawnSector();
			picks.Add(a.gameObject.activeSelf ? a : b);
			// Each pick is deactivated again so the next SpawnSector call finds both sectors free.
			a.gameObject.SetActive(false); b.gameObject.SetActive(false);
		}
		for (int i = 1; i < picks.Count; i++) Assert.NotSame(picks[i - 1], picks[i]);

		// Two hundred fifty seconds of round time raise Boss_Flag, and after 5 more the recorded
		// round time reads 249, not 255.
		gm.Add_Time(250d);
		Assert.True(gm.Boss_Flag);
		gm.Add_Time(5d);
		Assert.Equal(249d, gm.RoundRecord.Time);
		// With the flag set, the next spawn skips the normal sectors and places the boss sector
		// 200 units past the spawn point.
		gm.SpawnSector();
		Assert.True(boss.gameObject.activeSelf);
		Assert.False(a.gameObject.activeSelf || b.gameObject.activeSelf);
		Assert.Equal(gm.GetSpawnPos().x + 200f, boss.transform.position.x, 3);
	}

	[Fact]
	public void RecycleDespawnsWhatLeavesTheTrashRectAndTriggersSpawnPastTheSpawnPoint()
	{
		var gm = GameManager();
		PlayScene.Pools();
		PlayScene.Border();
		var junk = EngineHost.CreatePrefab("junk");
		junk.AddComponent<cBasic>();
		junk.AddComponent<cRecycle>();
		// The trash rect trails the border by one step, so its left edge is at -800 + 2(n - 1)
		// after n steps. After six steps it is at -790 and the junk at -790 is still inside; after
		// seven it is at -788 and cRecycle despawns the junk.
		var item = gm.Mis_Pool.Spawn(junk.transform, new Vector3(-790f, 0f, 0f), Quaternion.identity);
		EngineHost.Step(6);
		Assert.True(item.gameObject.activeSelf);
		EngineHost.Step();
		Assert.False(item.gameObject.activeSelf);

		// A fly spawner is built so that the trigger's fly entry has a spawner to ask.
		PlayScene.FlySpawner();
		// The trigger is configured while inactive, with a T child, chance 1 at every difficulty
		// and a single fly entry, then activated and started with FixObjInit.
		var triggerGo = PlayScene.Inactive("trigger");
		triggerGo.transform.position = new Vector3(722f, 0f, 0f);
		PlayScene.Child<Transform>(triggerGo.transform, "T");
		var trigger = triggerGo.AddComponent<cSpawnTrigger>();
		trigger.Spawn_Chance = new[] { 1f, 1f, 1f, 1f, 1f, 1f };
		trigger.Data = new[] { new cSpawnTrigger.cSpawn_Data { Spawner = cSpawner.SpawnerEnum.fly, Para = new[] { 0 } } };
		trigger.Data[0].Weight = new[] { 1, 1, 1, 1, 1, 1 };
		triggerGo.SetActive(true);
		trigger.FixObjInit();
		// Nothing spawns for four steps. On the fifth, the advancing border has carried the spawn
		// point past x 722 and exactly one fly appears in Enemy_Pool.
		EngineHost.Step(4);
		Assert.Empty(gm.Enemy_Pool.GetComponentsInChildren<cFly>());
		EngineHost.Step();
		Assert.Single(gm.Enemy_Pool.GetComponentsInChildren<cFly>());
	}

	/// <summary>
	/// Builds a trigger collider on the enemy layer at the given position, which is enough for the
	/// player to register a hit on overlap.
	/// </summary>
	static GameObject Enemy(Vector3 pos)
	{
		var go = new GameObject("enemy") { layer = PlayScene.Enemy };
		go.transform.position = pos;
		go.AddComponent<CircleCollider2D>().isTrigger = true;
		return go;
	}

	[Fact]
	public void PlayerEntersThenFliesByTheStickInsideTheBorder()
	{
		var gm = GameManager();
		// The player appears at x -696 after the first step and glides in to x -300 by step 100.
		var player = PlayScene.Round(stopped: true);
		EngineHost.Step();
		Assert.Equal(new Vector3(-696f, 0f, 0f), player.transform.position);
		EngineHost.Step(99);
		Assert.Equal(-300f, player.transform.position.x, 3);

		// Holding up-right for 320 steps pushes the player into the corner, where it stops near
		// the border's half extents of 600 by 340 instead of flying on.
		gm.Press_WSAD(new Vector2(1f, 1f));
		EngineHost.Step(20);
		Assert.True(player.transform.position.x > -300f && player.transform.position.y > 0f);
		EngineHost.Step(300);
		Assert.InRange(player.transform.position.x, 600f, 620f);
		Assert.InRange(player.transform.position.y, 340f, 360f);
	}

	[Fact]
	public void HitsCostHpClearTheAmpShakeAndGiveUntouchTimeThenTheWreckFallsAndCrashes()
	{
		var gm = GameManager();
		var player = PlayScene.Round();
		EngineHost.Step(100);
		// Amp goes from X1.0 to X3.0 before an enemy is dropped onto the player, so the next step
		// registers one hit.
		gm.Add_Amp(2f);
		Enemy(player.transform.position);
		EngineHost.Step();
		// The hit takes one of three HP, resets amp to X1.0 and, one step later, moves the camera
		// off its rest position.
		Assert.Equal(2, player.HP);
		Assert.Equal("X1.0", gm.PlayerUI.Amp_Label.text);
		EngineHost.Step();
		Assert.NotEqual(new Vector3(0f, 0f, -1000f), Camera.main.transform.localPosition);
		// Reads the eight health pips, with "-" for a hidden one: two armor pips for the HP left,
		// a frame for the lost one, and the rest hidden.
		var pips = System.Array.ConvertAll(GameObject.Find("Health").GetComponentsInChildren<UISprite>(), p => p.enabled ? p.spriteName : "-");
		Assert.Equal(new[] { "armor", "armor", "armor_frame", "-", "-", "-", "-", "-" }, pips);

		// After a hit the player is untouchable, so a second enemy placed on it does no damage
		// through 98 more steps.
		Assert.True(player.Untouch);
		Enemy(player.transform.position);
		EngineHost.Step(98);
		Assert.Equal(2, player.HP);
		player.transform.position += new Vector3(200f, 0f, 0f);	// clear of both enemies before its collider comes back on
		EngineHost.Step(3);
		// Untouchability ends about two seconds, roughly 100 steps, after the hit.
		Assert.False(player.Untouch);
		var bullet = PlayScene.Inactive("bullet").AddComponent<cBullet>();
		bullet.Damage = 1;
		// BulletHit applies the bullet's damage directly, taking HP from 2 to 1.
		player.BulletHit(bullet, default(RaycastHit2D));
		Assert.Equal(1, player.HP);

		// Pressing C takes the last point. The wreck then falls for more than 70 steps, and the
		// border keeps moving until it crashes.
		EngineHost.PressKey(KeyCode.C);
		EngineHost.Step();
		Assert.Equal(0, player.HP);
		Assert.False(gm.Border.Stop);
		EngineHost.Step(70);
		Assert.True(player);
		EngineHost.Step(10);
		// Between 70 and 80 steps after death the wreck is destroyed, the border stops and the
		// crash count rises to 1.
		Assert.False(player);
		Assert.True(gm.Border.Stop);
		Assert.Equal(1u, gm.PlayerData.TotalCrash);
	}

	[Fact]
	public void OnlyHpLevelFiveRegainsOneHpEachRecoverTime()
	{
		var gm = GameManager();
		// Item 0 at level 5 raises HP to 8, so one hit leaves 7.
		gm.PlayerData.ItemLevel[0] = 5;
		var player = PlayScene.Round(stopped: true);
		EngineHost.Step(100);
		player.Get_Hit(1);
		Assert.Equal(7, player.HP);
		// Regeneration comes once per recover time: it has not happened after 345 steps (6.9 s)
		// and has by 355 (7.1 s).
		EngineHost.Step(345);
		Assert.Equal(7, player.HP);
		EngineHost.Step(10);
		Assert.Equal(8, player.HP);

		// At level 4 the same wait of 400 steps brings nothing back.
		gm.PlayerData.ItemLevel[0] = 4;
		player.Get_Hit(1);
		EngineHost.Step(400);
		Assert.Equal(7, player.HP);
	}

	/// <summary>
	/// Compares vectors within 0.01 so float math in the UI does not fail exact checks, and prints
	/// both values on failure.
	/// </summary>
	static void Near(Vector3 expected, Vector3 actual) { Assert.True((expected - actual).magnitude < 0.01f, expected + " != " + actual); }

	/// <summary>
	/// Simulates a touch on a button. It points UICamera at the play UI's camera and sets the touch
	/// position, then calls the button's press handler when press is given and otherwise its drag
	/// handler, with drag as the delta.
	/// </summary>
	static void Touch(GameObject button, Vector2 screenPos, bool? press = null, Vector2 drag = default(Vector2))
	{
		UICamera.currentCamera = cWB_GM.WB_GM_Instance.PlayerUI.GetComponentInChildren<Camera>();
		UICamera.currentTouch.pos = screenPos;
		var listener = button.GetComponent<UIEventListener>();
		if (press.HasValue) listener.OnPress(press.Value); else listener.OnDrag(drag);
	}

	[Fact]
	public void StickFireCrosshairAndPause()
	{
		var gm = GameManager();
		// Eight-direction movement snaps the stick direction to multiples of 45 degrees while
		// keeping its length.
		gm.Eight_Dir_Move = true;
		gm.TouchSensitivity = 0.2f;
		PlayScene.Round(stopped: true);
		EngineHost.Step();
		var move = GameObject.Find("Move_Button");
		var stick = move.transform.Find("stick");
		// The stick centre is at (140, 110). A press at (170, 150) is 50 away at about 53 degrees,
		// which snaps to 45 degrees as (35.36, 35.36), while the knob shows the raw offset (30,
		// 40).
		Touch(move, new Vector2(170f, 150f), true);
		Assert.Equal(35.36f, gm.Move_Dir.x, 1);
		Assert.Equal(35.36f, gm.Move_Dir.y, 1);
		Near(new Vector3(30f, 40f, 0f), stick.localPosition);
		// Going 300 units right gives a full-length direction of (300, 0), but the knob is clamped
		// to 60 from the centre.
		Touch(move, new Vector2(440f, 110f));
		Near(new Vector2(300f, 0f), gm.Move_Dir);
		Near(new Vector3(60f, 0f, 0f), stick.localPosition);
		// Releasing zeroes both the direction and the knob.
		Touch(move, new Vector2(140f, 70f));	// straight down stays down
		Near(new Vector2(0f, -40f), gm.Move_Dir);
		Touch(move, new Vector2(440f, 110f), false);
		Near(Vector2.zero, gm.Move_Dir);
		Near(Vector3.zero, stick.localPosition);

		var fire = GameObject.Find("Right_Button");
		Touch(fire, new Vector2(1140f, 110f), true);
		Assert.True(gm.Fire);
		var crosshair = gm.PlayerUI.Crosshair_Trans;
		// A drag of (100, 50) moves the crosshair to (200, 100), twice the drag, and a huge drag
		// is clamped at (640, 360).
		Touch(fire, default(Vector2), drag: new Vector2(100f, 50f));
		Near(new Vector3(200f, 100f, 0f), crosshair.localPosition);
		Touch(fire, default(Vector2), drag: new Vector2(1000f, 1000f));
		Near(new Vector3(640f, 360f, 0f), crosshair.localPosition);
		// The manager picks up the crosshair position on the next step.
		EngineHost.Step();
		Near(new Vector2(640f, 360f), (Vector2)gm.Crosshair_Pos);

		var pause = GameObject.Find("Panel_Pause").transform;
		// Escape toggles pause. The first press stops time and centres the pause panel; the second
		// restores scale 1 and parks the panel at y 5000.
		EngineHost.PressKey(KeyCode.Escape);
		EngineHost.Step();
		Assert.Equal(0f, Time.timeScale);
		Near(Vector3.zero, pause.localPosition);
		EngineHost.PressKey(KeyCode.Escape);
		EngineHost.Step();
		Assert.Equal(1f, Time.timeScale);
		Near(new Vector3(0f, 5000f, 0f), pause.localPosition);
	}

	/// <summary>
	/// Builds what the HUD tests need: pools (the drifting numbers land in Mis_Pool), the border,
	/// the achievement HUD, the play UI and a drifting-number prefab. It returns the HUD through
	/// the out parameter.
	/// </summary>
	static cWB_GM Hud(out cAchievement_HUD hud)
	{
		var gm = GameManager();
		PlayScene.Pools();
		PlayScene.Border();
		hud = PlayScene.HUD();
		PlayScene.PlayUI();
		gm.Drifting_Num_Prefab = PlayScene.DriftingNumber();
		return gm;
	}

	[Fact]
	public void ScoreAmpTimeOreKillsAndTheNewRecordNotice()
	{
		var gm = Hud(out var hud);
		var ui = gm.PlayerUI;
		var icon = hud.transform.Find("ach_icon").GetComponent<UISprite>();
		gm.Add_Score(50, Vector3.zero);
		Assert.Equal("50", ui.Score_Label.text);
		Assert.Null(icon.spriteName);
		gm.Add_Amp(1.5f);
		Assert.Equal("X2.5", ui.Amp_Label.text);
		// Scores are multiplied by amp: 100000 at X2.5 adds 250000 for a total of 250050, and the
		// drifting number shows it as 250K at the given position.
		gm.Add_Score(100000, new Vector3(10f, 20f, 0f));
		Assert.Equal("250050", ui.Score_Label.text);
		var texts = gm.Mis_Pool.GetComponentsInChildren<cBMP_Text>();
		Assert.Equal(new[] { "50", "250K" }, System.Array.ConvertAll(texts, t => t.Text));
		Assert.Equal(new Vector3(10f, 20f, 0f), texts[1].transform.position);
		gm.Clear_Amp();
		Assert.Equal("X1.0", ui.Amp_Label.text);

		gm.Boss = false;
		// The time label counts down from 999. After 10.25 s it shows 988.75 as 989; after 910.25
		// s in all it shows 88.75 with its fraction.
		gm.Add_Time(10.25d);
		Assert.Equal("989", ui.Time_Label.text);
		gm.Add_Time(900d);
		Assert.Equal("88.75", ui.Time_Label.text);

		// Ore goes to both the round label and the saved total, which reads 107 afterwards.
		gm.AddOre(7);
		Assert.Equal("7", ui.Ore_Label.text);
		Assert.Equal(107, gm.PlayerData.Ore);

		// With a high kill of 1, the first kill only ties it. The second beats it and shows the GJ
		// notice with the high-kill title.
		gm.PlayerData.HighKill = 1;
		gm.Kill_Some_One(cWB_GM.EnemyType.green);
		icon.spriteName = "";
		gm.Kill_Some_One(cWB_GM.EnemyType.green);
		Assert.Equal("GJ", icon.spriteName);
		Assert.Equal(Localization.Get("Ach_HighKill"), hud.transform.Find("ach_title").GetComponent<UILabel>().text);
		// The notice shows only once per round, so a third kill leaves the icon blank but still
		// counts: three round kills, two of them green.
		icon.spriteName = "";
		gm.Kill_Some_One(cWB_GM.EnemyType.red);
		Assert.Equal("", icon.spriteName);
		Assert.Equal(3u, gm.RoundRecord.Kill);
		Assert.Equal(2u, gm.PlayerData.Kill[(int)cWB_GM.EnemyType.green]);
	}

	[Fact]
	public void ThresholdsUnlockEachAchievementOnce()
	{
		var gm = Hud(out var hud);
		gm.Boss = false;
		var title = hud.transform.Find("ach_title").GetComponent<UILabel>();
		var data = gm.PlayerData;
		// Each action is paired with the index of the achievement it must unlock. TotalKill is set
		// to 99 so that one more kill reaches 100.
		var checks = new (System.Action act, int index)[] {
			(() => gm.Kill_Some_One(cWB_GM.EnemyType.man), 0),
			(() => { data.TotalKill = 99; gm.Kill_Some_One(cWB_GM.EnemyType.man); }, 1),
			(() => gm.Kill_Some_One(cWB_GM.EnemyType.slinger), 25),
			(() => gm.Die(), 5),
			(() => gm.Add_Score(5000, Vector3.zero), 7),
			(() => gm.Add_Amp(99f), 16),
			(() => gm.Add_Time(250d), 22),
			(() => gm.Nuke_Check(30), 29),
			(() => gm.Cowboy_Check(), 30),
		};
		foreach (var (act, index) in checks)
		{
			Assert.False(data.Achievements[index].Unlocked);
			act();
			// Unlocking marks the achievement unlocked and new, stamps the current time and shows
			// its title on the HUD.
			Assert.True(data.Achievements[index].Unlocked && data.Achievements[index].New);
			Assert.True((System.DateTime.Now - data.Achievements[index].Time).TotalMinutes < 1);
			Assert.Equal(Localization.Get("Ach_Title_" + index), title.text);
		}
		// A repeat kill leaves the first achievement's time untouched, and the HUD animation has
		// played once per unlock, nine times in all.
		data.Achievements[0].Time = new System.DateTime(2000, 1, 1);
		gm.Kill_Some_One(cWB_GM.EnemyType.man);
		Assert.Equal(new System.DateTime(2000, 1, 1), data.Achievements[0].Time);
		Assert.Equal(9, hud.animation.Played.Count);
	}

	[Fact]
	public void DeathPanelShowsTheRoundThenTheWinPanel()
	{
		var gm = GameManager();
		var player = PlayScene.Round(stopped: true, deadWait: 1f);
		gm.PlayerData.ItemLevel[7] = gm.PlayerData.ItemLevel[8] = 2;
		// After the entry, 30 points beat the saved high score, while one kill does not beat a
		// high kill of 5.
		EngineHost.Step(102);
		gm.Add_Score(30, Vector3.zero);
		gm.PlayerData.HighKill = 5;
		gm.Kill_Some_One(cWB_GM.EnemyType.man);
		// Ten damage empties HP, and the wreck is gone within 80 steps.
		player.Get_Hit(10);
		EngineHost.Step(80);
		Assert.False(player);
		var panel = GameObject.Find("Panel_Death");
		UILabel Label(string name) => panel.transform.Find(name).GetComponent<UILabel>();
		// The panel stays idle for 45 steps and plays death_in by step 55, about the 1 s deadWait.
		EngineHost.Step(45);
		Assert.Empty(panel.GetComponent<Animation>().Played);
		EngineHost.Step(10);
		Assert.Equal(new[] { "death_in" }, panel.GetComponent<Animation>().Played);
		var titles = new System.Collections.Generic.List<string>();
		for (int i = 0; i < 8; i++) titles.Add(Localization.Get("You_dead" + i));
		// The title is one of eight death lines, and each NR label marks a new record beside its
		// number.
		Assert.Contains(Label("Title").text, titles);
		Assert.Equal(("1", false), (Label("DeathKill_Num").text, Label("DeathKill_NR").enabled));
		Assert.Equal(("30", true), (Label("DeathScore_Num").text, Label("DeathScore_NR").enabled));
		Assert.False(Label("spend").enabled);
		// By the time the panel shows, PlayerData.xml has been saved and the on-screen controls
		// are hidden by scaling them to zero.
		Assert.True(System.IO.File.Exists(System.IO.Path.Combine(SaveFolder, "PlayerData.xml")));
		Assert.Equal(Vector3.zero, GameObject.Find("control").transform.localScale);

		gm.PlayerData.Ore = 250;
		// The win panel reuses the death panel: it swaps the title, shows the spend label and
		// shows an OK button in place of Menu and Retry.
		gm.PlayerUI.Pop_Panel_Win();
		Assert.True(Label("spend").enabled);
		Assert.False(panel.transform.Find("Button_Menu").gameObject.activeSelf || panel.transform.Find("Button_Retry").gameObject.activeSelf);
		Assert.True(gm.PlayerUI.OK_Buton.activeSelf);
		Assert.Equal(Localization.Get("You_Win"), Label("Title").text);
		// Push_OK is used with an end sector present and closes the panel by scaling it to zero.
		PlayScene.Sector(cSector.Sector_Type.end);
		gm.PlayerUI.Push_OK();
		Assert.Equal(Vector3.zero, panel.transform.localScale);
	}

	[Fact]
	public void CameraShakesForTheAskedTimeWithinTheAskedAmount()
	{
		var gm = GameManager();
		var cam = PlayScene.Border(stopped: true).GetComponentInChildren<Camera>().transform;
		// The medium shake lasts 25 steps. Each step's offset stays in the x-y plane, away from
		// zero, and within a bound that falls linearly from 50, for example 30 at step 10.
		gm.ShakeCamera_M();
		for (int i = 0; i < 25; i++)
		{
			EngineHost.Step();
			Assert.Equal(-1000f, cam.localPosition.z);
			Assert.InRange(((Vector2)cam.localPosition).magnitude, 0.0001f, 50f * (1f - i / 25f) + 0.01f);
		}
		// On the 26th step the camera is back at its rest position.
		EngineHost.Step();
		Assert.Equal(new Vector3(0f, 0f, -1000f), cam.localPosition);
	}

	[Fact]
	public void FirstPlayTutorialRunsMoveFireAbilityThenReadyWithTheBorderStopped()
	{
		var gm = GameManager();
		PlayScene.Round(firstTime: true);
		PlayScene.FlySpawner();
		var text = GameObject.Find("Tutorial_Text").GetComponent<UILabel>();
		// Each tutorial line holds for about 150 steps, three seconds, with the border stopped
		// until the last line.
		EngineHost.Step(103);
		Assert.True(text.enabled && gm.Border.Stop);
		Assert.Equal(Localization.Get("Tutorial_0"), text.text);
		Assert.True(GameObject.Find("move_finger"));
		// The move and fire lines each wait for a press on their button before moving on.
		Touch(GameObject.Find("Move_Button"), new Vector2(200f, 110f), true);
		EngineHost.Step(101);
		Assert.Equal(Localization.Get("Tutorial_1"), text.text);
		Assert.False(GameObject.Find("move_finger"));
		EngineHost.Step(155);
		Assert.Equal(Localization.Get("Tutorial_2"), text.text);
		Assert.True(GameObject.Find("right_finger"));
		Touch(GameObject.Find("Right_Button"), new Vector2(1140f, 110f), true);
		EngineHost.Step(151);
		Assert.Equal(Localization.Get("Tutorial_3"), text.text);
		Assert.False(GameObject.Find("right_finger"));

		// The freeze ability stays disabled until a fly has been spawned for it at Tutorial_4.
		var ability = GameObject.Find("Freeze_Button(Clone)").GetComponent<UIButton>();
		Assert.False(ability.isEnabled);
		EngineHost.Step(305);
		Assert.Single(gm.Enemy_Pool.GetComponentsInChildren<cFly>());
		Assert.Equal(Localization.Get("Tutorial_4"), text.text);
		Assert.True(GameObject.Find("ab_finger") && ability.isEnabled);
		// Pushing the ability advances to Tutorial_5 on the next step.
		EngineHost.Send(ability.gameObject, "Push");
		EngineHost.Step();
		Assert.Equal(Localization.Get("Tutorial_5"), text.text);
		EngineHost.Step(152);
		Assert.Equal(Localization.Get("Tutorial_6"), text.text);
		Assert.False(GameObject.Find("ab_finger"));
		// At Tutorial_6 the border is still stopped and the first-play flag still set. Tutorial_7
		// releases the border and clears the flag, and the text hides after one more line.
		Assert.True(gm.Border.Stop && gm.PlayerData.FirstTimePlay);
		EngineHost.Step(152);
		Assert.Equal(Localization.Get("Tutorial_7"), text.text);
		Assert.False(gm.Border.Stop || gm.PlayerData.FirstTimePlay);
		EngineHost.Step(152);
		Assert.False(text.enabled);
	}
}
