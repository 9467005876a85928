/*
 * Exercises the common enemy types against a hand-built play scene. Play creates the manager,
 * pools, border, play UI and achievement HUD; each test then builds an enemy prefab with the
 * children and fields its code reads, spawns it through a pool or spawner, steps fixed frames, and
 * checks motion, firing, damage, and the score, kill and ore records. Play must run first, since
 * the gm field it sets backs Enemy_Pool and every manager lookup. EngineHost.Seed is called before
 * random draws so the test's numbers stay repeatable.
 */
using System.Linq;
using PathologicalGames;
using UnityEngine;
using Xunit;

public class EnemyTests : GameTest
{
	cWB_GM gm;
	SpawnPool Enemy_Pool { get { return gm.Enemy_Pool; } }

	// The play scene's part that enemies read: the manager, its pools, the border (rect -640..640 by -360..360,
	// spawn marker at x 900), the HUD labels and achievement popup, and the drifting number and ore prefabs.
	void Play()
	{
		gm = GameManager();
		// These two settings keep the play UI from looking for tutorial and ability parts this
		// scene does not build.
		gm.PlayerData.FirstTimePlay = false;
		gm.PlayerData.AbilityIndex = -1;
		var num = EngineHost.CreatePrefab("num").AddComponent<cBMP_Text>();
		num.Text_Atlas_Doc = new TextAsset(QuestionMarkFont);
		gm.Drifting_Num_Prefab = num.transform;
		// The last ore prefab is the heart, which the push-beam test expects to find in the ore
		// pool.
		gm.Ore_Prefab = new[] { "ore_s", "ore_m", "ore_l", "heart" }.Select(n => EngineHost.CreatePrefab(n).AddComponent<Rigidbody2D>().transform).ToArray();
		var pool = Inactive("Pool");
		foreach (var n in new[] { "Bullet_Pool", "Enemy_Pool", "Man_Pool", "Ore_Pool", "Effect_Pool", "Mis_Pool", "Sound_Pool" }) Child<SpawnPool>(pool, n);
		pool.AddComponent<cPool>();
		pool.SetActive(true);

		var border = Inactive("Border");
		// These are world positions; the trash markers lie beyond the border on every side, with
		// the right one furthest out at x 1500.
		foreach (var m in new[] { ("Spwan_Trans", 900, 0), ("trash_up", 0, 800), ("trash_down", 0, -800), ("trash_left", -1000, 0), ("trash_right", 1500, 0),
			("border_left", -640, 0), ("border_right", 640, 0), ("border_top", 0, 360), ("border_down", 0, -360), ("readyPos", -300, 0), ("startPos", -900, 0) })
			Child<Transform>(border, m.Item1).position = new Vector3(m.Item2, m.Item3, 0);
		border.AddComponent<cBorder>();
		border.SetActive(true);

		var ui = Inactive("PlayUI");
		Child<Camera>(ui, "UICamera");
		Child<Transform>(Child<UIEventListener>(ui, "Move_Button").gameObject, "stick");
		foreach (var n in new[] { "Panel_Pause", "Ability_Button_Pos", "PC_Ability_Pos", "control", "right_finger", "move_finger", "ab_finger", "crosshair", "Panel_Death" }) Child<Transform>(ui, n);
		foreach (var n in new[] { "Score", "ore_num", "Time", "Amp", "Tutorial_Text" }) Child<UILabel>(ui, n);
		Child<UIEventListener>(ui, "Right_Button");
		Child<UISlider>(ui, "Boss_Health");
		ui.AddComponent<cPlayUI>().Adjust_UI = new Transform[0];
		ui.SetActive(true);
		var hud = Inactive("HUD");
		Child<UISprite>(hud, "ach_icon");
		Child<UILabel>(hud, "ach_title");
		hud.AddComponent<Animation>();
		hud.AddComponent<cAchievement_HUD>();
		hud.SetActive(true);
	}

	// The player as the enemies read it: its position, registered with the manager (its own wake needs the whole HUD).
	cPlayer Player(float x, float y)
	{
		// The object is never activated, so cPlayer's own wake never runs; SetPlayer registers it
		// with the manager directly.
		var go = Inactive("Player");
		go.transform.position = new Vector3(x, y, 0);
		go.AddComponent<Rigidbody2D>();
		var p = go.AddComponent<cPlayer>();
		gm.SetPlayer(p);
		return p;
	}

	static ParticleSystem Effect(string name) { return EngineHost.CreatePrefab(name).AddComponent<ParticleSystem>(); }

	/// <summary>
	/// Every enemy prefab gets a kinematic body and a radius-20 collider; a cHitable also gets one
	/// SpriteRenderer as its hit renderer.
	/// </summary>
	static T Prefab<T>(string name) where T : Component
	{
		var go = EngineHost.CreatePrefab(name);
		go.AddComponent<Rigidbody2D>().isKinematic = true;
		go.AddComponent<CircleCollider2D>().radius = 20;
		var c = go.AddComponent<T>();
		if (c is cHitable h) h.Hit_Renderer = new[] { go.AddComponent<SpriteRenderer>() };
		return c;
	}

	/// <summary>
	/// parts runs before T is added and the object is activated, so T finds those children when it
	/// wakes.
	/// </summary>
	static T Scene<T>(string name, System.Action<GameObject> parts = null) where T : Component
	{
		var go = Inactive(name);
		parts?.Invoke(go);
		var c = go.AddComponent<T>();
		go.SetActive(true);
		return c;
	}


	// A turret as its prefab holds it: a tower (with its eye) carrying one barrel that fires from its fire point.
	cTurrent Turret()
	{
		var t = Prefab<cTurrent>("turret");
		// Track_Dis_Squ is a squared distance: 400 × 400 lets the turret track a target within
		// 400.
		t.Max_HP = 1; t.Fire_Rate = 5; t.Turn_Range = 45; t.Search_Turn_Speed = 90; t.Track_Turn_Speed = 180;
		t.Track_Dis_Squ = 400 * 400; t.Track_Angle = 30; t.Bullet_Speed = 300; t.Exp_Prefab = Effect("exp");
		var b = EngineHost.CreatePrefab("t_bullet").AddComponent<Rigidbody2D>();
		b.gravityScale = 0;
		t.Bullet_Prefab = b.transform;
		t.Bullet_Prefab.gameObject.AddComponent<SpriteRenderer>();
		var tower = Child<SpriteRenderer>(t.gameObject, "tower").gameObject;
		Child<SpriteRenderer>(tower, "eye");
		// The loop runs for x = -10 and x = 10, giving two barrels whose fire points sit 10 either
		// side and 30 up.
		for (int x = -10; x <= 10; x += 20)
		{
			var barrel = Child<cTurrent_Barrel>(tower, "barrel");
			// m_Parent is set by hand on each barrel, linking it to the turret whose firing drives
			// it.
			barrel.m_Parent = t;
			barrel.gameObject.AddComponent<Animation>().AddClip(new AnimationClip("barrel_fire"), "barrel_fire");
			barrel.gameObject.AddComponent<AudioSource>();
			Child<Transform>(barrel.gameObject, "fire_point").localPosition = new Vector3(x, 30, 0);
			Child<ParticleSystem>(barrel.gameObject, "fire_effect");
		}
		return t;
	}

	// A turret spawner as a prop or an airship holds it: a hidden marker sprite and an "up" child it faces.
	static cTurrent_Spawner TurretSpawner(GameObject go, cTurrent turret, bool fix)
	{
		Child<SpriteRenderer>(go, "marker");
		Child<Transform>(go, "up").localPosition = new Vector3(0, 10, 0);
		var s = go.AddComponent<cTurrent_Spawner>();
		// The test passes true for the airship mount and false for the standalone spawner, which
		// draws by Spawn_Chance.
		s.Fix = fix;
		// A single entry with six equal weights, so this turret is always the one chosen.
		s.Data = new[] { new cTurrent_Spawner.cSpawn_Data { Prefab = turret.transform, Weight = new[] { 1, 1, 1, 1, 1, 1 } } };
		return s;
	}

	[Fact]
	public void FliesComeInALineOfDifficultyPlusTwoWeavingLeftAndDieWithScoreAmpOreAndKill()
	{
		Play();
		var fly = Prefab<cFly>("fly");
		Child<ParticleSystem>(fly.gameObject, "engine");
		fly.Max_HP = 2; fly.Score = 100; fly.Amp = 0.5f; fly.Ore = 50;
		fly.H_Speed = 200; fly.V_Speed = 3; fly.V_Radius = 50; fly.FlyMeat = Effect("meat");
		var spawner = Scene<cFlySpawner>("FlySpawner", go => { });
		spawner.Fly_Prefab = new[] { fly.transform };
		// The spawner registers itself in Spawner_Dic under the fly key when it wakes.
		Assert.Same(spawner, gm.Spawner_Dic[cSpawner.SpawnerEnum.fly]);

		EngineHost.Seed(3);
		// TriggerSpawn with difficulty 0 sends 0 + 2 = 2 flies.
		spawner.TriggerSpawn(new[] { 0 });
		EngineHost.Step(40);
		var flies = Enemy_Pool.GetComponentsInChildren<cFly>();
		Assert.Equal(2, flies.Length);
		// A line: the second fly, 13 fixed steps behind, passes the same height the first had,
		// and the first keeps leading to the left on its sine.
		var first = flies[0].transform.position;
		EngineHost.Step(13);
		Assert.Equal(first.y, flies[1].transform.position.y, 2);
		Assert.True(flies[0].transform.position.x < first.x - 20 && flies[0].transform.position.x < flies[1].transform.position.x);
		Assert.NotEqual(first.y, flies[0].transform.position.y);

		// Max_HP 2: the first 1 hit survives and the second kills.
		Assert.False(flies[0].Hit(1));
		Assert.True(flies[0].Hit(1));
		Assert.False(flies[0].gameObject.activeSelf);
		Assert.Equal(100u, gm.RoundRecord.Score);
		// The fly's Amp of 0.5 raises the multiplier from 1 to 1.5.
		Assert.Equal("X1.5", gm.PlayerUI.Amp_Label.text);
		Assert.Equal(1u, gm.RoundRecord.Kill);
		Assert.Equal(1u, gm.PlayerData.Kill[(int)cWB_GM.EnemyType.green]);
		Assert.NotEmpty(gm.Ore_Pool.GetComponentsInChildren<Rigidbody2D>());
		// The death leaves exactly one effect, the FlyMeat particle prefab.
		Assert.Single(gm.Effect_Pool.GetComponentsInChildren<ParticleSystem>());
	}

	[Fact]
	public void GuidedFlyEntersWaitsChargesAtThePlayerAndLeaves()
	{
		Play();
		// With the border stopped, positions are plain world positions for the whole test.
		gm.Border.Stop = true;
		var player = Player(-200, -150);
		var fly = Prefab<cGuided_Fly>("guided");
		Child<cBasic>(fly.gameObject, "base");
		fly.Max_HP = 1; fly.Charge_Speed = 600; fly.Wait_Time = 0.3f; fly.Act_Time = 2; fly.Turn_Speed = 5;
		var spawner = Scene<cGuided_Spawner>("GuidedSpawner");
		spawner.Guided_Prefab = fly.transform;
		gm.Spawner_Dic[cSpawner.SpawnerEnum.guided].TriggerSpawn();
		EngineHost.Step(2);
		var t = Enemy_Pool.GetComponentInChildren<cGuided_Fly>().transform;
		// The fly appears just outside a side edge of the border (x ±640), between 780 and 800
		// from the centre.
		Assert.InRange(Mathf.Abs(t.position.x), 780, 800);

		// In 22 steps it enters to 540..570, then holds still during its Wait_Time.
		EngineHost.Step(22);
		var entered = t.position;
		Assert.InRange(Mathf.Abs(entered.x), 540, 570);
		EngineHost.Step(5);
		Assert.Equal(entered, t.position);

		// The charge at the player passes within 15 of him somewhere in the next 100 steps.
		float nearest = float.MaxValue;
		for (int i = 0; i < 100; i++) { EngineHost.Step(); nearest = Mathf.Min(nearest, Vector2.Distance(t.position, player.transform.position)); }
		Assert.True(nearest <= 15);
		EngineHost.Step(100);
		// After its Act_Time the fly leaves, ending more than 900 from the origin.
		Assert.True(((Vector2)t.position).magnitude > 900);
	}

	[Fact]
	public void LavaVentFiresFansAtThePlayerAndIsHurtOnlyWhileOpen()
	{
		Play();
		Player(0, 300);
		var lava = Prefab<cLava>("lava");
		lava.gameObject.AddComponent<Animator>();
		lava.gameObject.AddComponent<AudioSource>();
		lava.Max_HP = 2; lava.Head_Num = 3; lava.Spread_Angle = 60; lava.Bullet_Speed = 500; lava.RPS = 10;
		lava.Min_Attack_Time = lava.Max_Attack_Time = 1; lava.Attack_Times = 2; lava.Exp_Prefab = Effect("exp");
		lava.Bullet_Prefab = EngineHost.CreatePrefab("fire_ball").AddComponent<Rigidbody2D>().transform;
		var vent = Enemy_Pool.Spawn(lava.transform, Vector3.zero, Quaternion.identity).GetComponent<cLava>();

		// Closed, the vent neither fires nor takes damage.
		EngineHost.Step(20);
		Assert.Empty(gm.Bullet_Pool.GetComponentsInChildren<Rigidbody2D>());
		Assert.False(vent.Hit(5));
		Assert.Equal(2, vent.HP);

		// Open is set directly, as the vent's animation would set it.
		vent.Open = true;
		EngineHost.Step(60);
		var balls = gm.Bullet_Pool.GetComponentsInChildren<Rigidbody2D>();
		// Head_Num 3 balls per volley × Attack_Times 2 = 6.
		Assert.Equal(6, balls.Length);
		// The player is straight up, so the middle ball flies at (0, 500); the fan spans
		// Spread_Angle 60, so a side ball is 30° off: 500 × (sin 30°, cos 30°) = (250, 433).
		Assert.Equal(new Vector2(0, 500), balls[1].velocity, new V2(5));
		Assert.Equal(new Vector2(250, 433), balls[0].velocity, new V2(5));
		Assert.False(vent.Hit(1));
		Assert.True(vent.Hit(1));
		Assert.False(vent.gameObject.activeSelf);
		Assert.Single(gm.Effect_Pool.GetComponentsInChildren<ParticleSystem>());
	}

	[Fact]
	public void PushBeamWavePushesTheBodiesItTouchesAndDropsAHeartOnDeath()
	{
		Play();
		// Layers 8 and 9 are named and made to collide, so the wave on layer 8 touches the body on
		// layer 9.
		EngineHost.SetLayer(8, "enemy"); EngineHost.SetLayer(9, "player");
		EngineHost.SetLayerCollision(8, 9, true);
		var beam = Prefab<cPush_Beam>("push_beam");
		beam.Max_HP = 1; beam.HeartChance = 1; beam.Score = 10; beam.Exp_Prefab = Effect("exp");
		var wave = Child<BoxCollider2D>(beam.gameObject, "wave");
		// The box is 100 wide and reaches from y 0 to 400, so the body at y 300 lies inside it.
		wave.isTrigger = true; wave.size = new Vector2(100, 400); wave.offset = new Vector2(0, 200);
		wave.gameObject.layer = 8;
		wave.gameObject.AddComponent<AudioSource>();
		Child<SpriteRenderer>(wave.gameObject, "sprite");
		wave.gameObject.AddComponent<cPush_Beam_Wave>().Push_Force = 1000;

		var body = Scene<Rigidbody2D>("Body", go => { go.layer = 9; go.transform.position = new Vector3(0, 300, 0); go.AddComponent<CircleCollider2D>().radius = 10; });
		body.gravityScale = 0;
		var spawned = Enemy_Pool.Spawn(beam.transform, Vector3.zero, Quaternion.identity).GetComponent<cPush_Beam>();
		EngineHost.Step(5);
		// The wave pushes the body straight along its own up, giving only a y velocity.
		Assert.True(body.velocity.y > 0 && body.velocity.x == 0);

		// HeartChance 1 makes the heart drop certain, so exactly one heart is in the ore pool.
		Assert.True(spawned.Hit(1));
		Assert.Single(gm.Ore_Pool.GetComponentsInChildren<Rigidbody2D>(), r => r.name.StartsWith("heart"));
		Assert.Equal(1u, gm.PlayerData.Kill[(int)cWB_GM.EnemyType.push_beam]);
		Assert.Equal(10u, gm.RoundRecord.Score);
	}

	[Fact]
	public void BlockSpinsByDifficultyAndItsSectorResetsIt()
	{
		Play();
		var block = Scene<cBlock>("Block", go => { go.AddComponent<Rigidbody2D>().isKinematic = true; go.transform.rotation = Quaternion.Euler(0, 0, 10); });
		block.Max_Spin_Speed = 90;
		EngineHost.Seed(2);
		// At difficulty 0 the block does not spin, so its rotation stays at the 10° it was given.
		block.FixObjInit();
		EngineHost.Step(10);
		Assert.Equal(10, block.rigidbody2D.rotation, 3);

		// Adding 50 seconds of play time raises the difficulty to 1; the block then turns 18° in
		// 10 steps of 0.02 s, 90° a second, Max_Spin_Speed.
		gm.Add_Time(50);
		Assert.Equal(1, gm.Difficulty);
		EngineHost.Step(10);
		Assert.Equal(18, Mathf.Abs(Mathf.DeltaAngle(10, block.rigidbody2D.rotation)), 3);
		// FixObjInit puts the block back at the 10° it had when first set up.
		block.FixObjInit();
		Assert.Equal(10, block.transform.eulerAngles.z, 3);
	}

	[Fact]
	public void AirshipComesFromAnEdgeClimbsToItsHeightAndCrossesWithItsTurretAboard()
	{
		Play();
		gm.Border.Stop = true;
		var ship = Prefab<cAirship>("airship");
		ship.Max_HP = 1; ship.Score = 300; ship.Speed = 100; ship.UpDownSpeed = 150; ship.Exp_Prefab = Effect("exp_l");
		Child<Transform>(ship.gameObject, "rotor");
		var mount = new GameObject("mount");
		mount.transform.parent = ship.transform;
		TurretSpawner(mount, Turret(), true);
		var spawner = Scene<cAirshipSpawner>("AirshipSpawner");
		spawner.Airship_Prefab = ship.transform;

		EngineHost.Seed(3);
		gm.Spawner_Dic[cSpawner.SpawnerEnum.airship].TriggerSpawn();
		var s = Enemy_Pool.GetComponentInChildren<cAirship>().transform;
		var turret = s.GetComponentInChildren<cTurrent>();
		Assert.NotNull(turret);
		var start = s.position;
		// The ship starts at y -430, 70 below border_down, and climbs first.
		Assert.Equal(-430, start.y);
		EngineHost.Step(10);
		// Climbing at UpDownSpeed 150 for 10 steps of 0.02 s raises it 30.
		Assert.Equal(new Vector3(start.x, start.y + 30, 0), s.position);
		EngineHost.Step(200);
		var cruise = s.position;
		// Once it reaches a height within ±240 it holds it and moves across at Speed 100: 20 in 10
		// steps, away from the side it came from.
		Assert.InRange(cruise.y, -240, 240);
		EngineHost.Step(10);
		Assert.Equal(cruise.y, s.position.y);
		Assert.Equal(start.x < 0 ? 20 : -20, s.position.x - cruise.x, 3);
		// The turret rides on the ship's mount.
		Assert.Equal((Vector2)s.position, (Vector2)turret.transform.position);

		// Killing the ship also despawns the turret aboard it.
		Assert.True(s.GetComponent<cAirship>().Hit(1));
		Assert.False(turret.gameObject.activeSelf);
		Assert.Equal(300u, gm.RoundRecord.Score);
		Assert.Equal(1u, gm.PlayerData.Kill[(int)cWB_GM.EnemyType.airship]);

		// Gone while climbing, then reused at a side edge within the border: it goes forward.
		var again = Enemy_Pool.Spawn(ship.transform, new Vector3(-700, -430, 0), Quaternion.identity);
		EngineHost.Step(5);
		again.GetComponent<cAirship>().Base_Despawn();
		// The pool hands back the same instance, now placed at a side edge within the border
		// height.
		Assert.Same(again, Enemy_Pool.Spawn(ship.transform, new Vector3(-700, 100, 0), Quaternion.identity));
		EngineHost.Step(10);
		// There it moves forward 20 in 10 steps and does not climb.
		Assert.Equal(new Vector3(-680, 100, 0), again.position);
	}

	[Fact]
	public void TurretIsPlacedByDifficultyChanceWaitsSweepsTracksThePlayerAndFiresEveryBarrel()
	{
		Play();
		var player = Player(300, 0);
		var go = Inactive("TurretSpawner");
		// Spawn_Chance is 0 for the first entry and 1 for the rest; the first FixObjInit below
		// spawns nothing, and after Add_Time(50) raises the difficulty a turret is placed.
		TurretSpawner(go, Turret(), false).Spawn_Chance = new[] { 0f, 1, 1, 1, 1, 1 };
		go.SetActive(true);
		go.GetComponent<cTurrent_Spawner>().FixObjInit();
		Assert.Null(Enemy_Pool.GetComponentInChildren<cTurrent>());
		gm.Add_Time(50);
		gm.Border.Stop = true;
		go.GetComponent<cTurrent_Spawner>().FixObjInit();
		var t = Enemy_Pool.GetComponentInChildren<cTurrent>();
		var tower = t.transform.Find("tower");

		EngineHost.Seed(5);
		EngineHost.Step(50);
		// For its first 50 steps the turret waits without turning.
		Assert.Equal(Quaternion.identity, tower.rotation);
		EngineHost.Step(150);
		// It then sweeps, but the player at (300, 0) draws no fire.
		Assert.NotEqual(Quaternion.identity, tower.rotation);
		Assert.Empty(gm.Bullet_Pool.GetComponentsInChildren<Rigidbody2D>());

		// Moving the player up and within 400 lets the turret track and fire at him.
		player.transform.position = new Vector3(100, 300, 0);
		EngineHost.Step(300);
		var shots = gm.Bullet_Pool.GetComponentsInChildren<Rigidbody2D>();
		// Both barrels fire on each shot, so the bullet count stays even.
		Assert.True(shots.Length >= 2 && shots.Length % 2 == 0);
		Assert.True(Vector3.Angle(tower.up, player.transform.position) < 5);
		// Bullets leave along the tower's up at Bullet_Speed 300.
		Assert.Equal((Vector2)tower.up * 300, shots[0].velocity, new V2(1));
		Assert.True(t.Hit(1));
		Assert.Equal(1u, gm.PlayerData.Kill[(int)cWB_GM.EnemyType.turrent]);
	}

	[Fact]
	public void MeteoritesAndSafesDriftInAndDieWithOreAndKillAndAMeteoriteBurstsIntoFragments()
	{
		Play();
		gm.Border.Stop = true;
		// Builds a meteorite prefab of a given type with a free, gravity-free body, 1 HP, 20 score
		// and 30 ore.
		cMeteorite Rock(string name, cMeteorite.M_Type type)
		{
			var m = Prefab<cMeteorite>(name);
			m.rigidbody2D.isKinematic = false; m.rigidbody2D.gravityScale = 0;
			Child<SpriteRenderer>(m.gameObject, "sprite");
			m.Max_HP = 1; m.Score = 20; m.Ore = 30; m.Mete_Type = type; m.Exp_Prefab = Effect("exp");
			return m;
		}
		var rock = Rock("mete", cMeteorite.M_Type.mete);
		rock.Have_Sub = true;
		var ms = Scene<cMeteorite_Spawner>("MeteSpawner");
		ms.Speed_Min = ms.Speed_Max = 100;
		ms.Meteorite_Prefab = new[] { rock.transform };
		ms.Safe_Prefab = Rock("safe", cMeteorite.M_Type.safe).transform;
		Scene<cSub_Spawner>("SubSpawner").Sub_Prefab = new[] { Rock("sub", cMeteorite.M_Type.sub).transform };

		gm.Spawner_Dic[cSpawner.SpawnerEnum.meteorite].TriggerSpawn(new[] { 2 });
		EngineHost.Step(51);
		var rocks = Enemy_Pool.GetComponentsInChildren<cMeteorite>();
		Assert.Single(rocks);
		// The first rock drifts in at Speed 100 and is at x 748 after 51 steps, with its height
		// drawn within ±260.
		Assert.Equal(new Vector3(748, rocks[0].transform.position.y, 0), rocks[0].transform.position);
		Assert.InRange(rocks[0].transform.position.y, -260, 260);
		EngineHost.Step(98);
		Assert.Single(Enemy_Pool.GetComponentsInChildren<cMeteorite>());
		EngineHost.Step(4);
		Assert.Equal(2, Enemy_Pool.GetComponentsInChildren<cMeteorite>().Length);
		// This trigger includes the safe, found below by its type.
		ms.TriggerSpawn(new[] { 1, 1 });
		EngineHost.Step(152);
		var safe = Enemy_Pool.GetComponentsInChildren<cMeteorite>().Single(m => m.Mete_Type == cMeteorite.M_Type.safe);

		// Have_Sub makes the rock burst into 2..5 fragments, all placed where it died.
		Assert.True(rocks[0].Hit(1));
		var subs = Enemy_Pool.GetComponentsInChildren<cMeteorite>().Where(m => m.Mete_Type == cMeteorite.M_Type.sub).ToArray();
		Assert.InRange(subs.Length, 2, 5);
		Assert.All(subs, f => Assert.Equal(rocks[0].transform.position, f.transform.position));
		Assert.Equal(1u, gm.PlayerData.Kill[(int)cWB_GM.EnemyType.mete]);
		Assert.NotEmpty(gm.Ore_Pool.GetComponentsInChildren<Rigidbody2D>());
		Assert.True(safe.Hit(1));
		Assert.Equal(1u, gm.PlayerData.Kill[(int)cWB_GM.EnemyType.safe]);
		// The rock and the safe each count as a kill, giving 2 in the round.
		Assert.Equal(2u, gm.RoundRecord.Kill);
	}

	[Fact]
	public void MoaiSweepsItsLightOpensOnSeeingThePlayerAndFiresBursts()
	{
		Play();
		gm.Border.Stop = true;
		var player = Player(-212, 212);
		// A layer-9 collider at the player's position gives the moai's TargetMask (1 << 9)
		// something to see.
		Scene<CircleCollider2D>("PlayerBody", go => { go.layer = 9; go.transform.position = player.transform.position; }).radius = 20;
		var moai = Prefab<cMoai>("moai");
		moai.Max_HP = 1; moai.TargetMask = 1 << 9; moai.MaxAngle = 60; moai.Seacrh_Speed = 2; moai.Search_Dis = moai.Attack_Dis = 500;
		moai.Fire_Rate = 1; moai.Bullet_Speed = 200; moai.Exp_Prefab = Effect("exp");
		var b = EngineHost.CreatePrefab("rock").AddComponent<Rigidbody2D>();
		b.gravityScale = 0;
		b.gameObject.AddComponent<SpriteRenderer>();
		moai.Bullet_Prefab = b.transform;
		var anim = moai.gameObject.AddComponent<Animation>();
		foreach (var c in new[] { "open", "close" }) anim.AddClip(new AnimationClip(c), c);
		moai.gameObject.AddComponent<AudioSource>();
		foreach (var n in new[] { ("eye", 0), ("dir", 100), ("fire_point", 50) }) Child<Transform>(moai.gameObject, n.Item1).localPosition = new Vector3(0, n.Item2, 0);
		var light = Child<Transform>(moai.gameObject, "light");
		Child<Transform>(light.gameObject, "light_dir").localPosition = new Vector3(0, 100, 0);
		var head = Enemy_Pool.Spawn(moai.transform, Vector3.zero, Quaternion.identity).GetComponent<cMoai>();
		anim = head.animation;
		light = head.transform.Find("light");

		EngineHost.Step(5);
		// The light swings as MaxAngle × sin(Seacrh_Speed × time): after 5 steps, time 0.1 s, that
		// is 60 × sin(0.2) ≈ 11.9°.
		Assert.Equal(60 * Mathf.Sin(0.2f), Mathf.DeltaAngle(0, light.eulerAngles.z), 1);
		Assert.DoesNotContain("open", anim.Played);
		// Within 30 more steps the swing reaches the player at 45° and the open clip starts, but
		// nothing fires until the Open event.
		EngineHost.Step(30);
		Assert.Equal("open", anim.Playing);
		Assert.Empty(gm.Bullet_Pool.GetComponentsInChildren<Rigidbody2D>());

		// The clip is empty, so its Open event is sent by hand.
		EngineHost.Send(head.gameObject, "Open");
		EngineHost.Step(30);
		var shots = gm.Bullet_Pool.GetComponentsInChildren<Rigidbody2D>();
		// Three shots follow, each at Bullet_Speed 200 and aimed within 15° of the player as seen
		// from the fire point.
		Assert.Equal(3, shots.Length);
		Assert.All(shots, r => Assert.True(r.velocity.magnitude > 199 && Vector2.Angle(r.velocity, player.transform.position - head.transform.Find("fire_point").position) <= 15.01f));
		Assert.True(head.Hit(1));
		Assert.Equal(1u, gm.PlayerData.Kill[(int)cWB_GM.EnemyType.moai]);
	}

	[Fact]
	public void SectorStartsABuildingWithAMirrorOneBeaconBlinkSwingingSpotlightAndChanceTopsAndTints()
	{
		Play();
		gm.Border.Stop = true;
		gm.BeaconColorDark_Array = new[] { Color.black, Color.blue };
		gm.BeaconColorBright_Array = new[] { Color.white, Color.yellow };
		gm.BeaconSpeed = 10;
		gm.WindowColor0 = Color.red; gm.WindowColor1 = Color.blue;
		var sector = Inactive("Sector");
		Child<Transform>(sector, "sectorLeft").position = new Vector3(-500, 0, 0);
		Child<Transform>(sector, "secotrRight").position = new Vector3(1000, 0, 0);
		var building = Child<cBuilding>(sector, "building").gameObject;
		var beacons = new[] { 0, 1 }.Select(i => { var b = Child<cBeacon>(building, "beacon"); Child<SpriteRenderer>(b.gameObject, "sprite"); return b; }).ToArray();
		var spot = Child<cSpotLight>(building, "spotlight");
		var beam = Child<SpriteRenderer>(spot.gameObject, "beam").transform;
		var top = Child<cTop>(building, "top");
		var tint = Child<SpriteRenderer>(building, "unwindow");
		tint.gameObject.AddComponent<cUnwindow>();
		sector.AddComponent<cSector>().Sector_T = cSector.Sector_Type.first;
		EngineHost.Seed(6);
		sector.SetActive(true);
		EngineHost.Step(1);
		// Still uninitialised after the first step; the checks below run after the second step.
		Assert.False(tint.GetComponent<cUnwindow>().Init_Ok);
		EngineHost.Step(1);

		// The building keeps scale ±1 on x, so a mirror only flips it.
		Assert.Equal(1, Mathf.Abs(building.transform.localScale.x));
		// Both beacons share one colour pair, speed and dark share.
		Assert.True(beacons.All(b => b.Init_Ok && b.Dark == beacons[0].Dark && b.FlashSpeed == beacons[0].FlashSpeed && b.DarkPart == beacons[0].DarkPart));
		// The dark and bright colours come from the same index of their arrays.
		Assert.Equal(System.Array.IndexOf(gm.BeaconColorDark_Array, beacons[0].Dark), System.Array.IndexOf(gm.BeaconColorBright_Array, beacons[0].Bright));
		// The flash speed stays within 5..15 around BeaconSpeed 10.
		Assert.InRange(beacons[0].FlashSpeed, 5, 15);
		Assert.Equal(0, tint.color.g);
		// The tint lies between WindowColor0 (red) and WindowColor1 (blue): no green, and red plus
		// blue sum to 1.
		Assert.Equal(1, tint.color.r + tint.color.b, 4);
		// With seed 6 the spotlight is on and the top is off.
		Assert.True(spot.gameObject.activeSelf);
		Assert.False(top.gameObject.activeSelf);

		var seen = new System.Collections.Generic.HashSet<Color>();
		var angles = new System.Collections.Generic.HashSet<float>();
		for (int i = 0; i < 100; i++) { EngineHost.Step(); seen.Add(beacons[0].GetComponentInChildren<SpriteRenderer>().color); angles.Add(Mathf.DeltaAngle(0, beam.eulerAngles.z)); }
		// Over 100 steps the beacon shows only its dark and bright colours, and the spotlight beam
		// swings through many angles within ±54°.
		Assert.Equal(new[] { beacons[0].Dark, beacons[0].Bright }.ToHashSet(), seen);
		Assert.True(angles.Count > 50 && angles.All(a => Mathf.Abs(a) <= 54));
	}

	[Fact]
	public void BrickSpawnerSpacesBricksAlongItsBezierPathWhichRideItAndWrapToTheStart()
	{
		Play();
		var brick = EngineHost.CreatePrefab("brick").AddComponent<cBrick>();
		brick.gameObject.AddComponent<Rigidbody2D>().isKinematic = true;
		Child<Transform>(brick.gameObject, "wheel");
		var lone = gm.Mis_Pool.Spawn(brick.transform);	// a pooled brick gets a step before SetPath
		EngineHost.Step();
		// The step must pass without any engine errors.
		Assert.Empty(EngineHost.Errors);
		lone.GetComponent<cBrick>().Base_Despawn();
		var go = Inactive("BrickSpawner");
		// The path's points wake before its curve maker: a straight line -200..200 sampled at -200, 0 and 200.
		var points = new[] { -200, 200 }.Select(x =>
		{
			var pt = Child<cBezier_Point>(go, "p" + x);
			pt.transform.position = new Vector3(x, 0, 0);
			// Each handle lies halfway toward the centre, on the line, which keeps the curve
			// straight.
			Child<Transform>(pt.gameObject, x < 0 ? "C1" : "C2").position = new Vector3(x / 2, 0, 0);
			return pt.gameObject;
		}).ToArray();
		Child<cBezier_Curve_Maker>(go, "curve").Point = points;
		var spawner = go.AddComponent<cBrickSpawner>();
		spawner.Brick_Prefab = brick.transform; spawner.BrickAmt = 2; spawner.Speed = 100;
		go.SetActive(true);
		spawner.FixObjInit();

		var bricks = gm.Mis_Pool.GetComponentsInChildren<cBrick>();
		// Two bricks are placed along the 400-long path, at x 0 and x 200.
		Assert.Equal(new[] { 0f, 200 }, bricks.Select(b => b.transform.position.x));
		EngineHost.Step(50);
		// At 100 a second, 50 steps move each brick 100: the first reaches 100, and the second,
		// passing the end at 200, wraps to the start and reads -104 on the sampled curve.
		Assert.Equal(100, bricks[0].transform.position.x, 0);
		Assert.Equal(-104, bricks[1].transform.position.x, 0);
		// Each wheel's up points along the path, here along +x.
		Assert.All(bricks, b => Assert.True(Vector3.Angle(Vector3.right, b.transform.Find("wheel").up) < 1));
		// Turning the spawner off despawns its bricks within a step.
		go.SetActive(false);
		EngineHost.Step(1);
		Assert.Empty(gm.Mis_Pool.GetComponentsInChildren<cBrick>());
	}

	[Fact]
	public void NavalMineStaysQuietOutOfRangeThenArmsWhenThePlayerComesAndExplodesHittingHim()
	{
		gm = GameManager();
		// Round builds the shared play scene with the border stopped and returns its player.
		var player = PlayScene.Round(stopped: true);
		EngineHost.Step(100);
		var mine = Prefab<cNaval_Mine>("naval_mine");
		mine.gameObject.AddComponent<AudioSource>().clip = new AudioClip("countdown", 5);
		Child<SpriteRenderer>(mine.gameObject, "glow");
		// Detect_Range is a squared distance: 200 × 200 arms the mine within 200.
		mine.Max_HP = 1; mine.FlashSpeed = 2; mine.Detect_Range = 200 * 200; mine.CountDown = 0.2f;
		mine.Exp_Radius = 200; mine.Target_Layer = 1 << PlayScene.Player; mine.Exp_Prefab = Effect("exp");
		mine = Enemy_Pool.Spawn(mine.transform, Vector3.zero, Quaternion.identity).GetComponent<cNaval_Mine>();

		// The player waits 300 away: the mine neither arms nor explodes.
		EngineHost.Step(50);
		Assert.False(mine.audio.isPlaying);
		Assert.True(mine.gameObject.activeSelf);
		// The player still has all 3 HP.
		Assert.Equal(3, player.HP);

		// Flying right, he comes within 200: it arms, and 0.2 s later explodes with him inside its radius.
		gm.Press_WSAD(Vector2.right);
		// Steps one frame at a time until the countdown sound starts, which happens once the
		// player is between 190 and 200 away.
		for (int i = 0; i < 200 && !mine.audio.isPlaying; i++) EngineHost.Step();
		Assert.True(mine.audio.isPlaying);
		Assert.InRange(Vector2.Distance(player.transform.position, mine.transform.position), 190, 200);
		// CountDown 0.2 s is 10 steps: the mine is still there after 9 and gone after the 10th.
		EngineHost.Step(9);
		Assert.True(mine.gameObject.activeSelf);
		EngineHost.Step();
		Assert.False(mine.gameObject.activeSelf);
		// The blast takes one HP and leaves one effect.
		Assert.Equal(2, player.HP);
		Assert.Single(gm.Effect_Pool.GetComponentsInChildren<ParticleSystem>());
		EngineHost.Step();
		// The explosion moves the main camera off its resting (0, 0, -1000), checked one step
		// later.
		Assert.NotEqual(new Vector3(0, 0, -1000), Camera.main.transform.localPosition);
	}
}

/// <summary>
/// Compares two vectors within a distance tolerance for xUnit's Assert.Equal. GetHashCode returns 0
/// for every vector, so any hash-based lookup falls back on Equals.
/// </summary>
class V2 : System.Collections.Generic.IEqualityComparer<Vector2>
{
	readonly float tol;
	public V2(float tolerance) { tol = tolerance; }
	public bool Equals(Vector2 a, Vector2 b) { return (a - b).magnitude <= tol; }
	public int GetHashCode(Vector2 v) { return 0; }
}
