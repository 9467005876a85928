/*
 * Gives windows a random tint and the normal sprite at setup. Upside-down or floating windows may
 * also arm their jump detector, which later calls Jump to break the glass and spawn a man.
 */
using UnityEngine;

[ExecuteInEditMode]
public class cWindow : cFixObj
{
    SpriteRenderer m_SpriteRender;
    cJump_Detect m_cJump_Detect;
    float m_fTrigger_Dis;
    bool m_bFloating;

    public float Trigger_Dis
    {
        get
        {
            return m_fTrigger_Dis;
        }
    }

    public bool Floating
    {
        set
        {
            m_bFloating = value;
        }
    }

    void Awake()
    {
        m_SpriteRender = GetComponent<SpriteRenderer>();
        m_cJump_Detect = GetComponent<cJump_Detect>();

        m_cJump_Detect.enabled = false;
    }

    public override void FixObjInit()
    {
        base.FixObjInit();

        if (cWB_GM.WB_GM_Instance == null) return;

        m_SpriteRender.sprite = cWB_GM.WB_GM_Instance.Window_Normal;

        Color col_Rendom = Color.Lerp(cWB_GM.WB_GM_Instance.WindowColor0, cWB_GM.WB_GM_Instance.WindowColor1, Random.Range(0f, 1f));

        m_SpriteRender.color = col_Rendom;

        // Each setup rolls anew, so a window reused from an earlier setup keeps no jumper.
        m_cJump_Detect.enabled = false;

        // Only windows turned more than 150 degrees from up, or marked floating, can hold a
        // jumper.
        if (Vector2.Angle(Vector2.up, transform.up) > 150 || m_bFloating)
        {
            // With a Jump_Chance of 0.1, difficulty 2 gives 0.3. Difficulty 5 would give 0.6 but
            // is capped at 0.5.
            float float_Chance = Mathf.Clamp(cWB_GM.WB_GM_Instance.Jump_Chance * (cWB_GM.WB_GM_Instance.Difficulty + 1), 0, 0.5f);

            m_cJump_Detect.enabled = DalnetraTool.Chance(float_Chance);

            // The distance is 0.5 to 1.5 times the manager's setting.
            m_fTrigger_Dis = cWB_GM.WB_GM_Instance.Window_Detect_Dis * Random.Range(0.5f, 1.5f);
        }

    }

    public void Jump()
    {
        m_SpriteRender.sprite = DalnetraTool.PickOne(cWB_GM.WB_GM_Instance.Window_Broken_Array, null);

        cWB_GM.WB_GM_Instance.SpawnMan(transform.position, 1, 120f);

        cWB_GM.WB_GM_Instance.Play_Window_Break_Sound();
    }
}
