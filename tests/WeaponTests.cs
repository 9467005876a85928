using System;
using System.Linq;
using PathologicalGames;
using UnityEngine;
using Xunit;

// The guns as the play scene holds them: cPlayer builds the equipped gun and the rear gun from its prefabs,
// cPool hands the pools to cWB_GM, the fire button holds fire, and targets are cHitables on the enemy layer.
public class WeaponTests : GameTest
{
	const int PlayerLayer = 8, Enemy = 9, Shots = 10;
	readonly cWB_GM gm;
	readonly GameObject stoneExp = EngineHost.CreatePrefab("stone_exp");

	public WeaponTests()
	{
		EngineHost.SetLayer(PlayerLayer, "player");
		EngineHost.SetLayer(Enemy, "enemy");
		EngineHost.SetLayer(Shots, "player_bullet");
		EngineHost.SetLayerCollision(Shots, Shots, false);
		EngineHost.SetLayerCollision(Shots, PlayerLayer, false);
		gm = GameManager(needSave: false);
		var pool = Inactive("Pool");
		foreach (var name in new[] { "Bullet_Pool", "Enemy_Pool", "Man_Pool", "Ore_Pool", "Effect_Pool", "Mis_Pool", "Sound_Pool" })
			Child<SpawnPool>(pool, name);
		pool.AddComponent<cPool>();
		pool.SetActive(true);
		stoneExp.AddComponent<ParticleSystem>();
	}

	// The player with its flight switched off (another issue's part); its Awake still builds the guns.
	cPlayer Player(GameObject gun, int weapon = 0, int level = 0, GameObject rear = null)
	{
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
		p.WeaponPrefab = new GameObject[weapon * 3 + 3];
		p.WeaponPrefab[weapon * 3 + level] = gun;
		p.Rear_Gun_Prefab = new[] { rear };
		Child<ParticleSystem>(go, "down_flame");
		Child<ParticleSystem>(go, "engine_effect");
		Child<SpriteRenderer>(go, "dir_sprite");
		foreach (var name in new[] { "body", "tail_rotor", "weapon_point", "dir" }) Part(go, name);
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
			var types = part.StartsWith("gunfire") || part == "hit_effect" ? new[] { typeof(ParticleSystem) } : new Type[0];
			var p = Part(go, part, types);
			if (part.StartsWith("fire_point")) { p.transform.localPosition = new Vector3(10, 0, 0); p.transform.localRotation = Quaternion.Euler(0, 0, -90); }
			if (part == "hit_effect") p.AddComponent<AudioSource>();
			if (part == "row") p.AddComponent<MeshRenderer>();
			if (part.StartsWith("laser")) p.AddComponent<LineRenderer>();
		}
		var gun = go.AddComponent<T>();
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

	static T Shot<T>(int damage, float speed, float radius = 5) where T : cBullet
	{
		var go = EngineHost.CreatePrefab(typeof(T).Name);
		go.layer = Shots;
		go.AddComponent<Rigidbody2D>().gravityScale = 0;
		var col = go.AddComponent<CircleCollider2D>();
		col.radius = radius;
		col.isTrigger = true;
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

	cBorder Border(bool stop = false)
	{
		var go = Inactive("border");
		foreach (var n in new[] { "Spwan_Trans", "trash_up", "trash_down", "trash_left", "trash_right", "border_left", "border_right", "border_top", "border_down", "readyPos", "startPos" })
			Part(go, n);
		var b = go.AddComponent<cBorder>();
		b.Stop_When_Start = stop;
		go.SetActive(true);
		return b;
	}

	void Fire(bool held) { gm.Press_Right_Button(null, held); }
	T[] Live<T>(SpawnPool pool) where T : Component
	{
		return pool.GetComponentsInChildren<T>();
	}

	[Fact]
	public void MachineGunTurnsToTheCrosshairAndFiresFireRateShotsASecond()
	{
		var mg = Gun<cMG>("fire_point", "shell_point", "gunfire");
		mg.Bullet_Prefab = Shot<cMG_Bullet>(2, 1000).transform;
		mg.Shell_Case_Prefab = Shell();
		mg.Fire_Rate = 10;
		Player(mg.gameObject);
		var stone = Target(0, 200);
		gm.Crosshair_Pos = new Vector3(0, 200, 0);
		EngineHost.Step(10);
		var gun = cWB_GM.WB_GM_Instance.Player.GetComponentInChildren<cMG>();
		Assert.Equal(0f, Vector3.Distance(gun.transform.right, Vector3.up), 3);

		Fire(true);
		EngineHost.Step(50);
		Fire(false);
		EngineHost.Step(30);
		Assert.Equal(10, gun.audio.PlayCount);
		Assert.Equal(10, gun.transform.Find("gunfire").GetComponent<ParticleSystem>().Emitted);
		Assert.Equal(100 - 10 * 2, stone.HP);
		Assert.Equal(50, gm.Spakle_S.Emitted);
		Assert.Equal(10, gm.transform.Find("MG_Hit_Sound").GetComponent<AudioSource>().OneShots.Count);
		Assert.Empty(Live<cMG_Bullet>(gm.Bullet_Pool));
		Assert.Empty(Live<cBasic>(gm.Bullet_Pool));	// the shells are gone too
	}
}
