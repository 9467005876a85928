/*
 * Styles a building and its beacons at setup. It mirrors itself at random and gives all its
 * beacons one shared colour pair, speed and threshold.
 */
using UnityEngine;

public class cBuilding : cFixObj
{
    cBeacon[] m_Beacon_Array;

    public bool Floating;

    void Awake()
    {
        m_Beacon_Array = GetComponentsInChildren<cBeacon>();

        // Floating windows may hold jumpers even when upright, so each child window is marked
        // here.
        if (Floating)
        {
            cWindow[] window_Array = GetComponentsInChildren<cWindow>();
            
            for (int i = 0; i < window_Array.Length; i++)
            {
                window_Array[i].Floating = true;
            }
        }
    }

    public override void FixObjInit()
    {
        base.FixObjInit();

        if (cWB_GM.WB_GM_Instance == null) return;

        if (DalnetraTool.Chance(0.5f))
        {
            transform.localScale = new Vector3(1, 1, 1);
        }
        else
        {
            transform.localScale = new Vector3(-1, 1, 1);
        }

        // One index picks both colours so that dark and bright stay a matched pair. The bright
        // array needs at least as many entries as the dark one.
        int int_Rand = Random.Range(0, cWB_GM.WB_GM_Instance.BeaconColorDark_Array.Length);
        Color col_Dark = cWB_GM.WB_GM_Instance.BeaconColorDark_Array[int_Rand];
        Color col_Bright = cWB_GM.WB_GM_Instance.BeaconColorBright_Array[int_Rand];
        // With a BeaconSpeed of 2, the speed falls between 1 and 3.
        float float_Speed = Random.Range(cWB_GM.WB_GM_Instance.BeaconSpeed * 0.5f, cWB_GM.WB_GM_Instance.BeaconSpeed * 1.5f);
        float float_DarkPart = Random.Range(-1f, 1f);

        for (int i = 0; i < m_Beacon_Array.Length; i++)
        {
            m_Beacon_Array[i].SetBeacon(col_Dark, col_Bright, float_Speed, float_DarkPart);
        }
    }
}
