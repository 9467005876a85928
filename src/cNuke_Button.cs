/*
 * Button whose Push always runs the base cooldown push, then releases a nuke only while the player
 * exists, is alive and the game is not ending.
 */
using UnityEngine;

public class cNuke_Button : cCD_Button {

	public		Transform				Nuke_Exp_Prefab;

	public override void Push (){

		base.Push ();
		if( cWB_GM.WB_GM_Instance.Player == null || cWB_GM.WB_GM_Instance.Player.HP <= 0 || cWB_GM.WB_GM_Instance.Ending_Flag ){

			return;
		}

		cWB_GM.WB_GM_Instance.Player.Release_Nuke( Nuke_Exp_Prefab );
	}
}
