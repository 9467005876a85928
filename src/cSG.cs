/*
 * Shotgun weapon: each shot fans Head_Num pellets evenly across Spread_Angle, shakes the camera
 * and flashes, then blocks further shots until Ready is called. Pump_Shell plays the pump sound
 * and throws a spent shell backwards from the shell point.
 */
using UnityEngine;

public class cSG : cWeapon
{
    public Transform Bullet_Prefab;
    public Transform Shell_Case_Prefab;
    public int Head_Num = 5;
    public float Spread_Angle = 20;
    public float Fire_Rate = 1.3f;
    public AudioClip Pump_Clip;
    public AudioClip Shot_Clip;
    ParticleSystem m_Gun_Fire_Particle;
    Transform m_Fire_Point_Trans;
    Transform m_Shell_Point_Trans;
    bool m_bReady_To_Fire = true;

    protected override void Awake()
    {
        base.Awake();
        
        m_Fire_Point_Trans = DalnetraTool.GetChildTransform(gameObject, "fire_point");
        m_Gun_Fire_Particle = DalnetraTool.GetChildComponent<ParticleSystem>(gameObject, "gunfire");
        m_Shell_Point_Trans = DalnetraTool.GetChildTransform(gameObject, "shell_point");
        m_Gun_Fire_Particle.renderer.sortingLayerName = "weapon";
        // The pump animation plays at Fire_Rate times its normal speed.
        animation["SG_Pump"].speed = Fire_Rate;

        
    }

    protected override void Fire()
    {
        base.Fire();

        if (!m_bReady_To_Fire) return;

        audio.clip = Shot_Clip;
        audio.Play();

        cWB_GM.WB_GM_Instance.ShakeCamera_Min();

        // With 5 pellets over 20 degrees, the angles are -10, -5, 0, 5 and 10.
        float float_StartAngle = -Spread_Angle / 2;

        for (int i = 0; i < Head_Num; i++)
        {
            Quaternion quat_Rot = m_Fire_Point_Trans.rotation;
            quat_Rot *= Quaternion.AngleAxis(float_StartAngle, Vector3.forward);

            cWB_GM.WB_GM_Instance.Bullet_Pool.Spawn(Bullet_Prefab, m_Fire_Point_Trans.position, quat_Rot);

            float_StartAngle += Spread_Angle / (Head_Num - 1);
        }

        // Stopping first makes the animation restart from its beginning even if it is still
        // playing.
        animation.Stop();
        animation.Play();

        // Only Ready sets this flag back, so shots are blocked until then.
        m_bReady_To_Fire = false;

        m_Gun_Fire_Particle.Emit(1);
    }

    void Pump_Shell()
    {
        audio.clip = Pump_Clip;
        audio.Play();

        Transform trans_Shell = cWB_GM.WB_GM_Instance.Bullet_Pool.Spawn(Shell_Case_Prefab, m_Shell_Point_Trans.position, Quaternion.identity);

        trans_Shell.GetComponent<cBasic>().DestroyTime(Random.Range(0.8f, 1.2f));

        Vector2 vec2_Velocity = Vector2.zero;

        if (cWB_GM.WB_GM_Instance.Player != null)
        {
            vec2_Velocity = cWB_GM.WB_GM_Instance.Player.rigidbody2D.velocity;
        }

        // The shell keeps the player's velocity and gains a backward kick of 100 to 300 on x, so
        // it trails behind while the player moves.
        vec2_Velocity.x += Random.Range(-100f, -300f);

        trans_Shell.rigidbody2D.velocity = vec2_Velocity;

        // Gives the shell a spin of up to 450 degrees per second in either direction.
        trans_Shell.rigidbody2D.angularVelocity = Random.Range(-450, 450);
    }

    void Ready()
    {
        m_bReady_To_Fire = true;
    }
}
