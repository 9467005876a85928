// The start: plays the engine's part for a whole session. It sets the layers, registers the menu and play
// scenes (Scenes.cs), loads the menu and runs frames, feeding a fixed session of touches and keys: Start;
// the helicopter's entry; fire held with the crosshair on the flies the first sectors call, their ore
// pulled in by the tractor; a crash (key C); the death panel; back to the menu; quit. It prints what the
// game wrote: the HUD, its announcements, the death panel and the player data saved in the save folder.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	static Animation s_Hud;
	static int s_Announced, s_PlayFrames;

	public static int Main(string[] args)
	{
		if (args.Length != 1) { Console.Error.WriteLine("usage: Example <save folder>"); return 2; }
		Directory.CreateDirectory(args[0]);
		EngineHost.Reset();
		EngineHost.PersistentDataPath = Path.GetFullPath(args[0]);
		Scenes.Layers();
		EngineHost.RegisterScene("menu", Scenes.Menu);
		EngineHost.RegisterScene("play", Scenes.Play);
		EngineHost.LoadLevel("menu");
		var gm = cWB_GM.WB_GM_Instance;
		Print("started from", gm.PlayerData);
		Frames(30);

		Console.WriteLine("menu: Start");
		cCover.Instance.StartButton();
		Frames(600, () => EngineHost.LoadedLevel == "play");
		var player = gm.Player;
		Frames(200, () => Vector3.Distance(player.transform.position, gm.GetReadyPos()) < 0.01f);
		Console.WriteLine("play: the helicopter is at the ready position after " + s_PlayFrames * 0.02f + " s; fire held");
		var fire = GameObject.Find("Right_Button").GetComponent<UIEventListener>();
		fire.OnPress(true);
		for (int i = 0; i < 1000; i++) { Aim(gm, fire); Frames(1); }
		fire.OnPress(false);
		Console.WriteLine("play: fire released; the tractor pulls in the ore left");
		Frames(300, () => gm.Ore_Pool.GetComponentsInChildren<cOre>().Length == 0);
		Console.WriteLine("play: key C");
		EngineHost.PressKey(KeyCode.C);
		var panel = GameObject.Find("Panel_Death").GetComponent<Animation>();
		Frames(600, () => panel.Played.Count > 0);
		Console.WriteLine("death panel: " + Label(panel, "Title") + "; score " + Mark(panel, "DeathScore") + ", time " + Mark(panel, "DeathTime")
			+ ", amp " + Mark(panel, "DeathAmp") + ", ore " + Mark(panel, "DeathOre") + ", kills " + Mark(panel, "DeathKill")
			+ (Part<UILabel>(panel, "spend").enabled ? "; enough ore for an upgrade" : ""));

		Console.WriteLine("death panel: Menu");
		cCover.Instance.LoadMenu();
		Frames(60);
		Console.WriteLine("menu: the cover opens (" + string.Join(", ", cCover.Instance.animation.Played) + "); Quit");
		var menu = GameObject.Find("Menu");
		EngineHost.Send(menu, "Click_Quit_Button", menu);
		Frames(10);

		using (var file = File.OpenRead(Path.Combine(args[0], "PlayerData.xml")))
			Print("saved", (cPlayerData)new System.Xml.Serialization.XmlSerializer(typeof(cPlayerData)).Deserialize(file));
		foreach (var error in EngineHost.Errors) Console.Error.WriteLine(error);
		return EngineHost.Ended && EngineHost.Errors.Count == 0 ? 0 : 1;
	}

	// Steps frames (until the condition holds), printing the HUD's labels every 2 s of play and what the
	// HUD announced (the title it shows; several in one frame show the last).
	static void Frames(int count, Func<bool> until = null)
	{
		for (int i = 0; i < count && !EngineHost.Ended && (until == null || !until()); i++)
		{
			EngineHost.Step();
			var ui = cWB_GM.WB_GM_Instance ? cWB_GM.WB_GM_Instance.PlayerUI : null;
			if (!ui) { s_Hud = null; continue; }
			if (!s_Hud) { s_Hud = GameObject.Find("Achievement_HUD").GetComponent<Animation>(); s_Announced = s_PlayFrames = 0; }
			s_PlayFrames++;
			string at = (s_PlayFrames * 0.02f).ToString("0.00") + " s";
			if (s_Hud.Played.Count > s_Announced)
			{
				s_Announced = s_Hud.Played.Count;
				Console.WriteLine("  " + at + "  HUD announces: " + Part<UILabel>(s_Hud, "ach_title").text);
			}
			if (s_PlayFrames % 100 == 0)
				Console.WriteLine("  " + at + "  score " + ui.Score_Label.text + "  time " + ui.Time_Label.text + "  amp " + ui.Amp_Label.text + "  ore " + ui.Ore_Label.text);
		}
	}

	// A drag on the fire button, as a touch would, that puts the crosshair on the nearest fly the gun can hit.
	static void Aim(cWB_GM gm, UIEventListener fire)
	{
		cFly target = null;
		foreach (var fly in gm.Enemy_Pool.GetComponentsInChildren<cFly>())
			if (fly.collider2D.enabled && (!target || fly.transform.position.x < target.transform.position.x)) target = fly;
		if (!target) return;
		Vector2 want = target.transform.position - Camera.main.transform.position;
		fire.OnDrag((want - (Vector2)gm.PlayerUI.Crosshair_Trans.localPosition) / (1f + gm.TouchSensitivity * 5f));
	}

	static T Part<T>(Component root, string name) where T : Component { return DalnetraTool.GetChildComponent<T>(root.gameObject, name); }
	static string Label(Component root, string name) { return Part<UILabel>(root, name).text; }
	static string Mark(Component root, string name) { return Label(root, name + "_Num") + (Part<UILabel>(root, name + "_NR").enabled ? " (new record)" : ""); }

	static void Print(string what, cPlayerData data)
	{
		var unlocked = new System.Collections.Generic.List<string>();
		for (int i = 0; i < data.Achievements.Length; i++) if (data.Achievements[i].Unlocked) unlocked.Add(Localization.Get("Ach_Title_" + i));
		Console.WriteLine(what + ": ore " + data.Ore + "; best score " + data.HighScore + ", flight " + data.HighTime.ToString("0.00") + ", amp " + data.HighAmp
			+ ", ore " + data.HighOre + ", kills " + data.HighKill + "; total score " + data.TotalScore + ", flight " + data.TotalFlight.ToString("0.00")
			+ ", ore " + data.TotalOre + ", crashes " + data.TotalCrash + ", kills " + data.TotalKill + "; achievements: " + string.Join(", ", unlocked));
	}
}
