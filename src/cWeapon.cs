/*
 * Turns the weapon toward the crosshair at Rotate_Speed degrees per second and snaps once it is
 * within Clamp degrees. It then calls Fire while fire is held, and subclasses supply the shot.
 */
using UnityEngine;

public class cWeapon : cBasic
{
    public float Rotate_Speed;
    public float Clamp;

    protected override void FixedUpdate()
    {
        base.FixedUpdate();

        if (m_bIsFrozen) return;

        if (cWB_GM.WB_GM_Instance.Player.HP <= 0 || cWB_GM.WB_GM_Instance.Ending_Flag) return;

        Vector2 vec2_FacingDir = new Vector2(1, 0);

        if (cWB_GM.WB_GM_Instance.Crosshair_Pos != transform.position)
        {
            vec2_FacingDir = cWB_GM.WB_GM_Instance.Crosshair_Pos - transform.position;
        }

        float float_Ang = Vector2.Angle(transform.right, vec2_FacingDir);
        Vector3 cross = Vector3.Cross(transform.right, vec2_FacingDir);

        if (float_Ang > Clamp)
        {
            // The sign of the cross product shows which way is shorter. At 180 degrees per second
            // and a 0.02 s step, the weapon turns 3.6 degrees per step.
            if (cross.z > 0f)
            {
                transform.rotation *= Quaternion.AngleAxis(-Rotate_Speed * Time.fixedDeltaTime, Vector3.back);
            }
            else if (cross.z < 0f)
            {
                transform.rotation *= Quaternion.AngleAxis(Rotate_Speed * Time.fixedDeltaTime, Vector3.back);
            }
        }
        else
        {
            // Crossing forward with the aim gives the aim turned 90 degrees, so using it as up
            // lays the right axis exactly on the crosshair.
            Vector3 cross2 = Vector3.Cross(transform.forward, vec2_FacingDir);
            transform.rotation = Quaternion.LookRotation(Vector3.forward, cross2);
        }

        if (cWB_GM.WB_GM_Instance.Fire)
        {
            Fire();
        }
    }

    protected virtual void Fire()
    {
        
    }
}
