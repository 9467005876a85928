using UnityEngine;
using Xunit;

public class BossTests : GameTest
{
	static AudioClip Clip(string name) { return new AudioClip(name, 1f); }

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

	// A sector whose boss marker (cCentor) reaches the border a few steps after the sector comes in, as SpawnSector places it.
	void BossSector()
	{
		var go = Inactive("Sector");
		At("sectorLeft", go.transform, -100); At("secotrRight", go.transform, 3000);
		At("centor", go.transform, -1090).AddComponent<cCentor>();
		var sector = go.AddComponent<cSector>();
		sector.Difficulty_Weight = new[] { 1, 1, 1, 1, 1, 1 };
		go.SetActive(true);
		m_GM.SpawnSector();
	}

	// A spawner in the scene with its boss prefab.
	static T Spawner<T>(System.Action<T> setPrefab) where T : cSpawner
	{
		var go = Inactive(typeof(T).Name);
		setPrefab(go.AddComponent<T>());
		go.SetActive(true);
		return go.GetComponent<T>();
	}

	[Fact]
	public void TheBossMarkerStartsTheBossesOneAfterAnother()
	{
		var border = Round();
		At("spawn_pos", new GameObject("worm_path").transform, 50, 60);
		At("liberty_spawn_pos", null, -70, 80);
		Spawner<cSlingerSpawner>(s => s.Slinger_Prefab = EngineHost.CreatePrefab("slinger").transform);
		Spawner<cWorm_Spawner>(s => s.Worm_Prefab = EngineHost.CreatePrefab("worm").transform);
		Spawner<cLiberty_Spawner>(s => s.Liberty_Prefab = EngineHost.CreatePrefab("liberty").transform);
		BossSector();
		EngineHost.Step(4);
		Assert.Equal(0, Enemy_Pool.transform.childCount);
		EngineHost.Step(4);
		Assert.True(border.Stop);
		Assert.Equal(Vector3.zero, border.transform.position);
		Assert.Equal(new[] { "slinger(Clone)" }, System.Array.ConvertAll(Enemy_Pool.GetComponentsInChildren<Transform>(), x => x.name)[1..]);
		m_GM.Start_Boss();
		m_GM.Start_Boss();
		var spawned = new System.Collections.Generic.List<Transform>();
		foreach (Transform x in Enemy_Pool.transform) spawned.Add(x);
		Assert.Equal(new Vector3(800, 0, 0), spawned[0].position);
		Assert.Equal(new Vector3(50, 60, 0), spawned[1].position);
		Assert.Equal(new Vector3(-70, 80, 0), spawned[2].position);
		Assert.Equal("worm", spawned[1].name.Substring(0, 4));
		Assert.Equal("liberty", spawned[2].name.Substring(0, 7));
	}

	[Fact]
	public void MusicPlaysRandomTracksFollowsTheVolumeAndFadesToTheBossTrack()
	{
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
		EngineHost.LoadLevel("Play");
		Assert.Same(bgm, cBGM.Instance);
		EngineHost.Step(6);
		Assert.True(cBGM.IsPlaying);
		Assert.False(src.loop);
		float clipVolume = src.clip.name == "b" ? 1f : 0.5f;
		Assert.Equal(0.5f * 0.8f * clipVolume, src.volume, 4);
		gm.MusicVolume = 0.25f;
		Assert.Equal(0.25f * 0.8f * clipVolume, src.volume, 4);

		bgm.Fade_Out_To(1, 1f);
		EngineHost.Step(25);
		Assert.Equal(0.25f * 0.8f * clipVolume * 0.5f, src.volume, 2);
		EngineHost.Step(30);
		Assert.Equal("b", src.clip.name);
		Assert.True(src.loop && cBGM.IsPlaying);

		bgm.Stop_BGM();
		EngineHost.Step(10);
		Assert.False(cBGM.IsPlaying);
		bgm.Play_BGM("a", false);
		Assert.Equal("a", src.clip.name);
		Assert.Equal(0.25f * 0.8f * 0.5f, src.volume, 4);
	}
}
