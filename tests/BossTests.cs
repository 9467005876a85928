/*
 * Drives the boss fights, the music player and the ending through the headless engine host. Each
 * test builds just enough of the play scene by hand (manager, pools, border, UI, player, prefabs),
 * then steps fixed frames and asserts on positions, pool contents and UI state. Objects are built
 * inactive and switched on last, so every named child and field a component looks up when it wakes
 * is already there. Round must run before PlayUI, Player, BossSector or Rewards, because they read
 * the m_GM field it sets.
 */
using UnityEngine;
using Xunit;

public class BossTests : GameTest
{
	/// <summary>
	/// Every clip lasts one second; the music tests tell tracks apart by this name alone.
	/// </summary>
	static AudioClip Clip(string name) { return new AudioClip(name, 1f); }

	/// <summary>
	/// With a null parent the local position is also the world position, which is how the
	/// scene-level markers such as liberty_spawn_pos are placed.
	/// </summary>
	static GameObject At(string name, Transform parent, float x, float y = 0f)
	{
		var go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, 0f);
		return go;
	}

	// The play scene's part the bosses lean on: the manager, its pools, the border and a sector holding the boss marker.
	cWB_GM m_GM;
	PathologicalGames.SpawnPool Enemy_Pool { get { return m_GM.Enemy_Pool; } }

	/// <summary>
	/// Builds the manager, the seven named pools under one cPool, and the border with its named
	/// markers, then returns the border. The markers are local offsets, so with the border at the
	/// origin its rect spans x -600..600 and y -400..400, and Spwan_Trans sits at x 1000. Both
	/// roots stay inactive until their children exist, so cPool and cBorder find them when they
	/// wake.
	/// </summary>
	cBorder Round()
	{
		m_GM = GameManager();
		var pools = Inactive("Pool");
		foreach (var name in new[] { "Bullet_Pool", "Enemy_Pool", "Man_Pool", "Ore_Pool", "Effect_Pool", "Mis_Pool", "Sound_Pool" })
			Child<PathologicalGames.SpawnPool>(pools, name);
		pools.AddComponent<cPool>();
		pools.SetActive(true);
		var bgo = Inactive("Border");
		var t = bgo.transform;
		At("Spwan_Trans", t, 1000); At("readyPos", t, -300); At("startPos", t, -700);
		At("trash_left", t, -1000); At("trash_right", t, 1000); At("trash_up", t, 0, 700); At("trash_down", t, 0, -700);
		At("border_left", t, -600); At("border_right", t, 600); At("border_top", t, 0, 400); At("border_down", t, 0, -400);
		var border = bgo.AddComponent<cBorder>();
		bgo.SetActive(true);
		return border;
	}

	// The play UI with the named parts its Awake looks up (no ability button, no tutorial).
	cPlayUI PlayUI()
	{
		m_GM.PlayerData.AbilityIndex = -1;
		m_GM.PlayerData.FirstTimePlay = false;
		var go = Inactive("UI");
		Child<Camera>(go, "UICamera");
		var move = At("Move_Button", go.transform, 0); move.AddComponent<UIEventListener>(); At("stick", move.transform, 0);
		At("Right_Button", go.transform, 0).AddComponent<UIEventListener>();
		foreach (var n in new[] { "Panel_Pause", "Ability_Button_Pos", "PC_Ability_Pos", "control", "right_finger", "move_finger", "ab_finger", "crosshair" })
			At(n, go.transform, 0);
		var death = At("Panel_Death", go.transform, 0); death.AddComponent<Animation>();
		At("Button_Menu", death.transform, 0); At("Button_Retry", death.transform, 0); Child<UILabel>(death, "Title");
		foreach (var n in new[] { "Score", "ore_num", "Time", "Amp", "DeathScore_Num", "DeathScore_NR", "DeathOre_Num", "DeathOre_NR", "DeathTime_Num", "DeathTime_NR",
			"DeathAmp_Num", "DeathAmp_NR", "DeathKill_Num", "DeathKill_NR", "spend", "boss_name", "Tutorial_Text" })
			Child<UILabel>(go, n);
		Child<UILabel>(go, "Ending_Text").gameObject.AddComponent<Animation>();
		Child<UISlider>(go, "Boss_Health");
		Child<UIButton>(go, "FB_Button_Death"); Child<UIButton>(go, "TT_Button_Death");
		var ui = go.AddComponent<cPlayUI>();
		// An empty array is set before activation so the UI's wake finds Adjust_UI assigned.
		ui.Adjust_UI = new Transform[0];
		ui.OK_Buton = At("OK", go.transform, 0);
		// OK_Buton starts hidden; the ending test checks that it turns on only when the win panel
		// appears.
		ui.OK_Buton.SetActive(false);
		go.SetActive(true);
		return ui;
	}

	// The helicopter with the named parts its Awake looks up and one-level weapon prefabs; the health bar it reports to.
	cPlayer Player()
	{
		// The health bar is activated before the player object exists, so cPlayer finds it already
		// awake.
		var hp = Inactive("Health");
		hp.AddComponent<cHealth>().Unit_Preab = EngineHost.CreatePrefab("unit");
		hp.GetComponent<cHealth>().Unit_Preab.AddComponent<UISprite>();
		Child<UISprite>(hp, "sprite");
		hp.SetActive(true);
		var go = Inactive("Player");
		go.AddComponent<Rigidbody2D>();
		Child<ParticleSystem>(go, "down_flame"); Child<ParticleSystem>(go, "engine_effect"); Child<SpriteRenderer>(go, "dir_sprite");
		foreach (var n in new[] { "body", "tail_rotor", "tail_rotor_base", "weapon_point", "dir", "TB_point" }) At(n, go.transform, 0);
		var rotor = At("rotor", go.transform, 0);
		rotor.AddComponent<AudioSource>();
		foreach (var n in new[] { "sprite", "left", "right" }) At(n, rotor.transform, 0);
		var r = rotor.AddComponent<cMainRotor>();
		r.Min_Rotor_Speed = 0f; r.Normal_Rotor_Speed = 10f; r.Max_Rotor_Speed = 20f; r.Max_Rotate_Accelerate = 50f;
		var player = go.AddComponent<cPlayer>();
		player.WeaponPrefab = new[] { EngineHost.CreatePrefab("gun") };
		player.Rear_Gun_Prefab = new[] { EngineHost.CreatePrefab("rear") };
		player.Tractor_Device_Prefab = new[] { EngineHost.CreatePrefab("tractor") };
		// The ending test counts on this speed to bring the player back within 10 of the ready
		// position during its 300 steps.
		player.Move_Ending_Speed = 200f;
		go.SetActive(true);
		return player;
	}

	/// <summary>
	/// Builds an active music player with tracks clips named bgm0 up to bgm(tracks-1). With 4
	/// tracks the ending test expects the last one, bgm3, once the ending plays.
	/// </summary>
	static cBGM Music(int tracks)
	{
		var go = Inactive("BGM");
		go.AddComponent<AudioSource>();
		var bgm = go.AddComponent<cBGM>();
		bgm.Audio_Type = cBasic.AudioType.Music;
		bgm.Deault_Clip_Data = new cBGM.Clip_Data();
		bgm.Data_Array = new cBGM.Clip_Data[tracks];
		for (int i = 0; i < tracks; i++) bgm.Data_Array[i] = new cBGM.Clip_Data { Clip = Clip("bgm" + i) };
		go.SetActive(true);
		return bgm;
	}

	// A sector whose boss marker (cCentor) reaches the border a few steps after the sector comes in, as SpawnSector places it.
	void BossSector()
	{
		var go = Inactive("Sector");
		// The centor marker lies 990 left of sectorLeft; with the sector placed by SpawnSector,
		// the boss test shows that the border stops once this marker arrives.
		At("sectorLeft", go.transform, -100); At("secotrRight", go.transform, 3000);
		At("centor", go.transform, -1090).AddComponent<cCentor>();
		var sector = go.AddComponent<cSector>();
		// Six equal weights, so no entry is favoured.
		sector.Difficulty_Weight = new[] { 1, 1, 1, 1, 1, 1 };
		go.SetActive(true);
		m_GM.SpawnSector();
	}

	// A spawner in the scene with its boss prefab.
	static T Spawner<T>(System.Action<T> setPrefab) where T : cSpawner
	{
		// The caller sets the boss prefab while the object is still inactive, so the spawner
		// already holds its prefab when it wakes.
		var go = Inactive(typeof(T).Name);
		setPrefab(go.AddComponent<T>());
		go.SetActive(true);
		return go.GetComponent<T>();
	}

	/// <summary>
	/// Only the slinger is spawned when the marker arrives; each Start_Boss call then starts the
	/// next boss in turn.
	/// </summary>
	[Fact]
	public void TheBossMarkerStartsTheBossesOneAfterAnother()
	{
		var border = Round();
		// worm_path is a fresh root at the origin, so spawn_pos's local (50, 60) is also its world
		// position, which the worm's spawn is checked against below.
		At("spawn_pos", new GameObject("worm_path").transform, 50, 60);
		At("liberty_spawn_pos", null, -70, 80);
		Spawner<cSlingerSpawner>(s => s.Slinger_Prefab = EngineHost.CreatePrefab("slinger").transform);
		Spawner<cWorm_Spawner>(s => s.Worm_Prefab = EngineHost.CreatePrefab("worm").transform);
		Spawner<cLiberty_Spawner>(s => s.Liberty_Prefab = EngineHost.CreatePrefab("liberty").transform);
		BossSector();
		EngineHost.Step(4);
		// Four steps in, the marker has not reached the border, so no enemy has spawned.
		Assert.Equal(0, Enemy_Pool.transform.childCount);
		EngineHost.Step(4);
		// Four more steps bring it in: the border stops with its position back at the origin.
		Assert.True(border.Stop);
		Assert.Equal(Vector3.zero, border.transform.position);
		// GetComponentsInChildren lists the pool's own transform first, so [1..] keeps only its
		// children.
		Assert.Equal(new[] { "slinger(Clone)" }, System.Array.ConvertAll(Enemy_Pool.GetComponentsInChildren<Transform>(), x => x.name)[1..]);
		m_GM.Start_Boss();
		m_GM.Start_Boss();
		var spawned = new System.Collections.Generic.List<Transform>();
		foreach (Transform x in Enemy_Pool.transform) spawned.Add(x);
		// Pool children are in spawn order: the slinger, then the worm from the first Start_Boss,
		// then liberty from the second.
		Assert.Equal(new Vector3(800, 0, 0), spawned[0].position);
		Assert.Equal(new Vector3(50, 60, 0), spawned[1].position);
		Assert.Equal(new Vector3(-70, 80, 0), spawned[2].position);
		// Spawned copies carry a suffix, so only the name's start is compared.
		Assert.Equal("worm", spawned[1].name.Substring(0, 4));
		Assert.Equal("liberty", spawned[2].name.Substring(0, 7));
	}

	[Fact]
	public void MusicPlaysRandomTracksFollowsTheVolumeAndFadesToTheBossTrack()
	{
		// The expected volume is MusicVolume × the source's own volume (0.8) × the track's Volume.
		// Track a leaves Volume unset and plays at a factor of 0.5, and b plays at 1: with
		// MusicVolume 0.5 that gives 0.2 for a and 0.4 for b.
		var gm = GameManager();
		gm.MusicVolume = 0.5f;
		var go = Inactive("BGM", gm.transform);
		var src = go.AddComponent<AudioSource>();
		src.volume = 0.8f;
		var bgm = go.AddComponent<cBGM>();
		bgm.Audio_Type = cBasic.AudioType.Music;
		bgm.Dwell_Time = 0.1f;
		bgm.Deault_Clip_Data = new cBGM.Clip_Data();
		bgm.Data_Array = new[] { new cBGM.Clip_Data { Clip = Clip("a") }, new cBGM.Clip_Data { Clip = Clip("b"), Volume = 1f } };
		go.SetActive(true);
		// Loading the Play level lets cBGM start a random track within the next six steps.
		EngineHost.LoadLevel("Play");
		Assert.Same(bgm, cBGM.Instance);
		EngineHost.Step(6);
		Assert.True(cBGM.IsPlaying);
		// Random tracks do not loop; only the track faded to below loops.
		Assert.False(src.loop);
		float clipVolume = src.clip.name == "b" ? 1f : 0.5f;
		Assert.Equal(0.5f * 0.8f * clipVolume, src.volume, 4);
		// The volume follows a MusicVolume change at once, with no step in between: 0.25 × 0.8 ×
		// 0.5 = 0.1 for a.
		gm.MusicVolume = 0.25f;
		Assert.Equal(0.25f * 0.8f * clipVolume, src.volume, 4);

		// A one-second fade to track 1; 25 steps of 0.02 s is half the fade, so the volume is
		// checked at half its level.
		bgm.Fade_Out_To(1, 1f);
		EngineHost.Step(25);
		Assert.Equal(0.25f * 0.8f * clipVolume * 0.5f, src.volume, 2);
		// Thirty more steps finish the fade; b is now playing and looping.
		EngineHost.Step(30);
		Assert.Equal("b", src.clip.name);
		Assert.True(src.loop && cBGM.IsPlaying);

		bgm.Stop_BGM();
		EngineHost.Step(10);
		Assert.False(cBGM.IsPlaying);
		// Playing a by name after a stop sets its clip and volume at once: 0.25 × 0.8 × 0.5 = 0.1.
		bgm.Play_BGM("a", false);
		Assert.Equal("a", src.clip.name);
		Assert.Equal(0.25f * 0.8f * 0.5f, src.volume, 4);
	}

	[Fact]
	public void TheEndingWaitsPopsTheWinPanelThenWalksThePlayerToTheCredits()
	{
		var border = Round();
		// The border carries the ending clip, which must be playing once the border reaches the
		// end sector.
		border.gameObject.AddComponent<Animation>().AddClip(new AnimationClip("ending"), "ending");
		var ui = PlayUI();
		var player = Player();
		var bgm = Music(4);
		// The cover is checked at the end, when Load_Menu activates it and plays its close clip.
		var cover = Inactive("Cover"); cover.AddComponent<Animation>().AddClip(new AnimationClip("cover_close_for_ending"), "cover_close_for_ending"); cover.AddComponent<cCover>(); cover.SetActive(true);
		// One ore is spawned before the ending, to check that the win clears the ore pool.
		var ore = EngineHost.CreatePrefab("ore");
		var end = Inactive("End");
		At("sectorLeft", end.transform, -100); At("secotrRight", end.transform, 100);
		var ending = end.AddComponent<cEnding>();
		ending.Sector_T = cSector.Sector_Type.end;
		ending.Wait_Time = 5f;
		ending.Border_Speed = 150f;
		end.SetActive(true);
		// 110 steps let the scene settle before the ending starts.
		EngineHost.Step(110);
		m_GM.Ore_Pool.Spawn(ore.transform, Vector3.zero, Quaternion.identity);
		// Start_Ending registers the end sector and places it 1100 to the right of the border's
		// current position.
		m_GM.Start_Ending();
		Assert.Same(ending, m_GM.Ending_Sector);
		Assert.Equal(new Vector3(1100, 0, 0) + border.transform.position, end.transform.position);
		// After 45 steps the border has stopped but the win panel is not up yet; ten more steps
		// bring the OK button and the You_Win title.
		EngineHost.Step(45);
		Assert.True(border.Stop);
		Assert.False(ui.OK_Buton.activeSelf);
		EngineHost.Step(10);
		Assert.True(ui.OK_Buton.activeSelf);
		Assert.Equal(Localization.Get("You_Win"), DalnetraTool.GetChildComponent<UILabel>(ui.gameObject, "Title").text);
		// The ore spawned before the ending is now inactive.
		Assert.False(m_GM.Ore_Pool.transform.GetChild(0).gameObject.activeSelf);

		player.transform.position += new Vector3(-200, 100, 0);	// away from the ready position
		float from = border.transform.position.x;
		// After OK the border moves at Border_Speed: 150 a second × 0.02 s = 3 a step, so 100
		// steps cover 297 to 300 depending on when the move starts.
		ui.Push_OK();
		EngineHost.Step(100);
		Assert.InRange(border.transform.position.x - from, 99 * 3f, 100 * 3f);	// Border_Speed 150 a second, 0.02 s a step
		// 300 more steps take the border to the end sector, where it stops within one step (3)
		// past the sector.
		EngineHost.Step(300);
		Assert.True(border.Stop);
		Assert.InRange(border.transform.position.x, end.transform.position.x, end.transform.position.x + 3f);
		Assert.Equal("ending", border.animation.Playing);
		Assert.Equal("bgm3", bgm.audio.clip.name);
		Assert.True(Vector2.Distance(player.transform.position, m_GM.GetReadyPos()) <= 10f);

		// The animation events are sent by hand, since the clips are empty; after two
		// Play_Ending_Text sends the label shows Ending_1.
		EngineHost.Send(border.gameObject, "Play_Ending_Text");
		EngineHost.Send(border.gameObject, "Play_Ending_Text");
		Assert.Equal(Localization.Get("Ending_1"), ui.Ending_Text.text);
		EngineHost.Send(border.gameObject, "Load_Menu");
		Assert.True(cover.activeSelf);
		Assert.Equal("cover_close_for_ending", cover.GetComponent<Animation>().Playing);
	}

	// A Bezier rail as the scene holds it: a cBezier_Curve_Maker over cBezier_Point children, each with its C1 / C2 handles.
	static cBezier_Curve_Maker Rail(string name, Transform parent, string midComment, params Vector2[] points)
	{
		var go = At(name, parent, 0);
		var pts = new GameObject[points.Length];
		for (int i = 0; i < points.Length; i++)
		{
			pts[i] = At("p" + i, go.transform, points[i].x, points[i].y);
			At("C1", pts[i].transform, -20); At("C2", pts[i].transform, 20);
			pts[i].AddComponent<cBezier_Point>();
		}
		if (midComment != null) pts[points.Length / 2].GetComponent<cBezier_Point>().Comment = new[] { midComment };
		go.SetActive(false);
		var maker = go.AddComponent<cBezier_Curve_Maker>();
		maker.Point = pts;
		go.SetActive(true);
		return maker;
	}

	[Fact]
	public void TheWormCrawlsInWithItsSegmentsAndIsHurtOnlyWithItsEyeOpen()
	{
		// The worm spawns at x 500 and crawls to the first trace point at (300, 0): 500 a second ×
		// 0.02 s = 10 a step, so the 200 between them take 20 of the 30 steps.
		Round();
		var ui = PlayUI();
		var path = new GameObject("worm_path");
		At("spawn_pos", path.transform, 500, 0);
		Rail("trace", path.transform, null, new Vector2(300, 0), new Vector2(0, 100), new Vector2(-300, 0));
		var prefab = EngineHost.CreatePrefab("worm");
		foreach (var t in new[] { typeof(Rigidbody2D), typeof(SpriteRenderer), typeof(Animator), typeof(AudioSource) }) prefab.AddComponent(t);
		prefab.GetComponent<Rigidbody2D>().gravityScale = 0f;
		At("sprite", prefab.transform, 0);
		var worm = prefab.AddComponent<cWorm>();
		worm.Hit_Renderer = new SpriteRenderer[0];
		// Six body segments follow the head, each spaced by its Body_Gap entry along a
		// Post_List_Length record of the head's moves.
		worm.Body_Prefab = new Transform[6];
		for (int i = 0; i < 6; i++)
		{
			var body = EngineHost.CreatePrefab("body" + i);
			body.AddComponent<Rigidbody2D>().gravityScale = 0f; body.AddComponent<SpriteRenderer>();
			worm.Body_Prefab[i] = body.transform;
		}
		worm.Body_Gap = new[] { 3, 3, 3, 3, 3, 3 }; worm.Post_List_Length = 20; worm.Move_Speed = 500f; worm.Max_HP = 10; worm.Anger_Point = 5;
		Spawner<cWorm_Spawner>(s => s.Worm_Prefab = prefab.transform).SpawnEnemyRandom();
		var head = Enemy_Pool.GetComponentInChildren<cWorm>();
		Assert.Equal("THE PARASITE", ui.Boss_Name.text);
		Assert.True(ui.Boss_Health.gameObject.activeSelf);

		// A hit right after spawning does nothing: HP stays 10.
		Assert.False(head.Hit(3));
		Assert.Equal(10, head.HP);
		EngineHost.Step(30);
		Assert.True(Vector3.Distance(new Vector3(300, 0, 0), head.transform.position) < 7f);
		// Child 0 of the pool is the head and children 1..6 are the segments, so child 6 is the
		// tail, still trailing between the spawn point and the first trace point.
		var tail = Enemy_Pool.transform.GetChild(6);
		Assert.Equal("body5(Clone)", tail.name);
		Assert.True(tail.position.x < 500f && tail.position.x > 300f);
		// After 151 more steps the worm can be hurt: a hit of 3 on 10 HP leaves 7, and the health
		// bar reads 7 / 10 = 0.7.
		EngineHost.Step(151);
		Assert.Equal(1f, ui.Boss_Health.value, 2);
		Assert.False(head.Hit(3));
		Assert.Equal(7, head.HP);
		Assert.Equal(0.7f, ui.Boss_Health.value, 4);
	}

	/// <summary>
	/// Creates a prefab with the given components, turns off gravity on its body, and gives any
	/// cHitable an empty Hit_Renderer array so hits have no renderers to flash.
	/// </summary>
	static GameObject Prefab(string name, params System.Type[] types)
	{
		var go = EngineHost.CreatePrefab(name);
		foreach (var t in types) go.AddComponent(t);
		if (go.GetComponent<Rigidbody2D>()) go.GetComponent<Rigidbody2D>().gravityScale = 0f;
		if (go.GetComponent<cHitable>()) go.GetComponent<cHitable>().Hit_Renderer = new SpriteRenderer[0];
		return go;
	}

	// What a boss kill reaches: the achievement popup (its title returned) and the drifting score text.
	UILabel Rewards()
	{
		var hud = Inactive("HUD"); hud.AddComponent<Animation>(); Child<UISprite>(hud, "ach_icon");
		var title = Child<UILabel>(hud, "ach_title"); hud.AddComponent<cAchievement_HUD>(); hud.SetActive(true);
		// The drifting score number needs a font document before cBMP_Text can draw text.
		var num = Prefab("num", typeof(cBMP_Text));
		num.GetComponent<cBMP_Text>().Text_Atlas_Doc = new TextAsset(QuestionMarkFont);
		m_GM.Drifting_Num_Prefab = num.transform;
		return title;
	}

	[Fact]
	public void TheSlingerRidesItsRailThrowsStonesReleasesFliesAndDiesAtItsDiePos()
	{
		var border = Round();
		var ui = PlayUI();
		Player();
		var achievement = Rewards();
		// The rail has no parent; as the asserts show, its points are read as offsets from the
		// border. The middle comment lands on the third point, (-300, 0), and marks where the
		// slinger dies.
		var rail = Rail("slinger_path", null, "die_pos", new Vector2(300, 0), new Vector2(0, 200), new Vector2(-300, 0), new Vector2(0, -200));
		var fly = Prefab("fly", typeof(Rigidbody2D), typeof(cFly));
		Child<ParticleSystem>(fly, "engine");
		Spawner<cFlySpawner>(s => s.Fly_Prefab = new[] { fly.transform });
		var stone = Prefab("stone", typeof(Rigidbody2D), typeof(cStone));
		var prefab = Prefab("slinger", typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(AudioSource), typeof(cSlinger));
		At("sprite", prefab.transform, 0); At("fire_point", prefab.transform, 0);
		var s = prefab.GetComponent<cSlinger>();
		// Work_Within_Border off lets the slinger ride its rail outside the border rect.
		s.Is_Boss = true; s.Work_Within_Border = false; s.Max_HP = 10; s.Fly_Amt = 2; s.Speed_Normal = 1000f; s.Speed_Fast = 500f;
		s.Stone_Prefab = new[] { stone.transform }; s.Stone_Speed = 300f;
		s.Cycle_Amt_Min = 2; s.Cycle_Amt_Max = 3; s.Cycle_RPS = 10f; s.Cycle_Wait = 0.5f;
		s.Die_Timer = 0.5f; s.Exp_RPS = 10f;
		s.Exp_Prefab_S = Prefab("expS", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		s.Exp_Prefab_B = Prefab("expB", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		Spawner<cSlingerSpawner>(x => x.Slinger_Prefab = prefab.transform).SpawnEnemyRandom();
		var slinger = Enemy_Pool.GetComponentInChildren<cSlinger>();
		Assert.Equal("TRASH DUMPER", ui.Boss_Name.text);

		EngineHost.Step(60);
		Assert.True(ui.Boss_Health.gameObject.activeSelf);
		// After 60 steps the slinger sits on the rail's first point, offset by the border that has
		// moved over 100 to the right; its collider is still off, so it cannot be hit yet.
		Assert.True(Vector2.Distance(rail.Data_Array[0].Pos2D + m_GM.GetBorderPos(), slinger.transform.position) < 3f);
		Assert.True(border.transform.position.x > 100f);
		Assert.False(slinger.collider2D.enabled);
		// By 150 steps later the collider is on and the health bar reads full.
		EngineHost.Step(150);
		Assert.Equal(1f, ui.Boss_Health.value, 2);
		Assert.True(slinger.collider2D.enabled);
		EngineHost.Step(200);
		var names = System.Array.ConvertAll(Enemy_Pool.GetComponentsInChildren<Transform>(), x => x.name);
		// In 200 more steps the slinger releases flies and throws stones, each between 2 and 4 at
		// this point.
		Assert.InRange(System.Array.FindAll(names, n => n == "fly(Clone)").Length, 2, 4);
		Assert.InRange(System.Array.FindAll(names, n => n == "stone(Clone)").Length, 2, 4);

		// Stopping the border fixes the offset, so the death position can be checked against the
		// die_pos point plus this border position.
		border.Stop = true;
		var stopped = m_GM.GetBorderPos();
		// A 10 hit equals Max_HP and starts the death, which ends 150 steps later with the big
		// explosion as the last effect.
		Assert.True(slinger.Hit(10));
		EngineHost.Step(150);
		Assert.False(ui.Boss_Health.gameObject.activeSelf);
		Assert.False(slinger.gameObject.activeSelf);
		var exp = m_GM.Effect_Pool.GetComponentsInChildren<ParticleSystem>();
		Assert.True(exp.Length > 2);
		Assert.Equal("expB(Clone)", exp[^1].name);
		Assert.True(Vector2.Distance(System.Array.Find(rail.Data_Array, d => d.Comment != null).Pos2D + stopped, exp[^1].transform.position) <= 20f);
		// The kill is counted once, achievement 25 pops, and the border moves again.
		Assert.Equal(1u, m_GM.RoundRecord.Kill);
		Assert.Equal(Localization.Get("Ach_Title_25"), achievement.text);
		Assert.False(border.Stop);
	}

	[Fact]
	public void LibertyFightsWithItsHandThenItsHeadAndItsDeathStartsTheEnding()
	{
		Round();
		var ui = PlayUI();
		var player = Player();
		var achievement = Rewards();
		var end = Inactive("End");
		At("sectorLeft", end.transform, -100); At("secotrRight", end.transform, 100);
		// The end sector must be active when Liberty dies, since her death is checked to set
		// Ending_Flag.
		end.AddComponent<cSector>().Sector_T = cSector.Sector_Type.end;
		end.SetActive(true);
		// The hand stage drops a mine through this meteorite spawner, checked below by finding
		// mine(Clone).
		Spawner<cMeteorite_Spawner>(x => x.SP_Mine_Prefab = Prefab("mine", typeof(Rigidbody2D)).transform);
		At("liberty_spawn_pos", null, 800); At("liberty_stage1_pos", null, 300);
		// Stage 2 carries a scale of 2, which Liberty takes on when she moves there.
		At("liberty_stage2_pos", null, 200, 100).transform.localScale = new Vector3(2, 2, 1);
		var guided = Prefab("guided", typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(cGuided_Fly));
		At("base", guided.transform, 0).AddComponent<cBasic>();
		var prefab = Prefab("liberty", typeof(Rigidbody2D), typeof(AudioSource), typeof(Animation), typeof(cLiberty));
		foreach (var clip in new[] { "liberty_open", "liberty_close", "liberty_attack2", "liberty_plie_on", "liberty_plie_off" })
			prefab.GetComponent<Animation>().AddClip(new AnimationClip(clip), clip);
		var hand = At("hand", prefab.transform, 0);
		hand.AddComponent<CircleCollider2D>().enabled = false; hand.AddComponent<AudioSource>();
		Child<SpriteRenderer>(hand, "sprite"); At("exp_pos", hand.transform, 0);
		foreach (var n in new[] { "fire", "shoot", "ring" }) Child<ParticleSystem>(hand, n);
		var head = At("head", prefab.transform, 0);
		head.AddComponent<CircleCollider2D>().enabled = false; At("exp_pos", head.transform, 0);
		foreach (var n in new[] { "fly_point", "fire_point", "pike", "pike" }) At(n, prefab.transform, 0, 50);
		Child<ParticleSystem>(prefab, "laser_fire"); Child<ParticleSystem>(prefab, "odor");
		var l = prefab.GetComponent<cLiberty>();
		l.m_Crown_Glow = new SpriteRenderer[0];
		// Every wait and death timer is 0.2 s, i.e. 10 fixed steps, to keep the stages short.
		l.Ready_Time1 = l.Ready_Time2 = l.Wait_Time = l.Hand_Die_Time = l.Head_Die_Time = 0.2f; l.Exp_RPS = 10f;
		l.Hand_HP = l.Head_HP = 5;
		l.Hand_Bullet_Prefab = Prefab("fireball", typeof(Rigidbody2D)).transform; l.Fly_Prefab = guided.transform;
		l.Bullet_Prefab = Prefab("bullet", typeof(Rigidbody2D)).transform; l.Pike_Bullet_Prefab = Prefab("laser", typeof(Rigidbody2D)).transform;
		l.Min_Fire_Ball_Amt = l.Max_Fire_Ball_Amt = l.Min_Fly_Amt = l.Max_Fly_Amt = 1;
		l.Mouth_Attack1_Amt = l.Pike_Bullet_Amt = 2; l.Mouth_Attack2_Head_Amt = 3;
		l.Mouth_Attack1_RPS = l.Mouth_Attack2_RPS = l.Pike_Bullet_RPS = 10f; l.Mouth_Attack2_Angle = 60f;
		l.Exp_Prefab_S = l.Death_Exp = Prefab("exp", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		Spawner<cLiberty_Spawner>(x => x.Liberty_Prefab = prefab.transform).SpawnEnemyRandom();
		var liberty = Enemy_Pool.GetComponentInChildren<cLiberty>();
		var hand1 = liberty.transform.Find("hand"); var head1 = liberty.transform.Find("head");
		// Counts active copies of a bullet prefab in the bullet pool by their clone name.
		System.Func<string, int> count = n => System.Array.FindAll(m_GM.Bullet_Pool.GetComponentsInChildren<Transform>(), x => x.name == n + "(Clone)").Length;
		// Steps one frame at a time, up to max, until the given clip plays, then asserts that it
		// does.
		System.Action<int, string> stepTo = (max, clip) => { for (int i = 0; i < max && liberty.animation.Playing != clip; i++) EngineHost.Step(1); Assert.Equal(clip, liberty.animation.Playing); };

		// After 170 steps Liberty has walked from x 800 to stage 1 at x 300 with the hand's
		// collider on.
		EngineHost.Step(170);
		Assert.Equal("HAND OF LIBERTY", ui.Boss_Name.text);
		Assert.Equal(new Vector3(300, 0, 0), liberty.transform.position);
		Assert.True(hand1.collider2D.enabled);
		EngineHost.Step(100);
		Assert.Equal(2, count("fireball"));
		Assert.NotNull(Enemy_Pool.GetComponentInChildren<cGuided_Fly>());
		Assert.NotNull(GameObject.Find("mine(Clone)"));

		// A 5 hit equals Hand_HP and ends the hand stage; 180 steps later the head stage runs at
		// stage 2 with its collider on.
		Assert.True(liberty.Hit(5));
		EngineHost.Step(180);
		Assert.False(hand1.gameObject.activeSelf);
		Assert.Equal("LADY LIBERTY", ui.Boss_Name.text);
		Assert.Equal(new Vector3(200, 100, 0), liberty.transform.position);
		Assert.Equal(new Vector3(2, 2, 1), liberty.transform.localScale);
		Assert.True(head1.collider2D.enabled);
		stepTo(20, "liberty_open");
		EngineHost.Step(5);
		Assert.Equal(0, count("bullet"));
		// The clips are empty, so the animation events are sent by hand: each one moves the head
		// on to its next clip.
		EngineHost.Send(liberty.gameObject, "Mouth_Opened");
		stepTo(10, "liberty_close");
		// Mouth_Attack1_Amt 2 gives two bullets on the first mouth opening.
		Assert.Equal(2, count("bullet"));
		EngineHost.Send(liberty.gameObject, "Mouth_Closed");
		stepTo(20, "liberty_plie_on");
		EngineHost.Send(liberty.gameObject, "Pike_On");
		stepTo(10, "liberty_plie_off");
		// Pike_Bullet_Amt 2 gives two lasers.
		Assert.Equal(2, count("laser"));
		EngineHost.Send(liberty.gameObject, "Pike_Off");
		stepTo(20, "liberty_open");
		EngineHost.Send(liberty.gameObject, "Mouth_Opened");
		stepTo(2, "liberty_attack2");
		EngineHost.Step(10);
		// The second attack adds Mouth_Attack2_Head_Amt 3 heads × 2 rounds to the 2 bullets
		// already fired: 2 + 3 × 2 = 8.
		Assert.Equal(2 + 3 * 2, count("bullet"));
		EngineHost.Send(liberty.gameObject, "Attack2_End");
		stepTo(1, "liberty_close");

		// A 5 hit equals Head_HP; 20 steps later Liberty is gone, the player is invincible,
		// achievement 27 pops and the ending flag is set.
		Assert.True(liberty.Hit(5));
		EngineHost.Step(20);
		Assert.False(liberty.gameObject.activeSelf);
		Assert.True(player.Invincible);
		Assert.Equal(Localization.Get("Ach_Title_27"), achievement.text);
		Assert.True(m_GM.Ending_Flag && end.activeSelf);
	}
}
