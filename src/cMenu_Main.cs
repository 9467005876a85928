/*
 * Main menu. It keeps a static instance, shows the banner on Start and tells the banner control it
 * is on the menu scene. The quit handler removes the banner before quitting, and the share buttons
 * forward to cWB_GM.
 */
using UnityEngine;

public class cMenu_Main : MonoBehaviour
{
    private static cMenu_Main m_Instance = null;
    public static cMenu_Main Instance
    {
        get
        {
            return m_Instance;
        }
    }

    private void Awake()
    {
        m_Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        cWB_GM.WB_GM_Instance.Open_Banner();
        cBanner_Control.Instance.Which_Scene = cBanner_Control.Show_Scene.Menu_Scene;
    }

    private void Click_Quit_Button( GameObject go )
    {
        cWB_GM.WB_GM_Instance.Destroy_Banner();
        Application.Quit();
    }

    public void Click_FB_Button()
    {
        cWB_GM.WB_GM_Instance.PostWithAuthCheck();
    }

    public void Click_TT_Button()
    {
        cWB_GM.WB_GM_Instance.PostImage_TT();
    }
}
