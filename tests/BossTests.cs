using UnityEngine;
using Xunit;

public class BossTests : GameTest
{
	static AudioClip Clip(string name) { return new AudioClip(name, 1f); }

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
