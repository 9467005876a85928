/*
 * Inspector-set starting values. GetPlayerData copies them into a fresh cPlayerData, and ItemLevel
 * goes into a new array so the two objects do not share it.
 */
using UnityEngine;

public class cTempPlayerData : MonoBehaviour {
	
	public bool FirstTimePlay;
	public int Ore;
	public int WeaponIndex;
	public int AbilityIndex;
	public int[] ItemLevel;
	
	public cPlayerData GetPlayerData() {
		cPlayerData data = new cPlayerData();
		data.FirstTimePlay = FirstTimePlay;
		data.Ore = Ore;
		data.WeaponIndex = WeaponIndex;
		data.AbilityIndex = AbilityIndex;
		data.ItemLevel = new int[ItemLevel.Length];
		ItemLevel.CopyTo(data.ItemLevel, 0);
		return data;
	}
}
