/*
 * Moves a pooled brick along a spawner's sampled curve each physics step, looping back to the
 * start (or to the end when reversed) once the curve runs out. A spawner hands it the curve
 * through one of the SetPath overloads, which also place it. Until then, or while the spawner is
 * not ready, the brick stays still. The wheel child turns smoothly to follow the path direction.
 */
using UnityEngine;

public class cBrick : cBasic
{
    Transform m_Wheel_Trans;
    sCurve_Point_Data[] m_Curve_data;
    int m_iWP_Index;
    Vector3 m_Ideal_Pos;
    Vector3 m_Ideal_Forward;
    Vector3 m_Ideal_Up;
    cBrickSpawner m_Spawner;

    protected override void Awake()
    {
        base.Awake();

        m_Wheel_Trans = DalnetraTool.GetChildTransform(gameObject, "wheel");
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();

        // Bricks come from a pool and are not children of the sector, so they go back once their
        // spawner is switched off. A brick with no spawner yet waits for SetPath.
        if (m_Spawner != null && !m_Spawner.gameObject.activeInHierarchy)
        {
            Base_Despawn();
        }

        if (m_bIsFrozen || m_Spawner == null || !m_Spawner.Init_Ok) return;

        if (m_Curve_data != null)
        {
            if (!m_Spawner.Reverse)
            {
                // A false return from the move helper is treated as the end of the lap.
                if (cBezier_Curve_Maker.Move_Alone_Curve(m_Curve_data, m_Spawner.Floating_Speed, ref m_iWP_Index, ref m_Ideal_Pos, ref m_Ideal_Forward, ref m_Ideal_Up, Time.fixedDeltaTime, false, null))
                {
                    rigidbody2D.MovePosition(m_Ideal_Pos);

                    // Each step closes a share of 10 × the fixed step of the gap (0.2 at a 0.02 s
                    // step), so the wheel eases round bends rather than snapping.
                    m_Wheel_Trans.rotation = Quaternion.Lerp(m_Wheel_Trans.rotation, Quaternion.LookRotation(Vector3.forward, m_Ideal_Forward), 10f * Time.fixedDeltaTime);
                }
                else
                {
                    // The transform and the body are both set to the first point so the brick
                    // restarts the lap there at once.
                    m_iWP_Index = 0;
                    transform.position = m_Curve_data[m_iWP_Index].Pos;
                    rigidbody2D.MovePosition(m_Curve_data[m_iWP_Index].Pos);
                    m_Ideal_Pos = m_Curve_data[m_iWP_Index].Pos;
                }
            }
            else
            {
                if (cBezier_Curve_Maker.Move_Reverse_Curve(m_Curve_data, m_Spawner.Floating_Speed, ref m_iWP_Index, ref m_Ideal_Pos, ref m_Ideal_Forward, ref m_Ideal_Up, Time.fixedDeltaTime, false, null))
                {
                    rigidbody2D.MovePosition(m_Ideal_Pos);

                    m_Wheel_Trans.rotation = Quaternion.Lerp(m_Wheel_Trans.rotation, Quaternion.LookRotation(Vector3.forward, m_Ideal_Forward), 10f * Time.fixedDeltaTime);
                }
                else
                {
                    // Reversed bricks restart from the last point instead.
                    m_iWP_Index = m_Curve_data.Length - 1;
                    transform.position = m_Curve_data[m_iWP_Index].Pos;
                    rigidbody2D.MovePosition(m_Curve_data[m_iWP_Index].Pos);
                    m_Ideal_Pos = m_Curve_data[m_iWP_Index].Pos;
                }
            }
        }
    }

    /// <summary>
    /// Places the brick at the first point for a positive speed or at the last point for a negative
    /// one. A speed of zero stores the curve but leaves the position and index untouched.
    /// </summary>
    public void SetPath(cBrickSpawner spawner, sCurve_Point_Data[] curve)
    {
        m_Spawner = spawner;
        m_Curve_data = curve;

        if (spawner.Floating_Speed > 0)
        {
            transform.position = curve[0].Pos;
            rigidbody2D.MovePosition(curve[0].Pos);
            m_Ideal_Pos = curve[0].Pos;
            m_iWP_Index = 0;
        }
        else if (spawner.Floating_Speed < 0)
        {
            transform.position = curve[curve.Length - 1].Pos;
            rigidbody2D.MovePosition(curve[curve.Length - 1].Pos);
            m_Ideal_Pos = curve[curve.Length - 1].Pos;
            m_iWP_Index = curve.Length - 1;
        }
    }

    /// <summary>
    /// The index must lie within the curve, and the brick starts at that waypoint.
    /// </summary>
    public void SetPath(cBrickSpawner spawner, sCurve_Point_Data[] curve, int index)
    {
        m_Spawner = spawner;
        m_Curve_data = curve;

        transform.position = curve[index].Pos;
        rigidbody2D.MovePosition(curve[index].Pos);
        m_Ideal_Pos = curve[index].Pos;
        m_iWP_Index = index;
    }

    /// <summary>
    /// The spawner passes a running length along the curve here. Go_To fills the index, ideal
    /// position and directions for that point, and the brick is then moved to it.
    /// </summary>
    public void SetPath(cBrickSpawner spawner, sCurve_Point_Data[] curve, float point)
    {
        m_Spawner = spawner;
        m_Curve_data = curve;

        cBezier_Curve_Maker.Go_To(m_Curve_data, point, ref m_iWP_Index, ref m_Ideal_Pos, ref m_Ideal_Forward, ref m_Ideal_Up);

        transform.position = m_Ideal_Pos;
        rigidbody2D.MovePosition(m_Ideal_Pos);
    }
}
