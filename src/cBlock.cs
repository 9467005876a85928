/*
 * Spins a prop through physics at a speed scaled by difficulty, restoring its starting rotation
 * and rolling a new direction at each setup.
 */
using UnityEngine;

public class cBlock : cFixObj
{
    public float Max_Spin_Speed;

    Quaternion m_Origional_Rotation;
    int m_iSpinDir;

    void Awake()
    {
        m_Origional_Rotation = transform.rotation;
    }

    public override void FixObjInit()
    {
        base.FixObjInit();

        transform.rotation = m_Origional_Rotation;

        // The integer range gives -1, 0 or 1, and zero leaves the block still.
        m_iSpinDir = Random.Range(-1, 2);

    }

    void FixedUpdate()
    {
        if (cWB_GM.Freeze) return;

        if (Max_Spin_Speed != 0)
            rigidbody2D.MoveRotation(rigidbody2D.rotation + Max_Spin_Speed * m_iSpinDir * cWB_GM.WB_GM_Instance.Difficulty * Time.fixedDeltaTime);
    }
}
