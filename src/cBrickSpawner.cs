/*
 * At each setup, copies Speed into the speed the bricks read, may flip the direction at random,
 * and samples the curve. It draws the curve in the line renderer if one is present, then spawns
 * BrickAmt bricks spaced evenly along the curve's length.
 */
using UnityEngine;

public class cBrickSpawner : cFixObj
{
    public Transform Brick_Prefab;
    public int BrickAmt = 1;
    public float Speed;
    public bool Maybe_Reverse;
    float m_fTimer;

    float m_fLength;

    float m_fFloating_Speed;
    float m_fGap_Point;
    
    bool m_bReverse;

    cBezier_Curve_Maker m_Curve;
    LineRenderer m_LineRenderer;

    public float Floating_Speed
    {
        get
        {
            return m_fFloating_Speed;
        }
    }

    public int MyProperty { get; set; }

    public bool Reverse
    {
        get
        {
            return m_bReverse;
        }
    }

    void Awake()
    {
        m_Curve = GetComponentInChildren<cBezier_Curve_Maker>();
        m_LineRenderer = GetComponent<LineRenderer>();
    }

    public override void  FixObjInit()
    {
        base.FixObjInit();

        m_fFloating_Speed = Speed;

        // Without Maybe_Reverse the direction flag is left as it was.
        if (Maybe_Reverse)
        {
            if (DalnetraTool.Chance(50))
            {
                m_bReverse = true;
            }
            else
            {
                m_bReverse = false;
            }
        }

        m_Curve.Get_WP();

        if (m_LineRenderer)
        {
            m_LineRenderer.SetVertexCount(m_Curve.Data_Array.Length);

            for (int i = 0; i < m_Curve.Data_Array.Length; i++)
            {
                m_LineRenderer.SetPosition(i, m_Curve.Data_Array[i].Pos);
            }
        }

        // The length is measured once and reused by later setups, so the curve is taken to stay
        // the same.
        if (m_fLength == 0)
        {
            m_fLength = cBezier_Curve_Maker.Count_Length(m_Curve.Data_Array);
        }

        m_fGap_Point = 0;
        // With a length of 100 and 4 bricks, the gap is 25 and the bricks go to 25, 50, 75 and
        // 100.
        float float_Gap = m_fLength / BrickAmt;

        for (int i = 0; i < BrickAmt; i++)
        {
            m_fGap_Point += float_Gap;
            Transform trans_Brick = cWB_GM.WB_GM_Instance.Mis_Pool.Spawn(Brick_Prefab);
            cBrick cs_Brick = trans_Brick.GetComponent<cBrick>();
            cs_Brick.SetPath(this, m_Curve.Data_Array, m_fGap_Point);
        }
    }
}
