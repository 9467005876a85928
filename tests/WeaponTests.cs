/*
 * Checks each player gun in a scene built as the play scene builds it: named layers, a game
 * manager with its pools, and a cPlayer whose start-up turns the gun prefabs into its equipped gun
 * and rear gun. Gun<T>, Shot<T>, Shell and Target supply prefabs and cStone targets; Equip then
 * returns the gun instance the player built. Each test aims through Crosshair_Pos or the crosshair
 * UI, holds fire through the manager's right button, and steps the host. It then counts HP lost,
 * shots still live in the bullet pool, audio plays, particle emissions and pooled effects.
 */
using System;
using System.Linq;
using PathologicalGames;
using UnityEngine;
using Xunit;

// The guns as the play scene holds them: cPlayer builds the equipped gun and the rear gun from its prefabs,
// cPool hands the pools to cWB_GM, the fire button holds fire, and targets are cHitables on the enemy layer.
public class WeaponTests : GameTest
{
	/// <summary>
	/// Layer numbers given names in the constructor; bullets target only the enemy layer.
	/// </summary>
	const int PlayerLayer = 8, Enemy = 9, Shots = 10;
	readonly cWB_GM gm;
	readonly GameObject stoneExp = EngineHost.CreatePrefab("stone_exp");

	public WeaponTests()
	{
		EngineHost.SetLayer(PlayerLayer, "player");
		EngineHost.SetLayer(Enemy, "enemy");
		EngineHost.SetLayer(Shots, "player_bullet");
		// Player shots collide neither with each other nor with the player, so only targets stop
		// them.
		EngineHost.SetLayerCollision(Shots, Shots, false);
		EngineHost.SetLayerCollision(Shots, PlayerLayer, false);
		gm = GameManager(needSave: false);
		// Creates the scene's pools, which the guns draw bullets, shells and effects from.
		PlayScene.Pools();
		stoneExp.AddComponent<ParticleSystem>();
	}

	// The player with its flight switched off (the play tests' part); its Awake still builds the guns.
	cPlayer Player(GameObject gun, int weapon = 0, int level = 0, GameObject rear = null)
	{
		// The gun chosen is taken from the saved player data. ItemLevel[weapon + 1] holds its
		// level; ItemLevel[7] is 0 with a rear gun and -1 without one.
		var data = gm.PlayerData;
		data.WeaponIndex = weapon;
		data.ItemLevel[weapon + 1] = level;
		data.ItemLevel[7] = rear ? 0 : -1;
		data.ItemLevel[8] = -1;
		var go = Inactive("player");
		go.layer = PlayerLayer;
		go.AddComponent<Rigidbody2D>();
		var p = go.AddComponent<cPlayer>();
		p.enabled = false;
		p.Hit_Renderer = new SpriteRenderer[0];
		// WeaponPrefab holds three levels per weapon, so weapon 1 at level 2 sits at index 5.
		p.WeaponPrefab = new GameObject[weapon * 3 + 3];
		p.WeaponPrefab[weapon * 3 + level] = gun;
		p.Rear_Gun_Prefab = new[] { rear };
		Child<ParticleSystem>(go, "down_flame");
		Child<ParticleSystem>(go, "engine_effect");
		Child<SpriteRenderer>(go, "dir_sprite");
		foreach (var name in new[] { "body", "tail_rotor", "weapon_point", "dir" }) Part(go, name);
		// The rear gun mounts here, which places the turret at (-30, 0, 0).
		Part(go, "tail_rotor_base").transform.localPosition = new Vector3(-30, 0, 0);
		go.SetActive(true);
		return p;
	}

	static GameObject Part(GameObject parent, string name, params Type[] types)
	{
		var go = new GameObject(name);
		go.transform.parent = parent.transform;
		foreach (var t in types) go.AddComponent(t);
		return go;
	}

	// A gun prefab with its named parts; a fire point sits ahead of the gun, its up along the gun's right.
	static T Gun<T>(params string[] parts) where T : cWeapon
	{
		var go = EngineHost.CreatePrefab(typeof(T).Name);
		go.AddComponent<AudioSource>();
		foreach (var part in parts)
		{
			// Muzzle flashes and the hit effect need a ParticleSystem; beam parts need a
			// LineRenderer, and "row" needs a MeshRenderer.
			var types = part.StartsWith("gunfire") || part == "hit_effect" ? new[] { typeof(ParticleSystem) } : new Type[0];
			var p = Part(go, part, types);
			if (part.StartsWith("fire_point")) { p.transform.localPosition = new Vector3(10, 0, 0); p.transform.localRotation = Quaternion.Euler(0, 0, -90); }
			if (part == "hit_effect") p.AddComponent<AudioSource>();
			if (part == "row") p.AddComponent<MeshRenderer>();
			if (part.StartsWith("laser")) p.AddComponent<LineRenderer>();
		}
		var gun = go.AddComponent<T>();
		// A high turn rate lets the gun face the crosshair within a few steps.
		gun.Rotate_Speed = 900;
		gun.Clamp = 5;
		return gun;
	}

	static Animation Clips(Component c, params string[] names)
	{
		var anim = c.gameObject.AddComponent<Animation>();
		foreach (var n in names) anim.AddClip(new AnimationClip(n), n);
		return anim;
	}

	/// <summary>
	/// A radius of 0 leaves the shot with no collider. Speed is set through reflection on the
	/// concrete type, since each bullet class declares its own Speed field.
	/// </summary>
	static T Shot<T>(int damage, float speed, float radius = 5) where T : cBullet
	{
		var go = EngineHost.CreatePrefab(typeof(T).Name);
		go.layer = Shots;
		go.AddComponent<Rigidbody2D>().gravityScale = 0;
		if (radius > 0)
		{
			var col = go.AddComponent<CircleCollider2D>();
			col.radius = radius;
			col.isTrigger = true;
		}
		var b = go.AddComponent<T>();
		b.Damage = damage;
		b.Target_Layer = 1 << Enemy;
		b.DestroyTimer = 3;
		typeof(T).GetField("Speed").SetValue(b, speed);
		return b;
	}

	static Transform Shell()
	{
		var go = EngineHost.CreatePrefab("shell");
		go.AddComponent<Rigidbody2D>();
		go.AddComponent<cBasic>();
		return go.transform;
	}

	/// <summary>
	/// With hitable false, only a 40 × 40 collider is built and null is returned, which gives a
	/// wall that stops or passes shots without taking damage.
	/// </summary>
	cStone Target(float x, float y = 0, int hp = 100, bool hitable = true)
	{
		var go = Inactive("stone");
		go.layer = Enemy;
		go.transform.position = new Vector3(x, y, 0);
		go.AddComponent<Rigidbody2D>().isKinematic = true;
		go.AddComponent<BoxCollider2D>().size = new Vector2(40, 40);
		cStone s = null;
		if (hitable) { s = go.AddComponent<cStone>(); s.Max_HP = hp; s.Hit_Renderer = new SpriteRenderer[0]; s.Exp_Prefab = stoneExp.GetComponent<ParticleSystem>(); }
		go.SetActive(true);
		return s;
	}

	void Fire(bool held) { gm.Press_Right_Button(null, held); }
	/// <summary>
	/// GetComponentsInChildren skips inactive objects by default, so despawned pool members are not
	/// counted.
	/// </summary>
	T[] Live<T>(SpawnPool pool) where T : Component
	{
		return pool.GetComponentsInChildren<T>();
	}

	/// <summary>
	/// The player instantiates the prefab, so the gun under test is looked up on the player rather
	/// than taken from the prefab.
	/// </summary>
	T Equip<T>(T gun, int weapon = 0, int level = 0) where T : Component
	{
		Player(gun.gameObject, weapon, level);
		return gm.Player.GetComponentInChildren<T>();
	}

	cMG MG()
	{
		var mg = Gun<cMG>("fire_point", "shell_point", "gunfire");
		mg.Bullet_Prefab = Shot<cMG_Bullet>(2, 1000).transform;
		mg.Shell_Case_Prefab = Shell();
		mg.Fire_Rate = 10;
		return mg;
	}

	// A meteorite as its spawner hands it out: from the enemy pool, with its "sprite" and blast.
	cMeteorite Meteorite(float x, float y)
	{
		var go = EngineHost.CreatePrefab("meteorite");
		go.layer = Enemy;
		go.AddComponent<Rigidbody2D>().isKinematic = true;
		go.AddComponent<CircleCollider2D>().radius = 20;
		Child<SpriteRenderer>(go, "sprite");
		var m = go.AddComponent<cMeteorite>();
		m.Max_HP = 20; m.Score = 100; m.Ore = 50; m.Mete_Type = cMeteorite.M_Type.mete;
		m.Hit_Renderer = new SpriteRenderer[0];
		m.Exp_Prefab = stoneExp.GetComponent<ParticleSystem>();
		// Spawned through the enemy pool, the same way its spawner hands meteorites out.
		return gm.Enemy_Pool.Spawn(go.transform, new Vector3(x, y, 0), Quaternion.identity).GetComponent<cMeteorite>();
	}

	[Fact]
	public void MachineGunTurnsToTheCrosshairAndFiresFireRateShotsASecondUntilTheKill()
	{
		gm.PlayerData.FirstTimePlay = false;
		PlayScene.Border(stopped: true);
		PlayScene.HUD();
		PlayScene.PlayUI();
		gm.Drifting_Num_Prefab = PlayScene.DriftingNumber();
		gm.Ore_Prefab = new[] { "ore_s", "ore_m", "ore_l", "heart" }.Select(n => EngineHost.CreatePrefab(n).AddComponent<Rigidbody2D>().transform).ToArray();
		var gun = Equip(MG());
		var mete = Meteorite(0, 200);
		gm.PlayerUI.Crosshair_Trans.localPosition = new Vector3(0, 200, 0);
		EngineHost.Step(10);
		// Ten steps at Rotate_Speed 900 turn the gun's right axis fully onto the crosshair
		// straight above.
		Assert.Equal(0f, Vector3.Distance(gun.transform.right, Vector3.up), 3);

		Fire(true);
		EngineHost.Step(50);
		Fire(false);
		EngineHost.Step(30);
		// Fifty held steps (one second at 0.02 s) at Fire_Rate 10 give ten shots. Ten hits of 2
		// damage use up the meteorite's 20 HP.
		Assert.Equal(10, gun.audio.PlayCount);
		Assert.Equal(10, gun.transform.Find("gunfire").GetComponent<ParticleSystem>().Emitted);
		Assert.False(mete.gameObject.activeSelf);
		Assert.Equal("100", gm.PlayerUI.Score_Label.text);
		Assert.Equal(1u, gm.RoundRecord.Kill);
		Assert.Equal(1u, gm.PlayerData.Kill[(int)cWB_GM.EnemyType.mete]);
		Assert.NotEmpty(gm.Ore_Pool.GetComponentsInChildren<Rigidbody2D>());
		// Each hit emits 5 sparks, so ten hits give 50.
		Assert.Equal(50, gm.Spakle_S.Emitted);
		Assert.Equal(10, gm.transform.Find("MG_Hit_Sound").GetComponent<AudioSource>().OneShots.Count);
		Assert.Empty(Live<cMG_Bullet>(gm.Bullet_Pool));
		Assert.Empty(Live<cBasic>(gm.Bullet_Pool));	// the shells are gone too
	}

	[Fact]
	public void NoShotOnceThePlayerIsDead()
	{
		var gun = Equip(MG());
		gm.Crosshair_Pos = new Vector3(200, 0, 0);
		// Hitting for the player's full HP kills it before fire is pressed.
		gm.Player.Hit(gm.Player.HP);
		Fire(true);
		EngineHost.Step(10);
		Assert.Equal(0, gun.audio.PlayCount);
		Assert.Empty(Live<cBasic>(gm.Bullet_Pool));
	}

	[Fact]
	public void AShotThatMeetsAColliderWithNoHitableEndsThere()
	{
		Equip(MG());
		Target(200, hitable: false);
		gm.Crosshair_Pos = new Vector3(200, 0, 0);
		Fire(true);
		EngineHost.Step(1);
		Fire(false);
		EngineHost.Step(15);
		Assert.Empty(Live<cMG_Bullet>(gm.Bullet_Pool));
		// One shot, one stop: the 5 sparks of a single hit.
		Assert.Equal(5, gm.Spakle_S.Emitted);
	}

	[Fact]
	public void AFlakFragmentFliesOnPastAColliderWithNoHitable()
	{
		Target(200, hitable: false);
		// The rotation turns the fragment's up along +x. With no collider it crosses the wall at
		// 200, covering 100 units in ten steps at 500.
		var frag = gm.Bullet_Pool.Spawn(Shot<cAA_Fragment>(1, 500, 0).transform, new Vector3(170, 0, 0), Quaternion.LookRotation(Vector3.forward, Vector3.right));
		EngineHost.Step(10);
		Assert.True(frag.position.x > 220);
	}

	/// <summary>
	/// Rounds the velocity's direction to whole degrees so the pellet angles compare exactly.
	/// </summary>
	static float Heading(Component c) { var v = c.GetComponent<Rigidbody2D>().velocity; return (float)Math.Round(Math.Atan2(v.y, v.x) * 180 / Math.PI); }

	[Fact]
	public void ShotgunFansItsPelletsShakesAndWaitsForThePump()
	{
		var sg = Gun<cSG>("fire_point", "shell_point", "gunfire");
		sg.Bullet_Prefab = Shot<cSG_Bullet>(3, 1000).transform;
		sg.Shell_Case_Prefab = Shell();
		sg.Fire_Rate = 2;
		Clips(sg, "SG_Pump");
		var cam = Inactive("camera");
		cam.AddComponent<Camera>();
		cam.AddComponent<cShakeCamera>();
		cam.SetActive(true);
		var gun = Equip(sg, 1, 2);
		var stone = Target(200);
		gm.Crosshair_Pos = new Vector3(200, 0, 0);
		Fire(true);
		EngineHost.Step(2);
		// Five pellets fan out at 5-degree steps.
		Assert.Equal(new[] { -10f, -5, 0, 5, 10 }, Live<cSG_Bullet>(gm.Bullet_Pool).Select(Heading).OrderBy(a => a));
		Assert.NotEqual(new Vector3(0, 0, -1000), cam.transform.localPosition);
		Assert.Equal("SG_Pump", gun.animation.Playing);
		// The pump animation runs at speed 2, the same as Fire_Rate 2.
		Assert.Equal(2f, gun.animation["SG_Pump"].speed);

		EngineHost.Step(20);
		// While the pump has not signalled Ready, holding fire gives no second shot.
		Assert.Equal(1, gun.audio.PlayCount);
		// The 40-wide target, 200 away, spans about ±5.7 degrees. The pellets at 0 and ±5 degrees
		// hit (tan 5° × 200 ≈ 17.5 < 20); the ±10 ones miss.
		Assert.Equal(100 - 3 * 3, stone.HP);
		EngineHost.Send(gun.gameObject, "Pump_Shell");
		var shell = Live<cBasic>(gm.Bullet_Pool).Single(b => !(b is cBullet));
		// The pumped shell case flies backward, its x velocity between -300 and -100.
		Assert.InRange(shell.rigidbody2D.velocity.x, -300f, -100f);
		EngineHost.Send(gun.gameObject, "Ready");
		EngineHost.Step(1);
		Assert.Equal(3, gun.audio.PlayCount);
	}

	[Fact]
	public void FlakGunAlternatesBarrelsAndItsShellsBurstIntoFragments()
	{
		var aa = Gun<cAA>("fire_point0", "fire_point1", "gunfire0", "gunfire1");
		Clips(aa, "AA_fire0", "AA_fire1");
		var shell = Shot<cAA_Bullet>(10, 1000);
		shell.Exp_Radius = 60;
		shell.Fuse = 1;
		shell.Frag_Amt = 8;
		shell.Exp_Prefab = stoneExp.transform;
		var frag = Shot<cAA_Fragment>(1, 500, 0);
		shell.Fragment_Prefab = frag.transform;
		aa.Bullet_Prefab = shell.transform;
		aa.Shell_Case_Prefab = Shell();
		var gun = Equip(aa);
		var a = Target(200);
		var b = Target(200, 50);
		gm.Crosshair_Pos = new Vector3(200, 0, 0);
		Fire(true);
		EngineHost.Step(10);
		Fire(false);
		// Ten held steps fire barrel 0 only once, because the next barrel waits for its
		// Barrel_Ready event.
		Assert.Equal(new[] { "AA_fire0" }, gun.animation.Played);
		// Fragments that hit are gone from the pool; each did 1 damage.
		int fragHits = 8 - Live<cAA_Fragment>(gm.Bullet_Pool).Length;
		Assert.True(fragHits > 0);
		// Target b, 50 from the blast, is inside Exp_Radius 60, so both targets take the shell's
		// 10 on top of the fragment hits.
		Assert.Equal(2 * 10 + fragHits, 200 - a.HP - b.HP);

		gm.Crosshair_Pos = new Vector3(0, -200, 0);
		EngineHost.Send(gun.gameObject, "Barrel_Ready1");
		Fire(true);
		EngineHost.Step(1);
		Fire(false);
		Assert.Equal(new[] { "AA_fire0", "AA_fire1" }, gun.animation.Played);
		Assert.Single(Live<cAA_Bullet>(gm.Bullet_Pool));
		EngineHost.Step(60);
		// With nothing below to hit, the shell still bursts once its one-second fuse runs out,
		// adding a second explosion effect to the pool.
		Assert.Empty(Live<cAA_Bullet>(gm.Bullet_Pool));
		Assert.Equal(2, Live<ParticleSystem>(gm.Effect_Pool).Length);
		EngineHost.Send(gun.gameObject, "Barrel_Ready0");
		Fire(true);
		EngineHost.Step(1);
		Assert.Equal(new[] { "AA_fire0", "AA_fire1", "AA_fire0" }, gun.animation.Played);
	}

	[Fact]
	public void GaussSlugsPierceDamagingEachColliderOnceWithATail()
	{
		var gg = Gun<cGauss_Gun>("fire_point", "gunfire");
		var slug = Shot<cGauss_Bullet>(5, 1000);
		slug.Tail_Length = 50;
		slug.gameObject.AddComponent<LineRenderer>();
		Child<ParticleSystem>(slug.gameObject, "cycle");
		gg.Bullet_Prefab = slug.transform;
		Equip(gg);
		var a = Target(150);
		Target(250, hitable: false);
		var b = Target(350);
		gm.Crosshair_Pos = new Vector3(200, 0, 0);
		Fire(true);
		EngineHost.Step(1);
		Fire(false);
		EngineHost.Step(25);
		// The slug damages each hitable it passes once, for 5, and goes on through the wall at 250
		// without stopping.
		Assert.Equal(95, a.HP);
		Assert.Equal(95, b.HP);
		var flying = Live<cGauss_Bullet>(gm.Bullet_Pool).Single();
		Assert.True(flying.transform.position.x > 400);
		// The tail's second point lies Tail_Length behind the slug along its local down.
		Assert.Equal(new Vector3(0, -50, 0), flying.GetComponent<LineRenderer>().Positions[1]);
		// Three colliders are crossed at 5 sparks each.
		Assert.Equal(15, gm.Spakle_S.Emitted);
	}

	[Fact]
	public void GrenadesFanOutAndEachBlastsEveryHitableInItsRadius()
	{
		var gl = Gun<cGrenade_Launcher>("fire_point", "shell_point", "gunfire");
		Clips(gl, "GR_fire");
		var g = Shot<cGrenade>(10, 1000);
		g.Exp_Radius = 40;
		g.Exp_Prefab = stoneExp.transform;
		gl.Bullet_Prefab = g.transform;
		gl.Shell_Case_Prefab = Shell();
		var gun = Equip(gl);
		var a = Target(200);
		var b = Target(200, 60);
		gm.Crosshair_Pos = new Vector3(200, 0, 0);
		Fire(true);
		EngineHost.Step(20);
		Assert.Equal(1, gun.audio.PlayCount);
		// Four blasts have gone off, while the grenade heading -10 degrees is still in the air.
		Assert.Equal(4, Live<ParticleSystem>(gm.Effect_Pool).Length);
		Assert.Equal(100 - 4 * 10, a.HP);
		// All four blasts reach a, but with radius 40 only two reach b, 60 above it.
		Assert.Equal(100 - 2 * 10, b.HP);
		Assert.Equal(-10f, Heading(Live<cGrenade>(gm.Bullet_Pool).Single()));
	}

	[Fact]
	public void SpreadThrowerShotsDriftWithTheBorderFadeAndHurtWhileTouching()
	{
		PlayScene.Border();
		var pt = Gun<cPT>("fire_point", "gunfire");
		var s = Shot<cPT_Bullet>(10, 100, 10);
		s.rigidbody2D.isKinematic = true;
		s.DestroyTimer = 1;
		s.Start_Color = Color.white;
		s.End_Color = Color.clear;
		s.gameObject.AddComponent<AudioSource>();
		Child<SpriteRenderer>(s.gameObject, "sprite");
		pt.Bullet_Prefab = s.transform;
		pt.Head_Num = 3;
		pt.Fire_Rate = 1;
		var gun = Equip(pt);
		var stone = Target(60, hp: 1000);
		gm.Crosshair_Pos = new Vector3(200, 0, 0);
		Fire(true);
		EngineHost.Step(26);
		var mid = Live<cPT_Bullet>(gm.Bullet_Pool).Single(b => Math.Abs(b.transform.position.y) < 1);
		// The middle shot starts at the fire point (x 10). For 25 steps of 0.02 s it moves at its
		// own speed plus the border's 100.
		Assert.Equal(10 + 25 * 0.02f * (100 + 100), mid.transform.position.x, 1);
		// Halfway through its one-second life, its colour has faded halfway from white to clear.
		Assert.Equal(0.5f, mid.transform.Find("sprite").GetComponent<SpriteRenderer>().color.a, 2);
		// The stone loses more than one hit from each of the three shots, because damage repeats
		// while they touch it.
		Assert.True(stone.HP < 1000 - 3 * 10);
		EngineHost.Step(26);
		Assert.Equal(2, gun.audio.PlayCount);
		// After the second second, the first wave has expired and only the three new shots remain.
		Assert.Equal(3, Live<cPT_Bullet>(gm.Bullet_Pool).Length);
	}

	[Fact]
	public void PiercingBeamHitsEveryTargetInLineEachForLess()
	{
		var dmp = Gun<cDMP>("fire_point", "gunfire", "row", "laser_in", "laser_out", "hit_effect");
		dmp.Damage = 10;
		dmp.Target_Layer = 1 << Enemy;
		var gun = Equip(dmp);
		var stones = Enumerable.Range(1, 6).Select(i => Target(100 * i)).ToArray();
		gm.Crosshair_Pos = new Vector3(1000, 0, 0);
		Fire(true);
		EngineHost.Step(2);
		// In two steps each stone further along the beam loses less: 20, 14, 8, 4, 2, 2.
		Assert.Equal(new[] { 80, 86, 92, 96, 98, 98 }, stones.Select(t => t.HP));
		Fire(false);
		EngineHost.Step(5);
		Assert.Equal(80, stones[0].HP);
		// On release the beam stops dealing damage and its laser_in line is hidden.
		Assert.False(gun.transform.Find("laser_in").GetComponent<LineRenderer>().enabled);
	}

	[Fact]
	public void ChargedLaserStopsAtTheFirstColliderAndMustRecharge()
	{
		PlayScene.Border(stopped: true);
		var lc = Gun<cLC>("fire_point", "gunfire", "row", "laser_w", "laser_g", "hit_effect");
		lc.Damage = 1;
		lc.Shot_Time = 0.1f;
		lc.Recoover_Rate = 1;
		lc.Target_Layer = 1 << Enemy;
		Equip(lc);
		var near = Target(100);
		var far = Target(300);
		gm.Crosshair_Pos = new Vector3(1000, 0, 0);
		Fire(true);
		EngineHost.Step(10);
		int shot = 100 - near.HP;
		// Shot_Time 0.1 covers five 0.02 s steps at 1 damage each. The beam ends at the near
		// stone, so the far one is untouched.
		Assert.Equal(5, shot);
		Assert.Equal(100, far.HP);
		EngineHost.Step(40);
		// With fire still held, the next forty steps deal no damage while the gun recharges.
		Assert.Equal(100 - shot, near.HP);
		EngineHost.Step(30);
		Assert.True(near.HP < 100 - shot);
	}

	[Fact]
	public void RearGunWithItemSevenAimsAtTheCrosshairAndFiresFpsShotsASecond()
	{
		PlayScene.Border();
		var rear = EngineHost.CreatePrefab("rear_gun");
		rear.AddComponent<AudioSource>();
		Part(rear, "tower");
		var rg = rear.AddComponent<cRear_Gun>();
		rg.FPS = 5;
		var shot = Shot<cRear_Bullet>(4, 1000);
		shot.Effect_Prefab = stoneExp.GetComponent<ParticleSystem>();
		rg.Bullet_Prefab = shot.transform;
		var main = EngineHost.CreatePrefab("gun");
		main.AddComponent<cWeapon>();
		Player(main, rear: rear);
		var turret = gm.Player.GetComponentInChildren<cRear_Gun>();
		// The turret sits on tail_rotor_base, at (-30, 0, 0).
		Assert.Equal(new Vector3(-30, 0, 0), turret.transform.position);
		var stone = Target(-30, -200);
		gm.Crosshair_Pos = new Vector3(-30, -200, 0);
		Fire(true);
		EngineHost.Step(50);
		Fire(false);
		EngineHost.Step(20);
		// The tower's up points at the crosshair straight below the turret.
		Assert.Equal(0f, Vector3.Distance(turret.transform.Find("tower").up, Vector3.down), 3);
		Assert.Equal(5, turret.audio.PlayCount);
		// FPS 5 over fifty steps fires 5 shots of 4 damage each, and each shot leaves one effect
		// in the effect pool.
		Assert.Equal(100 - 5 * 4, stone.HP);
		Assert.Equal(5, Live<ParticleSystem>(gm.Effect_Pool).Length);
	}
}
