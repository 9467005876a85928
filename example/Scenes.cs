// The project's part that a build of the game would load: its layers and the menu and play scenes, built
// in code. Each object is built inactive while its components, fields and named children are set, then
// woken, as a loaded scene wakes it. Only what the game's code reads is built; art stays blank.
using PathologicalGames;
using UnityEngine;

static class Scenes
{
	const int Player = 8, Enemy = 9, Shot = 12;	// death 10, flesh 11
	static readonly int[] Six = { 1, 1, 1, 1, 1, 1 };

	// The project settings: the player meets enemies, death zones and survivors; its shots meet enemies.
	public static void Layers()
	{
		string[] names = { "player", "enemy", "death", "flesh", "player_bullet" };
		for (int i = 0; i < names.Length; i++) EngineHost.SetLayer(Player + i, names[i]);
		for (int a = Player; a <= Shot; a++)
			for (int b = a; b <= Shot; b++) EngineHost.SetLayerCollision(a, b, a == Player && b != Player && b != Shot || a == Enemy && b == Shot);
	}

	// The first scene: the debug overlay (hidden), the game manager and banner (both kept across loads;
	// a copy woken by a later load destroys itself), the cover and the main menu.
	public static void Menu()
	{
		Build("Debug_Text", go => go.AddComponent<EasyString>().Show = false);
		Build("WB_GM", go =>
		{
			var temp = go.AddComponent<cTempPlayerData>();
			temp.Ore = 500;
			temp.AbilityIndex = -1;	// no ability yet, and past the first-play tutorial (FirstTimePlay false)
			temp.ItemLevel = new[] { 0, 0, -1, -1, -1, -1, -1, -1, 0 };	// HP, machine gun, tractor device
			var gm = go.AddComponent<cWB_GM>();
			gm.NeedLoad = gm.NeedSave = true;
			gm.OreSpawnPower = 150f;
			gm.Drifting_Num_Prefab = DriftingNumber();
			gm.Ore_Prefab = new[] { Ore("ore_s", 5), Ore("ore_m", 10), Ore("ore_l", 50) };
			Part<ParticleSystem>(go, "sparkle_S");
			foreach (var name in new[] { "MG_Hit_Sound", "Window_Break_Sound", "Door_Close_Sound", "Door_Open_Sound" }) Part<AudioSource>(go, name);
		});
		Build("Banner_Control", go => go.AddComponent<cBanner_Control>().RefreshTime = 30f);
		Cover();
		Build("Menu", go => go.AddComponent<cMenu_Main>());
	}

	// The play scene: pools, the scrolling border with the main camera and the helicopter, the first
	// sector and two to follow (each with a fly trigger), the fly spawner, the HUD and the play UI.
	public static void Play()
	{
		Build("Pool", go =>
		{
			foreach (var name in new[] { "Bullet_Pool", "Enemy_Pool", "Man_Pool", "Ore_Pool", "Effect_Pool", "Mis_Pool", "Sound_Pool" }) Part<SpawnPool>(go, name);
			go.AddComponent<cPool>();
		});
		var border = Build("Border", go =>
		{
			foreach (var (name, x, y) in new[] { ("Spwan_Trans", 700, 0), ("trash_up", 0, 500), ("trash_down", 0, -500), ("trash_left", -800, 0),
				("trash_right", 800, 0), ("border_top", 0, 340), ("border_down", 0, -340), ("border_left", -600, 0), ("border_right", 600, 0),
				("readyPos", -300, 0), ("startPos", -700, 0) })
				Part<Transform>(go, name, x, y);
			var cam = Part<Camera>(go, "Main Camera", 0f, 0f, -1000f);
			cam.orthographicSize = 360f;
			cam.gameObject.AddComponent<cShakeCamera>();
			Camera.main = cam;
			go.AddComponent<cBorder>();
		});
		Helicopter(border.transform);
		Build("Fly_Spawner", go => go.AddComponent<cFlySpawner>().Fly_Prefab = new[] { Fly() });
		Sector(cSector.Sector_Type.first, 800f);
		Sector(cSector.Sector_Type.normal, 0f);
		Sector(cSector.Sector_Type.normal, 0f);
		Build("Achievement_HUD", go =>
		{
			go.AddComponent<Animation>().AddClip(new AnimationClip("ach_in"), "ach_in");
			Part<UISprite>(go, "ach_icon");
			Part<UILabel>(go, "ach_title");
			go.AddComponent<cAchievement_HUD>();
		});
		Build("Health", go =>
		{
			Part<UISprite>(go, "sprite");
			go.AddComponent<cHealth>().Unit_Preab = Prefab<UISprite>("armor_unit").gameObject;
		});
		PlayUI();
		Cover();
	}

	static void PlayUI()
	{
		Build("UI Root", go =>
		{
			Part<Camera>(go, "Camera").orthographicSize = 360f;
			var control = Part<Transform>(go, "control");
			Part<Transform>(Part<UIEventListener>(control, "Move_Button", -500f, -250f), "stick");
			Part<UIEventListener>(control, "Right_Button", 500f, -250f);
			foreach (var name in new[] { "Panel_Pause", "Ability_Button_Pos", "PC_Ability_Pos", "right_finger", "move_finger", "ab_finger", "crosshair" })
				Part<Transform>(go, name);
			foreach (var name in new[] { "Score", "ore_num", "Time", "Amp", "boss_name", "Ending_Text", "Tutorial_Text" }) Part<UILabel>(go, name);
			Part<UISlider>(go, "Boss_Health");
			var death = Part<Animation>(go, "Panel_Death");
			death.AddClip(new AnimationClip("death_in"), "death_in");
			foreach (var name in new[] { "Title", "DeathScore_Num", "DeathScore_NR", "DeathOre_Num", "DeathOre_NR", "DeathTime_Num", "DeathTime_NR",
				"DeathAmp_Num", "DeathAmp_NR", "DeathKill_Num", "DeathKill_NR", "spend" })
				Part<UILabel>(death, name);
			foreach (var name in new[] { "Button_Menu", "Button_Retry", "FB_Button_Death", "TT_Button_Death" }) Part<UIButton>(death, name);
			var ui = go.AddComponent<cPlayUI>();
			ui.Dead_Wait_Time = 1.5f;
			ui.Adjust_UI = new Transform[0];
		});
	}

	static void Cover()
	{
		Build("Cover", go =>
		{
			go.AddComponent<Animation>().AddClip(new AnimationClip("cover_open"), "cover_open");
			go.AddComponent<cCover>();
		});
	}

	// A sector 1600 wide whose props are three triggers, each calling a wave of flies as it reaches the spawn point.
	static void Sector(cSector.Sector_Type type, float x)
	{
		Build(type + "_Sector", go =>
		{
			go.transform.position = new Vector3(x, 0f, 0f);
			Part<Transform>(go, "sectorLeft", -800f);
			Part<Transform>(go, "secotrRight", 800f);
			for (int i = -1; i <= 1; i++)
			{
				var trigger = Part<cSpawnTrigger>(go, "Fly_Trigger", i * 400f, 0f, 0f, t => Part<Transform>(t, "T"));
				trigger.Spawn_Chance = new[] { 1f, 1f, 1f, 1f, 1f, 1f };
				trigger.Data = new[] { new cSpawnTrigger.cSpawn_Data { Spawner = cSpawner.SpawnerEnum.fly, Para = new[] { 0 }, Weight = Six } };
			}
			var sector = go.AddComponent<cSector>();
			sector.Sector_T = type;
			sector.Difficulty_Weight = Six;
		});
	}

	// The helicopter rides the scrolling border: body, rotor (blade tips left and right), tail, weapon
	// point, tractor point; its machine gun and tractor device are prefabs it copies.
	static void Helicopter(Transform border)
	{
		Build("Player", go =>
		{
			go.layer = Player;
			go.AddComponent<Rigidbody2D>();
			go.AddComponent<CircleCollider2D>().radius = 30f;
			go.AddComponent<AudioSource>();
			Part<ParticleSystem>(go, "down_flame");
			Part<ParticleSystem>(go, "engine_effect");
			Part<Transform>(Part<AudioSource>(go, "body"), "TB_point", 0f, -30f);
			foreach (var name in new[] { "tail_rotor", "tail_rotor_base", "dir" }) Part<Transform>(go, name);
			Part<Transform>(go, "weapon_point", 30f);
			Part<SpriteRenderer>(go, "dir_sprite");
			var rotor = Part<cMainRotor>(go, "main_rotor", 0f, 0f, 0f, r =>
			{
				r.AddComponent<AudioSource>();
				Part<Transform>(r, "sprite");
				Part<Transform>(r, "left", -40f, 20f);
				Part<Transform>(r, "right", 40f, 20f);
			});
			rotor.Normal_Rotor_Speed = 1000f; rotor.Min_Rotor_Speed = 500f; rotor.Max_Rotor_Speed = 1500f; rotor.Max_Rotate_Accelerate = 5f;
			var player = go.AddComponent<cPlayer>();
			player.Work_Within_Border = false;
			player.Power = 1f; player.Untouch_Time = 2f; player.Min_Move_Sence = 0.1f;
			player.WeaponPrefab = new[] { MachineGun() };
			player.Tractor_Device_Prefab = new[] { Tractor() };
			player.Hit_Renderer = new SpriteRenderer[0];
			player.Die_Sound = new AudioClip("die", 1f);
			player.Burn_Prefab = Prefab<ParticleSystem>("burn");
			player.Exp_Prefab = Prefab<cBasic>("exp");
		}, border);
	}

	static GameObject MachineGun()
	{
		var go = EngineHost.CreatePrefab("MG");
		go.AddComponent<AudioSource>();
		Part<Transform>(go, "fire_point", 40f).localRotation = Quaternion.Euler(0f, 0f, -90f);	// its up is the gun's right
		Part<Transform>(go, "shell_point");
		Part<ParticleSystem>(go, "gunfire");
		var mg = go.AddComponent<cMG>();
		mg.Rotate_Speed = 720f; mg.Clamp = 5f; mg.Fire_Rate = 10f;
		mg.Shell_Case_Prefab = Prefab<Rigidbody2D>("shell");
		mg.Shell_Case_Prefab.gameObject.AddComponent<cBasic>();
		var shot = EngineHost.CreatePrefab("MG_Bullet");
		shot.layer = Shot;
		shot.AddComponent<Rigidbody2D>().gravityScale = 0f;
		var col = shot.AddComponent<CircleCollider2D>();
		col.radius = 6f; col.isTrigger = true;
		var bullet = shot.AddComponent<cMG_Bullet>();
		bullet.Damage = 2; bullet.Speed = 1200f; bullet.DestroyTimer = 1.5f; bullet.Target_Layer = 1 << Enemy;
		mg.Bullet_Prefab = shot.transform;
		return go;
	}

	// Range is a squared distance.
	static GameObject Tractor()
	{
		var go = EngineHost.CreatePrefab("Tractor_Device");
		go.AddComponent<AudioSource>();
		Part<SpriteRenderer>(go, "sprite");
		var tractor = go.AddComponent<cTractor_Device>();
		tractor.Max_Drag = 6; tractor.Range = 900f * 900f; tractor.Force = 8f;
		return go;
	}

	static Transform Fly()
	{
		var go = EngineHost.CreatePrefab("fly");
		go.layer = Enemy;
		go.AddComponent<Rigidbody2D>().isKinematic = true;
		go.AddComponent<CircleCollider2D>().radius = 30f;
		Part<ParticleSystem>(go, "engine");
		var fly = go.AddComponent<cFly>();
		fly.Hit_Renderer = new SpriteRenderer[0];
		fly.Max_HP = 6; fly.Score = 100; fly.Amp = 0.5f; fly.Ore = 30;
		fly.H_Speed = 120f; fly.V_Speed = 2f; fly.V_Radius = 60f;
		fly.FlyMeat = Prefab<ParticleSystem>("fly_meat").GetComponent<ParticleSystem>();
		return go.transform;
	}

	static Transform Ore(string name, int amount)
	{
		var go = EngineHost.CreatePrefab(name);
		go.AddComponent<Rigidbody2D>().drag = 2f;	// so a pulled ore spirals in rather than orbits
		Part<LineRenderer>(go, "tractor_line");
		Part<SpriteRenderer>(go, "BG");
		var ore = go.AddComponent<cOre>();
		ore.Amt = amount;
		ore.Num_Prefab = Prefab<Transform>("ore_num");
		return go.transform;
	}

	// The drifting score number: a bitmap text with a font of the glyphs it draws (digits, K, space and
	// the ? that stands in for a missing glyph), each 8 by 8.
	static Transform DriftingNumber()
	{
		var chars = new System.Text.StringBuilder();
		foreach (char c in " 0123456789K?")
			chars.Append("<char id=\"" + (int)c + "\" x=\"0\" y=\"0\" width=\"8\" height=\"8\" xoffset=\"0\" yoffset=\"0\" xadvance=\"8\"/>");
		var text = Prefab<cBMP_Text>("drifting_num").GetComponent<cBMP_Text>();
		text.Text_Atlas_Doc = new TextAsset("<font><common lineHeight=\"8\" base=\"8\" scaleW=\"64\" scaleH=\"64\" pages=\"1\"/><chars>" + chars + "</chars></font>");
		return text.transform;
	}

	static GameObject Build(string name, System.Action<GameObject> parts, Transform parent = null)
	{
		var go = new GameObject(name);
		go.SetActive(false);
		if (parent != null) go.transform.parent = parent;
		parts(go);
		go.SetActive(true);
		return go;
	}

	// A named child; its own parts (if any) are set before the component that reads them is added.
	static T Part<T>(Component parent, string name, float x = 0f, float y = 0f, float z = 0f, System.Action<GameObject> parts = null) where T : Component
	{
		return Part<T>(parent.gameObject, name, x, y, z, parts);
	}

	static T Part<T>(GameObject parent, string name, float x = 0f, float y = 0f, float z = 0f, System.Action<GameObject> parts = null) where T : Component
	{
		var go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, z);
		if (parts != null) parts(go);
		return typeof(T) == typeof(Transform) ? (T)(Component)go.transform : go.AddComponent<T>();
	}

	static Transform Prefab<T>(string name) where T : Component
	{
		var go = EngineHost.CreatePrefab(name);
		if (typeof(T) != typeof(Transform)) go.AddComponent<T>();
		return go.transform;
	}
}
