/*
 * Blinks a sprite between two colours on a sine wave. The owning building supplies the colours,
 * speed and threshold through SetBeacon, and each setup gives the beacon its own random starting
 * phase.
 */
using UnityEngine;

public class cBeacon : cFixObj
{
    public Color Dark;
    public Color Bright;

    SpriteRenderer m_SpriteRenderer;

    float m_fRadian;
    public float FlashSpeed;
    public float DarkPart;

    void Awake()
    {
        m_SpriteRenderer = GetComponentInChildren<SpriteRenderer>();
    }

    public override void FixObjInit()
    {
        base.FixObjInit();

        m_fRadian = Random.Range(0, 1f);
    }

    public void SetBeacon(Color dark, Color bright, float speed, float darkPart)
    {
        Dark = dark;
        Bright = bright;
        FlashSpeed = speed;
        DarkPart = darkPart;
    }

    void Update()
    {
        if (cWB_GM.Freeze) return;

        m_fRadian += Time.deltaTime * FlashSpeed;

        // The beacon is dark while the sine is above DarkPart, so with DarkPart 0.5 it is dark
        // from π/6 to 5π/6, which is a third of each cycle.
        if (Mathf.Sin(m_fRadian) > DarkPart)
        {
            m_SpriteRenderer.color = Dark;
        }
        else
        {
            m_SpriteRenderer.color = Bright;
        }
    }
}
