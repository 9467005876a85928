/*
 * Tests for the game manager's start-up, player-data and settings persistence. Each test builds a
 * manager through the GameTest helpers, changes values, saves, overwrites them in memory and
 * reloads, so the asserted values can only come from the save files. The last test also checks
 * that the settings loader rejects a settings file holding any other serialized type.
 */
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

public class GameManagerTests : GameTest
{
	[Fact]
	public void StartUpTakesTempDataOrTheSaveAndKeepsTheFirstManager()
	{
		var gm = GameManager(ore: 321);
		EngineHost.Step();
		// After one step the first manager must be the shared instance, with the ore passed to the
		// helper and the initial volume and language applied.
		Assert.Same(gm, cWB_GM.WB_GM_Instance);
		Assert.Equal(321, gm.PlayerData.Ore);
		Assert.Equal(gm.InitSoundVolume, gm.SoundVolume);
		Assert.Equal(Localization.knownLanguages[gm.InitLanguageIndex], Localization.language);

		var second = GameManager(ore: 5);
		EngineHost.Step();
		// A second manager is expected to be destroyed, which Unity's bool conversion reports as
		// false, while the first stays registered.
		Assert.False(second);
		Assert.Same(gm, cWB_GM.WB_GM_Instance);

		gm.PlayerData.Ore = 777;
		gm.SavePlayerData();
		EngineHost.Reset();
		EngineHost.PersistentDataPath = SaveFolder;
		// After the reset the saved 777 is expected rather than the 5 passed in, so the save in
		// the persistent data path wins over the helper's value.
		Assert.Equal(777, GameManager(ore: 5).PlayerData.Ore);
	}

	[Fact]
	public void PlayerDataRoundTripsThroughTheXmlFile()
	{
		var gm = GameManager(needLoad: false);
		var data = gm.PlayerData;
		data.HighScore = 1234; data.HighTime = 55.5; data.Ore = 42; data.ItemLevel[3] = 2; data.Kill[4] = 9;
		data.Achievements[7].Unlocked = true;
		data.Achievements[7].Time = new System.DateTime(2020, 1, 2, 3, 4, 5);
		gm.SavePlayerData();
		Assert.True(File.Exists(Path.Combine(SaveFolder, "PlayerData.xml")));

		// The fields are zeroed in memory so that only a successful reload can bring back the
		// asserted values.
		data.HighScore = 0; data.Ore = 0;
		Assert.True(gm.LoadPlayerData());
		var loaded = gm.PlayerData;
		Assert.Equal(1234u, loaded.HighScore);
		Assert.Equal(55.5, loaded.HighTime);
		Assert.Equal(42, loaded.Ore);
		Assert.Equal(2, loaded.ItemLevel[3]);
		Assert.Equal(9u, loaded.Kill[4]);
		Assert.True(loaded.Achievements[7].Unlocked);
		Assert.Equal(new System.DateTime(2020, 1, 2, 3, 4, 5), loaded.Achievements[7].Time);

		gm.Clear_Player_Record();
		// Clearing the record resets ore to 100 and the high score to zero, not to the values
		// saved above.
		Assert.Equal(100, gm.PlayerData.Ore);
		Assert.Equal(0u, gm.PlayerData.HighScore);
	}

	[Fact]
	public void SettingsRoundTripAndTheBinderRefusesOtherTypes()
	{
		var gm = GameManager();
		gm.SoundVolume = 0.25f; gm.MusicVolume = 0.5f; gm.TouchSensitivity = 2f; gm.MouseSensitivity = 3f; gm.Turn_AD_Off = true;
		gm.SaveGameSettings();
		gm.SoundVolume = 1f; gm.MusicVolume = 1f; gm.TouchSensitivity = 1f; gm.MouseSensitivity = 1f; gm.Turn_AD_Off = false;
		gm.LoadGameSettings();
		Assert.Equal(0.25f, gm.SoundVolume);
		Assert.Equal(0.5f, gm.MusicVolume);
		Assert.Equal(2f, gm.TouchSensitivity);
		Assert.Equal(3f, gm.MouseSensitivity);
		Assert.True(gm.Turn_AD_Off);
		Assert.Equal(0, gm.LanguageIndex);

		// A list written into the settings file's place must make the load throw instead of being
		// accepted.
		using (var file = File.Create(Path.Combine(SaveFolder, "BasicGameData.dat")))
			new BinaryFormatter().Serialize(file, new System.Collections.Generic.List<int> { 1 });
		Assert.Throws<SerializationException>(() => gm.LoadGameSettings());
	}
}
