/*
 * Turns its tower toward the crosshair every physics step. While fire is held, it spawns bullets
 * from the pool at FPS shots per second with a small random spread.
 */
using UnityEngine;

public class cRear_Gun : cBasic
{
    public Transform Bullet_Prefab;
    public float FPS;
    float m_fTimer;
    Transform m_Tower_Trans;
    
    protected override void Awake()
    {
        base.Awake();
        m_Tower_Trans = DalnetraTool.GetChildTransform(gameObject, "tower");
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();

        if (m_bIsFrozen) return;

        // The default direction avoids handing LookRotation a zero vector when the crosshair sits
        // on the gun.
        Vector2 vec2_FacingDir = new Vector2(0, 1);

        if (cWB_GM.WB_GM_Instance.Crosshair_Pos != transform.position)
        {
            vec2_FacingDir = cWB_GM.WB_GM_Instance.Crosshair_Pos - transform.position;
        }

        m_Tower_Trans.rotation = Quaternion.LookRotation(Vector3.forward, vec2_FacingDir);

        // The timer runs down every step whether or not the gun fires, so the first shot after a
        // pause goes out at once.
        m_fTimer -= Time.fixedDeltaTime;

        if (cWB_GM.WB_GM_Instance.Fire)
        {
            Fire();
        }
    }

    void Fire()
    {
        if (m_fTimer > 0) return;

        audio.Play();
        
        // With an FPS of 4, the next shot waits 0.25 s.
        m_fTimer = 1 / FPS;

        Vector2 vec2_FacingDir = new Vector2(0, 1);

        if (cWB_GM.WB_GM_Instance.Crosshair_Pos != transform.position)
        {
            vec2_FacingDir = cWB_GM.WB_GM_Instance.Crosshair_Pos - transform.position;
        }

        Quaternion quat_Rot = Quaternion.LookRotation(Vector3.forward, vec2_FacingDir);
        // Turns the shot by up to 1.25 degrees either way.
        quat_Rot *= Quaternion.AngleAxis(Random.Range(-1.25f, 1.25f), Vector3.forward);

        cWB_GM.WB_GM_Instance.Bullet_Pool.Spawn(Bullet_Prefab, transform.position, quat_Rot);
    }
}
