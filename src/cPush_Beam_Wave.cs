/*
 * A trigger area that pushes anything inside it along its up direction and scrolls a "_Bright"
 * value on its sprite material. The physics trigger callbacks raise m_fFactor and m_Pushing. The
 * next Update uses these to speed up the scroll and enable the audio, then resets them, so the
 * effect lasts only for frames that follow a push.
 */
using UnityEngine;

public class cPush_Beam_Wave : cBasic {
    public float Wave_Speed;
    public float Push_Force;

    SpriteRenderer m_Sprite;

    float m_fBar;
    float m_fFactor;
    bool m_Pushing;

    protected override void Awake()
    {
        base.Awake();
        m_Sprite = DalnetraTool.GetChildComponent<SpriteRenderer>(gameObject, "sprite");
        // Reading m_Sprite.material makes Unity create a per-object material copy. This flag,
        // together with Destroy_Changed_Material, lets that copy be destroyed.
        m_bHave_Change_Material = true;
    }

    public void Wave_Init()
    {
        m_fBar = 0;
        // The audio stays off until an Update that follows a push turns it on.
        audio.enabled = false;
        // freeze during create
        if (m_bIsFrozen)
        {
            Freeze(int.MaxValue, false);
        }
    }

    protected override void Destroy_Changed_Material()
    {
        base.Destroy_Changed_Material();
        Destroy(m_Sprite.material);
    }

    protected override void Update()
    {
        base.Update();
        if (m_bIsFrozen || m_bIsPaused)
        {
            return;
        }

        // The bar drops by Wave_Speed per second when idle and three times faster while pushing.
        // For example, Wave_Speed 0.5 gives 0.5 or 1.5 per second.
        m_fBar -= Time.deltaTime * Wave_Speed * m_fFactor;
        m_Sprite.material.SetFloat("_Bright", m_fBar);
        audio.enabled =m_Pushing;

        m_fFactor = 1;
        m_Pushing = false;

    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (m_bIsFrozen)
        {
            return;
        }

        // The force goes to the other collider's attached rigidbody, scaled by Push_Force along
        // the wave's up axis.
        other.rigidbody2D.AddForce(transform.up * Push_Force, ForceMode2D.Force);
        m_fFactor = 3;
        m_Pushing = true;
    }

    void OnTriggerStay2D(Collider2D other)
    {
        if (m_bIsFrozen)
        {
            return;
        }

        other.rigidbody2D.AddForce(transform.up * Push_Force, ForceMode2D.Force);
        m_fFactor = 3;
        m_Pushing = true;
    }
}
