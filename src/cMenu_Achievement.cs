/*
 * Clears the New mark on every achievement and saves, and does nothing when no game manager
 * instance exists.
 */
using UnityEngine;

public class cMenu_Achievement : MonoBehaviour
{
    public void Achievement_Back()
    {
        if( cWB_GM.WB_GM_Instance != null )
        {
            for( int i = 0; i < cWB_GM.WB_GM_Instance.PlayerData.Achievements.Length; i++ )
            {
                cWB_GM.WB_GM_Instance.PlayerData.Achievements[i].New = false;
            }
            cWB_GM.WB_GM_Instance.SavePlayerData();
        }
    }
}
