/*
 * One gun barrel of a turret that fires when cTurrent.Fire calls it. It emits a muzzle flash,
 * plays its recoil animation and launches a pooled bullet from its "fire_point" child along that
 * point's up axis. Bullet prefab, speed and sorting layer all come from m_Parent.
 */
using UnityEngine;

public class cTurrent_Barrel : cBasic
{
    public cTurrent m_Parent;

    private Transform m_Fire_Point;
    private ParticleSystem m_Fire_Effect;

    protected override void Awake()
    {
        base.Awake();

        m_Fire_Point = DalnetraTool.GetChildTransform(gameObject, "fire_point");
        m_Fire_Effect = DalnetraTool.GetChildComponent<ParticleSystem>(gameObject, "fire_effect");

        // The flash draws on "building" at order 20, while bullets are set to order 22 on the
        // tower's layer.
        m_Fire_Effect.renderer.sortingLayerName = "building";
        m_Fire_Effect.renderer.sortingOrder = 20;
    }

    public void Fire()
    {
        m_Fire_Effect.Emit(3);

        // Restarts the barrel's default animation, stopping anything else playing on it.
        animation.Play(PlayMode.StopAll);

        Transform l_Bullet = cWB_GM.WB_GM_Instance.Bullet_Pool.Spawn(m_Parent.Bullet_Prefab, m_Fire_Point.position, m_Fire_Point.rotation);
        l_Bullet.rigidbody2D.velocity = m_Fire_Point.up * m_Parent.Bullet_Speed;
        l_Bullet.renderer.sortingLayerName = m_Parent.Tower_SpriteRenderer.sortingLayerName;
        l_Bullet.renderer.sortingOrder = 22;

        audio.Play();
    }
}
