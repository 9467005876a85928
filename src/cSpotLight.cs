/*
 * Sways a light sprite back and forth around a random base angle. Each setup randomly shows or
 * hides the light and rolls new sway settings.
 */
using UnityEngine;

public class cSpotLight : cFixObj
{
    float m_fRadian;
    float m_fSpeed = 1;

    float m_fMaxAngle = 20;
    float m_fAngle;

    float m_fBaseAngle;

    SpriteRenderer m_SpriteRenderer;

    void Awake()
    {
        m_SpriteRenderer = GetComponentInChildren<SpriteRenderer>();
    }

    public override void FixObjInit()
    {
        base.FixObjInit();
        
        int int_Rand = Random.Range(0, 2);

        if (int_Rand == 1)
        {
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }

        m_fRadian = 0;

        // The integer ranges exclude their top value, giving a base angle of -35 to 34 and a sway
        // of 5 to 19 degrees. The speed ranges from 0.5 to 2.
        SetSpotLight(Random.Range(-35, 35), Random.Range(5, 20), Random.Range(0.5f, 2f));
    }

    void Update()
    {
        if (cWB_GM.Freeze) return;

        m_fRadian += Time.deltaTime * m_fSpeed;

        // With a base of 10 and a sway of 15, the angle swings between -5 and 25.
        m_fAngle = m_fBaseAngle + m_fMaxAngle * Mathf.Sin(m_fRadian);

        m_SpriteRenderer.transform.localRotation = Quaternion.AngleAxis(m_fAngle, -m_SpriteRenderer.transform.forward);
    }

    public void SetSpotLight(float angle, float maxAngle, float speed)
    {
        m_fBaseAngle = angle;
        m_fMaxAngle = maxAngle;
        m_fSpeed = speed;
    }
}
