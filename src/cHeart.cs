/*
 * A draggable pickup that, when absorbed, stops, restores one player HP and despawns.
 */
using UnityEngine;

public class cHeart : cDragable_Item
{
	protected override void Absorb ()
	{
		rigidbody2D.velocity = Vector2.zero;
		rigidbody2D.rotation = 0;
		cWB_GM.WB_GM_Instance.Player.Add_HP(1);
		Base_Despawn();
	}

}
