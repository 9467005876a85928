using PathologicalGames;
using UnityEngine;

// The play scene's parts as the scene holds them, built after the game manager (GameTest.GameManager):
// each part is built inactive with the fields and named children its code reads, then woken.
public static class PlayScene
{
	public const int Player = 8, Enemy = 9, Death = 10, Flesh = 11;

	// The project's layers; the player meets enemies, death zones and survivors, which ignore each other.
	public static void Layers()
	{
		string[] names = { "player", "enemy", "death", "flesh" };
		for (int i = 0; i < names.Length; i++) EngineHost.SetLayer(Player + i, names[i]);
		for (int a = Player; a <= Flesh; a++)
			for (int b = a; b <= Flesh; b++) EngineHost.SetLayerCollision(a, b, (a == Player) != (b == Player));
	}

	// A round's core: layers, pools, border (with the main camera), HUD, health, play UI and the player.
	public static cPlayer Round(bool stopped = false, bool firstTime = false, float deadWait = 0f)
	{
		cWB_GM.WB_GM_Instance.PlayerData.FirstTimePlay = firstTime;
		cWB_GM.WB_GM_Instance.Drifting_Num_Prefab = DriftingNumber();
		Layers();
		Pools();
		Border(stopped);
		HUD();
		Health();
		PlayUI(deadWait);
		return Helicopter();
	}

	public static GameObject Inactive(string name, Transform parent = null)
	{
		var go = new GameObject(name);
		go.SetActive(false);
		if (parent != null) go.transform.parent = parent;
		return go;
	}

	public static T Child<T>(Component parent, string name, float x = 0f, float y = 0f) where T : Component
	{
		var go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, 0f);
		return typeof(T) == typeof(Transform) ? (T)(Component)go.transform : go.AddComponent<T>();
	}

	public static GameObject Prefab<T>(string name) where T : Component
	{
		var go = EngineHost.CreatePrefab(name);
		go.AddComponent<T>();
		return go;
	}

	// The game manager's drifting score number: a bitmap text with the smallest font that draws it
	// (digits, K, space and the ? that stands in for a missing glyph, each 8 by 8).
	public static Transform DriftingNumber()
	{
		var chars = new System.Text.StringBuilder();
		foreach (char c in " 0123456789K?")
			chars.Append("<char id=\"" + (int)c + "\" x=\"0\" y=\"0\" width=\"8\" height=\"8\" xoffset=\"0\" yoffset=\"0\" xadvance=\"8\"/>");
		var prefab = Prefab<cBMP_Text>("drifting_num");
		prefab.GetComponent<cBMP_Text>().Text_Atlas_Doc = new TextAsset(
			"<font><common lineHeight=\"8\" base=\"8\" scaleW=\"64\" scaleH=\"64\" pages=\"1\"/><chars>" + chars + "</chars></font>");
		return prefab.transform;
	}

	public static cPool Pools()
	{
		var go = Inactive("Pool");
		var pool = go.AddComponent<cPool>();
		foreach (var name in new[] { "Bullet_Pool", "Enemy_Pool", "Man_Pool", "Ore_Pool", "Effect_Pool", "Mis_Pool", "Sound_Pool" })
			Child<SpawnPool>(pool, name);
		go.SetActive(true);
		return pool;
	}

	// Border rect x -600..600, y -340..340; trash rect x -800..800, y -500..500; spawn point x 700;
	// start (-700, 0), ready (-300, 0). The main camera rides on it, shaken by cShakeCamera.
	public static cBorder Border(bool stopped = false)
	{
		var go = Inactive("Border");
		var border = go.AddComponent<cBorder>();
		border.Stop_When_Start = stopped;
		Child<Transform>(border, "Spwan_Trans", 700f);
		Child<Transform>(border, "trash_up", 0f, 500f); Child<Transform>(border, "trash_down", 0f, -500f);
		Child<Transform>(border, "trash_left", -800f); Child<Transform>(border, "trash_right", 800f);
		Child<Transform>(border, "border_top", 0f, 340f); Child<Transform>(border, "border_down", 0f, -340f);
		Child<Transform>(border, "border_left", -600f); Child<Transform>(border, "border_right", 600f);
		Child<Transform>(border, "readyPos", -300f); Child<Transform>(border, "startPos", -700f);
		var cam = Child<Camera>(border, "Main Camera");
		cam.orthographicSize = 360f;
		cam.gameObject.AddComponent<cShakeCamera>();
		cam.transform.localPosition = new Vector3(0f, 0f, -1000f);
		Camera.main = cam;
		go.SetActive(true);
		return border;
	}

	// A sector 400 wide (markers at ±200), with plain props (cBlock).
	// The end sector is the ending (cEnding).
	public static cSector Sector(cSector.Sector_Type type, int[] weights = null, int props = 0, float x = 0f)
	{
		var go = Inactive(type + "_Sector");
		go.transform.position = new Vector3(x, 0f, 0f);
		var sector = type == cSector.Sector_Type.end ? go.AddComponent<cEnding>() : go.AddComponent<cSector>();
		sector.Sector_T = type;
		sector.Difficulty_Weight = weights ?? new[] { 1, 1, 1, 1, 1, 1 };
		Child<Transform>(sector, "sectorLeft", -200f);
		Child<Transform>(sector, "secotrRight", 200f);
		for (int i = 0; i < props; i++) Child<cBlock>(sector, "prop" + i);
		go.SetActive(true);
		return sector;
	}

	// The music player, which boss time fades to the boss track.
	public static cBGM BGM()
	{
		var go = Inactive("BGM");
		go.AddComponent<AudioSource>();
		var bgm = go.AddComponent<cBGM>();
		bgm.Data_Array = new[] { new cBGM.Clip_Data { Clip = new AudioClip("boss", 60f) } };
		go.SetActive(true);
		return bgm;
	}

	public static cAchievement_HUD HUD()
	{
		var go = Inactive("Achievement_HUD");
		go.AddComponent<Animation>().AddClip(new AnimationClip("ach_in"), "ach_in");
		var hud = go.AddComponent<cAchievement_HUD>();
		Child<UISprite>(hud, "ach_icon");
		Child<UILabel>(hud, "ach_title");
		go.SetActive(true);
		return hud;
	}

	public static cHealth Health()
	{
		var go = Inactive("Health");
		var health = go.AddComponent<cHealth>();
		Child<UISprite>(health, "sprite");
		health.Unit_Preab = Prefab<UISprite>("unit");
		go.SetActive(true);
		return health;
	}

	// The UI root: its camera (UI units are pixels), the controls, labels, panels and tutorial parts.
	public static cPlayUI PlayUI(float deadWait = 0f)
	{
		var go = Inactive("UI Root");
		var ui = go.AddComponent<cPlayUI>();
		ui.Dead_Wait_Time = deadWait;
		ui.Ability_Button = new[] { FreezeButton() };
		ui.Adjust_UI = new Transform[0];
		Child<Camera>(ui, "Camera").orthographicSize = 360f;
		var control = Child<Transform>(ui, "control");
		Child<Transform>(Child<UIEventListener>(control, "Move_Button", -500f, -250f), "stick");
		Child<UIEventListener>(control, "Right_Button", 500f, -250f);
		foreach (var name in new[] { "Panel_Pause", "Ability_Button_Pos", "PC_Ability_Pos", "right_finger", "move_finger", "ab_finger", "crosshair" })
			Child<Transform>(ui, name);
		foreach (var name in new[] { "Score", "ore_num", "Time", "Amp", "boss_name", "Ending_Text", "Tutorial_Text" })
			Child<UILabel>(ui, name);
		Child<UISlider>(ui, "Boss_Health");
		var death = Child<Animation>(ui, "Panel_Death");
		death.AddClip(new AnimationClip("death_in"), "death_in");
		foreach (var name in new[] { "Title", "DeathScore_Num", "DeathScore_NR", "DeathOre_Num", "DeathOre_NR", "DeathTime_Num", "DeathTime_NR",
			"DeathAmp_Num", "DeathAmp_NR", "DeathKill_Num", "DeathKill_NR", "spend" })
			Child<UILabel>(death, name);
		foreach (var name in new[] { "Button_Menu", "Button_Retry", "FB_Button_Death", "TT_Button_Death" })
			Child<UIButton>(death, name);
		ui.OK_Buton = Child<Transform>(death, "Button_OK").gameObject;
		ui.OK_Buton.SetActive(false);
		go.SetActive(true);
		return ui;
	}

	// The first ability slot's button: freeze, with its countdown label, sound and effect.
	static GameObject FreezeButton()
	{
		var go = Prefab<UIButton>("Freeze_Button");
		go.AddComponent<AudioSource>();
		var button = go.AddComponent<cFreeze_Button>();
		button.Freeze_Time = 1f;
		button.Effect = Prefab<ParticleSystem>("freeze_effect").GetComponent<ParticleSystem>();
		Child<UILabel>(button, "count");
		return go;
	}

	// The fly spawner with one plain fly prefab.
	public static cFlySpawner FlySpawner()
	{
		var fly = EngineHost.CreatePrefab("fly");
		fly.AddComponent<Rigidbody2D>().isKinematic = true;
		fly.AddComponent<cFly>().Hit_Renderer = new SpriteRenderer[0];
		Child<ParticleSystem>(fly.transform, "engine");
		var go = Inactive("Fly_Spawner");
		var spawner = go.AddComponent<cFlySpawner>();
		spawner.Fly_Prefab = new[] { fly.transform };
		go.SetActive(true);
		return spawner;
	}

	// The helicopter: body, rotor (blade tips left and right), tail, weapon point and effects; it owns
	// no rear gun nor tractor device (levels -1), so only its weapon prefab is copied.
	public static cPlayer Helicopter()
	{
		var data = cWB_GM.WB_GM_Instance.PlayerData;
		data.ItemLevel[7] = data.ItemLevel[8] = -1;
		var go = Inactive("Player");
		go.layer = Player;
		go.AddComponent<Rigidbody2D>();
		go.AddComponent<CircleCollider2D>().radius = 20f;
		go.AddComponent<AudioSource>();
		var player = go.AddComponent<cPlayer>();
		player.Work_Within_Border = false;
		player.Power = 1f;
		player.Untouch_Time = 2f;
		player.Min_Move_Sence = 0.1f;
		player.WeaponPrefab = new[] { EngineHost.CreatePrefab("MG") };
		player.Hit_Sound = new[] { new AudioClip("hit", 0.3f) };
		player.Die_Sound = new AudioClip("die", 1f);
		player.Hit_Renderer = new SpriteRenderer[0];
		player.Burn_Prefab = Prefab<ParticleSystem>("burn").transform;
		player.Exp_Prefab = Prefab<cBasic>("exp").transform;
		player.HP_Num_Prefab = EngineHost.CreatePrefab("hp_num").transform;
		Child<ParticleSystem>(player, "down_flame");
		Child<ParticleSystem>(player, "engine_effect");
		Child<AudioSource>(player, "body");
		Child<Transform>(player, "tail_rotor");
		Child<Transform>(player, "tail_rotor_base");
		Child<Transform>(player, "weapon_point", 30f);
		Child<SpriteRenderer>(Child<Transform>(player, "dir"), "dir_sprite");
		var rotorGo = Child<AudioSource>(player, "main_rotor").gameObject;
		var rotor = rotorGo.AddComponent<cMainRotor>();
		rotor.Normal_Rotor_Speed = 1000f; rotor.Min_Rotor_Speed = 500f; rotor.Max_Rotor_Speed = 1500f;
		rotor.Max_Rotate_Accelerate = 5f;
		rotor.Flesh_Layer = 1 << Flesh;
		Child<Transform>(rotor, "sprite");
		Child<Transform>(rotor, "left", -40f, 20f);
		Child<Transform>(rotor, "right", 40f, 20f);
		go.SetActive(true);
		return player;
	}
}
