/*
 * Serializable save records. cPlayerData holds best results, lifetime totals, current ore and
 * selections, per-item levels, kill counters and per-achievement flags.
 */
using System;
using UnityEngine;

[Serializable]
public class AchievementData {
	public bool Unlocked;
	public bool New;
	public DateTime Time;
}

[Serializable]
public class cPlayerData {
	public uint HighScore;
	public double HighTime;
	public float HighAmp;
	public uint HighOre;
	public uint HighKill;
	public int Ore;
	public int WeaponIndex;
	public int AbilityIndex;
	public int[] ItemLevel;
	public AchievementData[] Achievements;
	public uint TotalScore;
	public double TotalFlight;
	public uint TotalOre;
	public uint TotalCrash;
	public uint TotalKill;
	public bool FirstTimePlay = true;
	/// <summary>
	/// Seventeen kill counters, allocated by the field initializer.
	/// </summary>
	public uint[] Kill = new uint[17];
	
	public cPlayerData() {
		// Forty achievement slots are created and each is filled, so no entry is null after
		// construction.
		Achievements = new AchievementData[40];
		for(int i=0; i<Achievements.Length; ++i) {
			Achievements[i] = new AchievementData();
		}
	}
}
