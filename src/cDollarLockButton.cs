/*
 * Unlocks this hangar button when the lowest bit of Cash_Unlock is set, hiding both the lock
 * sprite and the click target.
 */
using UnityEngine;

public class cDollarLockButton : cHangerLockButton 
{
	public override void StateCheck ()
	{
		base.StateCheck();

		bool is_unlock = false;

		if(((ulong)cWB_GM.WB_GM_Instance.Cash_Unlock & 1ul)  == 1ul)
		{
			is_unlock = true;
		}

		Unlock = is_unlock;
		
		m_Lock.enabled = !is_unlock;
		
		m_Click_Trans.gameObject.SetActive(!is_unlock);
	}
}
