/*
 * Tests the ability buttons, the tractor device and falling men against a play scene built by
 * hand, driving the game only through EngineHost.Step and simulated clicks. Play must run before a
 * test reads gm, player or button. It sets the named physics layers and player data, then builds
 * the pools, border, HUD, health, play UI and craft. The chosen ability prefab goes into the UI's
 * button array, and the copy the UI makes is then found and wired to Push. AbilityPrefab,
 * NukePrefab, Enemy and Item build the prefabs and targets. Time is counted in steps of 0.02 s, so
 * 50 steps make one second.
 */
using System;
using System.Linq;
using UnityEngine;
using PathologicalGames;
using Xunit;

public class AbilityTests : GameTest
{
	/// <summary>
	/// Layer indices registered by name in Play; FleshL also builds the rotor's mask, and the nuke
	/// test adds layer 12 of its own.
	/// </summary>
	const int PlayerL = 8, EnemyL = 9, FleshL = 10, DeathL = 11;
	cWB_GM gm;
	cPlayer player;
	GameObject button;

	/// <summary>
	/// Makes a named child of parent at the given local position and returns the added component;
	/// Add&lt;Transform&gt; gives the plain named markers and points the scene looks up.
	/// </summary>
	static T Add<T>(string name, Transform parent, Vector3 pos = default) where T : Component
	{
		var go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = pos;
		return go.AddComponent<T>();
	}

	// The play scene's part these tests read: layers, pools, border, HUD, health, play UI, player, ability button.
	void Play(int ability = -1, GameObject abilityPrefab = null, GameObject tractor = null, bool copyMachine = false)
	{
		EngineHost.SetLayer(PlayerL, "player"); EngineHost.SetLayer(EnemyL, "enemy");
		EngineHost.SetLayer(FleshL, "flesh"); EngineHost.SetLayer(DeathL, "death");
		if (copyMachine) AndroidInAppPurchaseManager.instance.inventory.MarkPurchased(cWB_GM.COPY_MACHINE);
		gm = GameManager(needLoad: false, needSave: false);
		var data = gm.PlayerData;
		// Ability −1 leaves every button slot empty; item level 8 is 0 only when a tractor prefab
		// is passed, and −1 otherwise.
		data.FirstTimePlay = false; data.AbilityIndex = ability; data.ItemLevel[7] = -1; data.ItemLevel[8] = tractor ? 0 : -1;
		var drift = EngineHost.CreatePrefab("drift"); drift.AddComponent<cBMP_Text>().Text_Atlas_Doc = new TextAsset(QuestionMarkFont);
		gm.Drifting_Num_Prefab = drift.transform;
		EngineHost.Step();

		// Each part is built under an inactive object and switched on only once its children and
		// fields are in place.
		var pool = Inactive("Pool");
		foreach (var n in new[] { "Bullet_Pool", "Enemy_Pool", "Man_Pool", "Ore_Pool", "Effect_Pool", "Mis_Pool", "Sound_Pool" }) Add<SpawnPool>(n, pool.transform);
		pool.AddComponent<cPool>();
		pool.SetActive(true);

		var cam = Inactive("Main Camera"); Camera.main = cam.AddComponent<Camera>(); cam.SetActive(true);
		var border = Inactive("Border");
		var b = border.AddComponent<cBorder>();
		b.Shift_camera = new GameObject("shift_camera"); b.Shift_camera.SetActive(false);
		// Local marker positions: the spawn point at x 900 sits just inside the ±1000 borders, and
		// the trash lines lie twice as far out at ±2000.
		foreach (var (n, x, y) in new[] { ("Spwan_Trans", 900, 0), ("trash_up", 0, 2000), ("trash_down", 0, -2000), ("trash_left", -2000, 0), ("trash_right", 2000, 0),
			("border_left", -1000, 0), ("border_right", 1000, 0), ("border_top", 0, 1000), ("border_down", 0, -1000), ("readyPos", 0, 0), ("startPos", 0, 0) })
			Add<Transform>(n, border.transform, new Vector3(x, y, 0));
		border.SetActive(true);

		var hud = Inactive("HUD");
		Add<UISprite>("ach_icon", hud.transform); Add<UILabel>("ach_title", hud.transform);
		hud.AddComponent<Animation>(); hud.AddComponent<cAchievement_HUD>();
		hud.SetActive(true);
		var health = Inactive("Health");
		Add<UISprite>("sprite", health.transform);
		var unit = EngineHost.CreatePrefab("unit"); unit.AddComponent<UISprite>();
		health.AddComponent<cHealth>().Unit_Preab = unit;
		health.SetActive(true);

		var uiGo = Inactive("PlayUI");
		Add<Camera>("ui_camera", uiGo.transform);
		foreach (var n in new[] { "Move_Button", "Right_Button" }) Add<UIEventListener>(n, uiGo.transform);
		Add<Transform>("stick", uiGo.transform.Find("Move_Button"));
		foreach (var n in new[] { "Panel_Pause", "Panel_Death", "Ability_Button_Pos", "PC_Ability_Pos", "control", "right_finger", "move_finger", "ab_finger", "crosshair" })
			Add<Transform>(n, uiGo.transform);
		foreach (var n in new[] { "Score", "ore_num", "Time", "Amp", "DeathScore_Num", "DeathScore_NR", "DeathOre_Num", "DeathOre_NR", "DeathTime_Num", "DeathTime_NR",
			"DeathAmp_Num", "DeathAmp_NR", "DeathKill_Num", "DeathKill_NR", "spend", "boss_name", "Ending_Text", "Tutorial_Text" })
			Add<UILabel>(n, uiGo.transform);
		Add<UISlider>("Boss_Health", uiGo.transform);
		Add<UIButton>("FB_Button_Death", uiGo.transform); Add<UIButton>("TT_Button_Death", uiGo.transform);
		var ui = uiGo.AddComponent<cPlayUI>();
		// Nine slots, three per ability, so ability 0, 1 or 2 puts the prefab at index 0, 3 or 6;
		// the other slots stay null.
		ui.Adjust_UI = new Transform[0];
		ui.Ability_Button = new GameObject[9];
		if (ability >= 0) ui.Ability_Button[ability * 3] = abilityPrefab;
		uiGo.SetActive(true);
		if (ability >= 0)
		{
			// Relies on the play UI having placed its copy of the chosen prefab as the first child
			// of Ability_Button_Pos when it was switched on.
			button = uiGo.transform.Find("Ability_Button_Pos").GetChild(0).gameObject;
			button.GetComponent<UIEventListener>().onClick = go => go.GetComponent<cCD_Button>().Push();	// the button's notify
		}

		var p = Inactive("Player");
		p.layer = PlayerL;
		p.AddComponent<Rigidbody2D>(); p.AddComponent<CircleCollider2D>().radius = 20;
		player = p.AddComponent<cPlayer>();
		player.Work_Within_Border = false;
		foreach (var n in new[] { "tail_rotor", "tail_rotor_base", "weapon_point", "dir", "TB_point" }) Add<Transform>(n, p.transform);
		Add<AudioSource>("body", p.transform);
		Add<ParticleSystem>("down_flame", p.transform); Add<ParticleSystem>("engine_effect", p.transform); Add<SpriteRenderer>("dir_sprite", p.transform);
		var rotor = Add<cMainRotor>("rotor", p.transform);
		rotor.gameObject.AddComponent<AudioSource>();
		// Flesh_Layer is a mask, 1 << 10 = 1024, so it matches only the flesh layer; the left and
		// right points sit 50 to either side and 30 up.
		rotor.Max_Rotor_Speed = 200; rotor.Normal_Rotor_Speed = 100; rotor.Flesh_Layer = 1 << FleshL;
		Add<Transform>("sprite", rotor.transform); Add<Transform>("left", rotor.transform, new Vector3(-50, 30, 0)); Add<Transform>("right", rotor.transform, new Vector3(50, 30, 0));
		var man = Add<SpriteRenderer>("man", p.transform).gameObject;
		// A hanging man with one hit point worth 10 score; the window test kills it with Hit(1)
		// and expects exactly that score.
		man.AddComponent<BoxCollider2D>(); var attach = man.AddComponent<cAttach>(); attach.Max_HP = 1; attach.Score = 10;
		attach.Meat = EngineHost.CreatePrefab("meat").AddComponent<ParticleSystem>();
		player.WeaponPrefab = new[] { EngineHost.CreatePrefab("weapon") };
		// Null when no tractor is passed, which matches the item level of −1 set above.
		player.Tractor_Device_Prefab = new[] { tractor };
		player.HP_Num_Prefab = EngineHost.CreatePrefab("hp_num").transform;
		player.Hit_Sound = new[] { new AudioClip("hit", 1f) }; player.Hit_Renderer = new[] { Add<SpriteRenderer>("hull", p.transform) };
		p.SetActive(true);
	}

	/// <summary>
	/// Builds an ability prefab with the cd fill sprite and count label that the cooldown reads,
	/// and sets its cooldown in seconds.
	/// </summary>
	static GameObject AbilityPrefab<T>(float cd) where T : cCD_Button
	{
		var pre = EngineHost.CreatePrefab("ability");
		pre.AddComponent<UIButton>(); pre.AddComponent<UIEventListener>(); pre.AddComponent<AudioSource>();
		Add<UISprite>("cd", pre.transform); Add<UILabel>("count", pre.transform);
		var b = pre.AddComponent<T>();
		b.CD_Time = cd; b.CD_End_Sound = new AudioClip("cd_end", 1f);
		return pre;
	}

	/// <summary>
	/// Invokes the listener directly, as a tap would; Enabled reads the state of the copy's
	/// UIButton.
	/// </summary>
	void Press() { button.GetComponent<UIEventListener>().OnClick(); }
	bool Enabled => button.GetComponent<UIButton>().isEnabled;

	[Fact]
	public void CooldownDisablesTheButtonWhileItsSpriteFillsThenEnablesItWithTheSound()
	{
		var pre = AbilityPrefab<cNuke_Button>(1f);
		pre.GetComponent<cNuke_Button>().Nuke_Exp_Prefab = NukePrefab().transform;
		Play(1, pre);
		EngineHost.Step();
		Press();
		Assert.False(Enabled);
		// 25 steps of 0.02 s are half the 1 s cooldown, so the fill is expected near 0.5.
		EngineHost.Step(25);
		var cd = button.transform.Find("cd").GetComponent<UISprite>();
		Assert.InRange(cd.fillAmount, 0.45f, 0.55f);
		Press();	// during the cooldown the disabled button takes no touch
		// Still one object in the misc pool, so the second press spawned nothing.
		Assert.Equal(1, gm.Mis_Pool.transform.childCount);
		// 51 steps since the press, one past the 50 of the cooldown, so the summed float time is
		// surely beyond 1 s.
		EngineHost.Step(26);
		Assert.True(Enabled);
		Assert.Equal(0f, cd.fillAmount);
		Assert.Single(button.GetComponent<AudioSource>().OneShots);
		gm.SetPlayer(null);	// no craft: a push is ignored
		Press();
		Assert.True(Enabled);
	}

	[Fact]
	public void FreezeHoldsFlaggedObjectsAndTheClockForItsTimeThenStartsTheCooldown()
	{
		var pre = AbilityPrefab<cFreeze_Button>(1f);
		var fb = pre.GetComponent<cFreeze_Button>();
		fb.Freeze_Time = 1f; fb.Effect = EngineHost.CreatePrefab("ice").AddComponent<ParticleSystem>();
		Play(0, pre);
		var enemy = Inactive("enemy");
		enemy.AddComponent<Rigidbody2D>().gravityScale = 0;
		// Freeze_Flag is a bit set: this enemy includes Ability_Freeze, while other keeps its
		// default and is expected to stay unfrozen.
		var hit = enemy.AddComponent<cHitable>(); hit.Freeze_Flag = 1 | cWB_GM.Ability_Freeze; hit.EffectPhysics = true;
		var other = Inactive("other").AddComponent<cHitable>();
		enemy.SetActive(true); other.gameObject.SetActive(true);
		// A speed of 100 along x makes any motion during the freeze show up in the position
		// checks.
		hit.rigidbody2D.velocity = new Vector2(100, 0);
		EngineHost.Step();
		Press();
		var count = button.transform.Find("count").GetComponent<UILabel>();
		Assert.True(cWB_GM.Freeze && hit.IsFrozen && count.enabled && !Enabled);
		Assert.False(other.IsFrozen);
		// Snapshots of the round clock and the enemy's x; both must hold still while frozen.
		var time = gm.RoundRecord.Time; var x = enemy.transform.position.x;
		EngineHost.Step(25);
		// Half of the 1 s Freeze_Time is left after 25 steps, shown as 0.5.
		Assert.Equal("0.5", count.text);
		Assert.Equal(time, gm.RoundRecord.Time);
		Assert.Equal(x, enemy.transform.position.x);
		// 51 steps end the freeze, and only then does the 1 s cooldown begin, so the button stays
		// disabled until 50 more steps.
		EngineHost.Step(26);
		Assert.False(cWB_GM.Freeze || hit.IsFrozen || count.enabled);
		Assert.True(enemy.transform.position.x > x && gm.RoundRecord.Time > time);
		Assert.False(Enabled);
		EngineHost.Step(50);
		Assert.True(Enabled);
		gm.SetPlayer(null);
		Press();
		Assert.True(Enabled && !cWB_GM.Freeze);
	}

	/// <summary>
	/// Kinematic so it stays where it is put; the enemy layer and radius 10 make it a target for
	/// the nuke.
	/// </summary>
	static cHitable Enemy(float x, float y, int hp)
	{
		var go = Inactive("enemy");
		go.layer = EnemyL; go.transform.position = new Vector3(x, y, 0);
		go.AddComponent<Rigidbody2D>().isKinematic = true; go.AddComponent<CircleCollider2D>().radius = 10;
		var h = go.AddComponent<cHitable>(); h.Max_HP = hp;
		go.SetActive(true);
		return h;
	}

	[Fact]
	public void NukeWidensGrowsHoldsAndFadesDamagingWhatItTouchesAndCountingItsKills()
	{
		const int NukeL = 12;
		// Turns off contacts between the nuke's layer and the player's, which keeps the craft out
		// of the nuke's hits.
		EngineHost.SetLayerCollision(NukeL, PlayerL, false);
		var pre = AbilityPrefab<cNuke_Button>(5f);
		var nukePre = NukePrefab(); nukePre.layer = NukeL;
		pre.GetComponent<cNuke_Button>().Nuke_Exp_Prefab = nukePre.transform;
		Play(1, pre);
		// tough has 8 hit points, enough to outlast the first hits; the 30 far enemies share x
		// 150, beyond the 100-by-100 box until it widens.
		var tough = Enemy(0, 40, 8);
		var far = new cHitable[30];
		for (int i = 0; i < far.Length; i++) far[i] = Enemy(150, 0, 1);
		var shotPre = EngineHost.CreatePrefab("shot");
		// A trigger shot that does not vanish on hitting; the test expects the nuke to switch it
		// off.
		shotPre.AddComponent<CircleCollider2D>().isTrigger = true; shotPre.AddComponent<cBullet>().No_Disappear_When_Hit = true;
		var shot = gm.Bullet_Pool.Spawn(shotPre.transform, new Vector3(0, -40, 0), Quaternion.identity);
		EngineHost.Step();
		Press();
		var nuke = gm.Mis_Pool.transform.GetChild(0);
		float x0 = nuke.position.x;
		EngineHost.Step(2);
		Assert.Equal(2, tough.HP);	// 8 - 5 on entry - 1 while staying
		Assert.False(shot.gameObject.activeSelf);
		Assert.Equal(1, far[0].HP);
		EngineHost.Step(8);
		// After 10 steps the 0.2 s widening is done: the box is 4 times as wide but still 1 high.
		// Each far enemy took the 5 entry damage, 1 - 5 = -4.
		Assert.Equal(4f, nuke.localScale.x, 3); Assert.Equal(1f, nuke.localScale.y);
		Assert.All(far, e => Assert.Equal(1 - 5, e.HP));
		Assert.True(gm.PlayerData.Achievements[29].Unlocked);	// 31 kills in one nuke
		EngineHost.Step(12);	// each phase takes 10 or 11 steps of summed 0.02
		Assert.Equal(2f, nuke.localScale.y, 3);
		// 22 steps since the press, 2 + 8 + 12, make 0.44 s, so the nuke is expected to have
		// drifted with the border speed for that long.
		Assert.Equal(x0 + gm.GetBorderSpeed().x * 0.44f, nuke.position.x, 3);
		EngineHost.Step(11);
		// Hold and fade take 11 steps each; at the end the color is FinalColor and the object is
		// inactive.
		Assert.False(nuke.collider2D.enabled);
		EngineHost.Step(11);
		Assert.Equal(Color.clear, nuke.GetComponent<SpriteRenderer>().color);
		Assert.False(nuke.gameObject.activeSelf);
	}

	[Fact]
	public void ShiftTurnsOnTheShiftCameraAndOffTheColliderForItsTimeThenStartsTheCooldown()
	{
		var pre = AbilityPrefab<cShift_Button>(1f);
		pre.GetComponent<cShift_Button>().Shift_Time = 1f;
		Play(2, pre);
		EngineHost.Step();
		Press();
		Assert.True(player.Shift && gm.Shift_Camera.activeSelf && !player.collider2D.enabled && !Enabled);
		// The collider is still off 5 steps in; at 51 steps the 1 s Shift_Time has passed and the
		// collider and camera are restored.
		EngineHost.Step(5);
		Assert.False(player.collider2D.enabled);
		EngineHost.Step(46);
		Assert.False(player.Shift || gm.Shift_Camera.activeSelf);
		Assert.True(player.collider2D.enabled);
		Assert.False(Enabled);
		EngineHost.Step(50);
		Assert.True(Enabled);
		gm.SetPlayer(null);
		Press();
		Assert.True(Enabled);
	}

	/// <summary>
	/// Builds a draggable item prefab with line and BG children; amt and the number prefabs are set
	/// only when T is cOre.
	/// </summary>
	static Transform Item<T>(int amt = 0) where T : cDragable_Item
	{
		var pre = EngineHost.CreatePrefab("item");
		pre.AddComponent<Rigidbody2D>().gravityScale = 0;
		Add<LineRenderer>("line", pre.transform); Add<SpriteRenderer>("BG", pre.transform);
		var item = pre.AddComponent<T>();
		if (item is cOre ore) { ore.Amt = amt; ore.Num_Prefab = EngineHost.CreatePrefab("num").transform; ore.Num_Prefab_Big = EngineHost.CreatePrefab("num_big").transform; }
		return pre.transform;
	}

	[Theory]
	[InlineData(false, 1)]
	[InlineData(true, 3)]
	public void TheTractorPullsInDroppedOreAndHeartsAndAbsorbsThem(bool copyMachine, int times)
	{
		var tractor = EngineHost.CreatePrefab("tractor");
		tractor.AddComponent<AudioSource>(); Add<SpriteRenderer>("sprite", tractor.transform);
		var device = tractor.AddComponent<cTractor_Device>();
		// Range is 90000, 300 squared; the ore is spawned 200 above the craft.
		device.Max_Drag = 100; device.Range = 300 * 300; device.Force = 0.2f;
		Play(tractor: tractor, copyMachine: copyMachine);
		var ore = Item<cOre>(5);
		// Three of the four entries are the same ore prefab and one is a heart; the test checks
		// that both kinds actually spawned.
		gm.Ore_Prefab = new[] { ore, ore, ore, Item<cHeart>() };
		EngineHost.Step();
		// Two damage first, so hearts have room to heal; the last assert expects 1 hit point plus
		// one per heart, capped at 3.
		player.Get_Hit(2);
		int before = cDragable_Item.Total_Num;
		gm.SpawnOre(player.transform.position + new Vector3(0, 200, 0), 100, 1.2f);
		int ores = gm.Ore_Pool.GetComponentsInChildren<cOre>().Length, hearts = gm.Ore_Pool.GetComponentsInChildren<cHeart>().Length;
		Assert.True(ores > 0 && hearts > 0);
		Assert.Equal(ores + hearts, cDragable_Item.Total_Num - before);
		// 301 steps at 0.02 s are just over 6 s, the dragging time the achievement needs.
		EngineHost.Step(301);
		Assert.True(gm.PlayerData.Achievements[30].Unlocked);	// the cowboy: 6 s of dragging
		Assert.Equal(ores + hearts, gm.Tractor_Device.Current_Drag);
		EngineHost.Step(150);
		Assert.Equal(before, cDragable_Item.Total_Num);
		Assert.Equal(0, gm.Tractor_Device.Current_Drag);
		// Each ore is worth Amt 5, times 3 with the copy machine: 4 ores give 20, or 60.
		Assert.Equal((uint)(5 * times * ores), gm.RoundRecord.Ore);
		Assert.Equal(Math.Min(1 + hearts, 3), player.HP);
	}

	[Fact]
	public void AWindowDropsMenTheCraftRescuesOrItsRotorChops()
	{
		Play();
		var man = EngineHost.CreatePrefab("man");
		man.layer = FleshL;
		man.AddComponent<Rigidbody2D>().gravityScale = 0; var mc = man.AddComponent<CircleCollider2D>(); mc.isTrigger = true; mc.radius = 10;
		var cm = man.AddComponent<cMan>(); cm.Max_HP = 1; cm.Score = 100; cm.Meat = EngineHost.CreatePrefab("meat").AddComponent<ParticleSystem>();
		cm.Hit_Renderer = new[] { Add<SpriteRenderer>("sprite", man.transform) };
		gm.Man = man.transform; gm.Window_Broken_Array = new[] { new Sprite() };
		var w = Inactive("window");
		w.AddComponent<SpriteRenderer>(); var detect = w.AddComponent<cJump_Detect>(); var window = w.AddComponent<cWindow>();
		w.SetActive(true);
		EngineHost.Step(3);
		window.Floating = true;
		w.transform.position = player.transform.position + new Vector3(400, 0, 0);
		// Up to 300 re-inits, since whether a floating window gets a jumper varies from one init
		// to the next; the loop stops at the first that enables the detector.
		for (int i = 0; i < 300 && !detect.enabled; i++) window.FixObjInit();	// a sector re-inits its props each time
		Assert.True(detect.enabled);
		window.Floating = false;
		window.FixObjInit();	// set up again upright and not floating: no jumper
		Assert.False(detect.enabled);
		window.Floating = true;
		for (int i = 0; i < 300 && !detect.enabled; i++) window.FixObjInit();
		EngineHost.Step();
		Assert.True(detect.enabled);
		float mass = player.rigidbody2D.mass;
		// Moving the window onto the craft triggers the jump; the asserts expect the man rescued,
		// adding 1 to the craft's mass.
		w.transform.position = player.transform.position;
		EngineHost.Step();
		Assert.False(detect.enabled);
		Assert.InRange(window.Trigger_Dis, 75f, 225f);
		Assert.Equal(mass + 1, player.rigidbody2D.mass);	// rescued: a survivor hangs on
		Assert.Empty(gm.Man_Pool.GetComponentsInChildren<cMan>());
		var hanging = player.GetComponentsInChildren<cAttach>().Single(a => a.collider2D.enabled);
		hanging.Hit(1);
		Assert.Equal(mass, player.rigidbody2D.mass);
		Assert.False(hanging.collider2D.enabled || hanging.renderer.enabled);
		Assert.Equal(10u, gm.RoundRecord.Score);
		Assert.Equal(1, gm.Effect_Pool.transform.childCount);
		gm.SpawnMan(player.transform.position, 1, 0);	// the pooled man again, the step after the first was rescued
		EngineHost.Step();
		Assert.Equal(mass + 1, player.rigidbody2D.mass);

		// 35 above the craft, near the rotor's side points 30 up: this man is chopped, not
		// rescued, so the mass holds and kills reach 2.
		gm.SpawnMan(player.transform.position + new Vector3(0, 35, 0), 1, 0);
		EngineHost.Step();
		Assert.Empty(gm.Man_Pool.GetComponentsInChildren<cMan>());
		Assert.Equal(mass + 1, player.rigidbody2D.mass);
		Assert.Equal(2u, gm.RoundRecord.Kill);
		Assert.True(gm.RoundRecord.Score > 10u);
	}

	static GameObject NukePrefab()
	{
		var pre = EngineHost.CreatePrefab("nuke");
		pre.AddComponent<SpriteRenderer>();
		pre.AddComponent<Rigidbody2D>().isKinematic = true;
		var box = pre.AddComponent<BoxCollider2D>(); box.isTrigger = true; box.size = new Vector2(100, 100);
		var n = pre.AddComponent<cNuke_Exp>();
		// Each of the four phases lasts 0.2 s, 10 or 11 steps; the box widens to 4 times, then
		// grows to 2 times its height.
		n.X_Range = 4; n.Y_Range = 2; n.X_Extend_Time = 0.2f; n.Y_Extend_Time = 0.2f; n.Continue_Time = 0.2f; n.Fade_Time = 0.2f;
		n.First_Damage = 5; n.Continue_Damage = 1; n.FinalColor = Color.clear; n.StartColor = Color.white;
		return pre;
	}
}
