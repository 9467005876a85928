/*
 * A draggable ore pickup. When absorbed, it spawns a number effect at the player, adds Amt ore,
 * and despawns. If the Regular_Ore_Extra bit is set in Cash_Unlock, it adds three times Amt and
 * uses the big effect instead.
 */
using UnityEngine;

public class cOre : cDragable_Item
{
	
	public int Amt;
	public Transform Num_Prefab;
	public Transform Num_Prefab_Big;
	
	protected override void Absorb ()
	{
		base.Absorb ();
		rigidbody2D.velocity = Vector2.zero;
		rigidbody2D.rotation = 0;
		// A nonzero masked value means the bit is set; for example, an Amt of 10 then adds 30 ore.
		ulong unlock = cWB_GM.WB_GM_Instance.Cash_Unlock & (ulong)eCash_Unlock.Regular_Ore_Extra;
		if(unlock == 0) {
			cWB_GM.WB_GM_Instance.Ore_Pool.Spawn(Num_Prefab, cWB_GM.WB_GM_Instance.Player.transform.position, Quaternion.identity);
			cWB_GM.WB_GM_Instance.AddOre(Amt);
		} else {
			cWB_GM.WB_GM_Instance.Ore_Pool.Spawn(Num_Prefab_Big, cWB_GM.WB_GM_Instance.Player.transform.position, Quaternion.identity);
			cWB_GM.WB_GM_Instance.AddOre(Amt * 3);
		}
		Base_Despawn();
	}
}
