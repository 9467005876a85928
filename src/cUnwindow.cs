/*
 * Gives a plain window a random colour between the manager's two window colours at each setup, and
 * skips this when no game manager exists.
 */
using UnityEngine;

public class cUnwindow : cFixObj
{
    SpriteRenderer m_SpriteRender;

    void Awake()
    {
        m_SpriteRender = GetComponent<SpriteRenderer>();
    }

    public override void FixObjInit()
    {
        base.FixObjInit();

        if (cWB_GM.WB_GM_Instance == null) return;

        Color col_Rendom = Color.Lerp(cWB_GM.WB_GM_Instance.WindowColor0, cWB_GM.WB_GM_Instance.WindowColor1, Random.Range(0f, 1f));

        m_SpriteRender.color = col_Rendom;
    }
}
