using System;
using System.IO;
using UnityEngine;

// Each test starts from an empty world with its own save folder.
public abstract class GameTest : IDisposable
{
	protected readonly string SaveFolder;

	// A bitmap font with the '?' glyph alone, for texts whose glyphs a test does not read.
	protected const string QuestionMarkFont = "<font><common scaleW=\"64\" scaleH=\"64\"/><chars><char id=\"63\" width=\"8\" height=\"8\" xadvance=\"8\"/></chars></font>";

	protected GameTest()
	{
		EngineHost.Reset();
		SaveFolder = Directory.CreateTempSubdirectory("wb_test").FullName;
		EngineHost.PersistentDataPath = SaveFolder;
	}

	// A message that threw fails the test, though the engine (as Unity's) only logged it.
	public void Dispose()
	{
		var errors = new System.Collections.Generic.List<string>(EngineHost.Errors);
		EngineHost.Reset();
		Xunit.Assert.Empty(errors);
		Directory.Delete(SaveFolder, true);
	}

	// Builds a GameObject the way a scene holds it: inactive while its parts are set, then woken.
	protected static GameObject Inactive(string name, Transform parent = null)
	{
		var go = new GameObject(name);
		go.SetActive(false);
		if (parent != null) go.transform.parent = parent;
		return go;
	}

	protected static T Child<T>(GameObject parent, string name) where T : Component
	{
		var go = new GameObject(name);
		go.transform.parent = parent.transform;
		return typeof(T) == typeof(Transform) ? (T)(Component)go.transform : go.AddComponent<T>();
	}

	// The first scene's game manager: cWB_GM with cTempPlayerData and the children Init_Public_Item looks up.
	protected static cWB_GM GameManager(bool needLoad = true, bool needSave = true, int ore = 100)
	{
		DebugOverlay();
		var go = Inactive("WB_GM");
		var temp = go.AddComponent<cTempPlayerData>();
		temp.FirstTimePlay = true;
		temp.Ore = ore;
		temp.WeaponIndex = 0;
		temp.AbilityIndex = 0;
		temp.ItemLevel = new int[9];
		var gm = go.AddComponent<cWB_GM>();
		gm.NeedLoad = needLoad;
		gm.NeedSave = needSave;
		Child<ParticleSystem>(go, "sparkle_S");
		foreach (var name in new[] { "MG_Hit_Sound", "Window_Break_Sound", "Door_Close_Sound", "Door_Open_Sound" })
			Child<AudioSource>(go, name);
		go.SetActive(true);
		return gm;
	}

	// The debug overlay as a release scene holds it: EasyString hidden, so it only keeps the named lines.
	protected static void DebugOverlay()
	{
		var go = Inactive("Debug_Text");
		go.AddComponent<EasyString>().Show = false;
		go.SetActive(true);
	}
}
