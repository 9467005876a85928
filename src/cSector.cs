/*
 * Drives one level segment through its life. Awake registers the sector with the game manager by
 * type and hides every type but first until spawned. Once enabled, the sector sets up its props a
 * few per physics step and asks for the next sector when its right edge reaches the spawn line.
 * After that edge leaves through the trash area, it ends its props in batches and turns itself
 * off. Ready is true while the sector is inactive.
 */
using UnityEngine;

public class cSector : cBasic
{
    public int[] Difficulty_Weight;

    public bool Ready
    {
        get
        {
            return m_bReady;
        }
    }

    public float Centor_Dis
    {
        get
        {
            return m_Centor_Dis;
        }
    }

    public enum Sector_Type
    {
        normal,
        first,
        boss,
        end
    }

    public Sector_Type Sector_T;
    bool m_bPass_Spwan_Trans;

    float m_Centor_Dis;

    Transform m_Left_Trans;
    Transform m_Right_Trans;

    cFixObj[] m_FixObj_Array;

    int m_iInit_Index;
    int m_iEnd_Index;
    int m_iInit_Speed = 5;
    int m_iEnd_Speed = 10;

    bool m_bReady = true;

    protected override void Awake()
    {
        base.Awake();

        m_Left_Trans = DalnetraTool.GetChildTransform(gameObject, "sectorLeft");
        m_Right_Trans = DalnetraTool.GetChildTransform(gameObject, "secotrRight");

        // Holds the distance from the sector's pivot to its left edge marker.
        m_Centor_Dis = Mathf.Abs(transform.position.x - m_Left_Trans.position.x);

        // The props are collected once in Awake, so the list is fixed for the sector's lifetime.
        m_FixObj_Array = GetComponentsInChildren<cFixObj>();

        if (Sector_T == Sector_Type.normal)
        {
            cWB_GM.WB_GM_Instance.Add_Sector(this);

            gameObject.SetActive(false);
        }
        else if (Sector_T == Sector_Type.boss)
        {
            cWB_GM.WB_GM_Instance.Boss_Sector = this;

            gameObject.SetActive(false);
        }
        else if (Sector_T == Sector_Type.end)
        {
            cWB_GM.WB_GM_Instance.End_Sector = this;

            gameObject.SetActive(false);
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // These reset on every enable so a reused sector asks for a successor again and repeats
        // setup and teardown from the first prop.
        m_bPass_Spwan_Trans = false;

        m_bReady = false;

        m_iInit_Index = 0;
        m_iEnd_Index = 0;
    }

    protected override void OnDisable()
    {
        m_bReady = true;
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();

        if (m_bIsFrozen) return;

        if (m_iInit_Index < m_FixObj_Array.Length)
        {
            // Sets up five props per step, so 12 props take three steps, as 5, 5 and 2.
            for (int i = 0; i < m_iInit_Speed; i++)
			{
                m_FixObj_Array[m_iInit_Index].FixObjInit();

                m_iInit_Index++;

                if (m_iInit_Index >= m_FixObj_Array.Length) break;
			}
        }

        if (cWB_GM.WB_GM_Instance == null) return;

        if (!m_bPass_Spwan_Trans)
        {
            if (m_Right_Trans.position.x <= cWB_GM.WB_GM_Instance.GetSpawnPos().x)
            {
                // The flag makes the request happen only once per trip.
                m_bPass_Spwan_Trans = true;
                cWB_GM.WB_GM_Instance.SpawnSector();
            }
        }

        if (m_Right_Trans.position.x <= cWB_GM.WB_GM_Instance.GetTrashRect().xMin)
        {
            if (m_iEnd_Index < m_FixObj_Array.Length)
            {
                // Ends ten props per step, so the same 12 props end in two steps before the sector
                // turns off.
                for (int i = 0; i < m_iEnd_Speed; i++)
                {
                    m_FixObj_Array[m_iEnd_Index].FixObjEnd();

                    m_iEnd_Index++;

                    if (m_iEnd_Index >= m_FixObj_Array.Length)
                    {
                        gameObject.SetActive(false);
                        break;
                    }
                }
            }
            // A sector with no props has nothing to end and turns off at once.
            else gameObject.SetActive(false);
        }
    }
}
