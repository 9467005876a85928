// The start: plays the engine's part for the first scene's game manager, runs some frames, quits
// (so OnDestroy saves) and prints the player data it started from and the data saved.
using System;
using System.IO;
using UnityEngine;

static class Program
{
	static int Main(string[] args)
	{
		if (args.Length != 1) { Console.Error.WriteLine("usage: Example <save folder>"); return 2; }
		Directory.CreateDirectory(args[0]);
		EngineHost.Reset();
		EngineHost.PersistentDataPath = Path.GetFullPath(args[0]);

		var overlay = new GameObject("Debug_Text");
		overlay.SetActive(false);
		overlay.AddComponent<EasyString>().Show = false;
		overlay.SetActive(true);

		var go = new GameObject("WB_GM");
		go.SetActive(false);
		var temp = go.AddComponent<cTempPlayerData>();
		temp.FirstTimePlay = true;
		temp.Ore = 500;
		temp.ItemLevel = new int[9];
		var gm = go.AddComponent<cWB_GM>();
		gm.NeedLoad = true;
		gm.NeedSave = true;
		AddChild<ParticleSystem>(go, "sparkle_S");
		foreach (var name in new[] { "MG_Hit_Sound", "Window_Break_Sound", "Door_Close_Sound", "Door_Open_Sound" })
			AddChild<AudioSource>(go, name);
		go.SetActive(true);

		Print("started from", gm.PlayerData);
		EngineHost.Step(30);
		gm.PlayerData.Ore += 25;
		gm.PlayerData.TotalFlight += 1.5;
		Application.Quit();
		EngineHost.Step();

		var saved = (cPlayerData)new System.Xml.Serialization.XmlSerializer(typeof(cPlayerData))
			.Deserialize(File.OpenRead(Path.Combine(args[0], "PlayerData.xml")));
		Print("saved", saved);
		return EngineHost.Errors.Count == 0 ? 0 : 1;
	}

	static void AddChild<T>(GameObject parent, string name) where T : Component
	{
		var child = new GameObject(name);
		child.transform.parent = parent.transform;
		child.AddComponent<T>();
	}

	static void Print(string what, cPlayerData data)
	{
		Console.WriteLine(what + ": ore " + data.Ore + ", high score " + data.HighScore + ", total flight " + data.TotalFlight
			+ ", weapon " + data.WeaponIndex + ", item levels " + string.Join(" ", data.ItemLevel));
	}
}
