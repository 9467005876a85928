/*
 * Keeps one persistent banner object across scene loads. It requests a banner from MoreGamers at
 * start and again every RefreshTime seconds, and the event handlers store the received texture and
 * click URL. OnGUI draws the texture as a clickable area at the rectangle for the current scene.
 * Update also tells the game manager to show or hide its banner, based on the scene, the hangar
 * and the ad-off flag.
 */
using UnityEngine;
using MG;
using MG.Enums;
using MG.Events;
using MG.Utils;


public class cBanner_Control : MonoBehaviour 
{
	private static cBanner_Control m_Instance;
	
	public enum Show_Scene
	{
		none,
		Menu_Scene,
		Play_Scene
	}
	
	public Show_Scene Which_Scene;
	
	public Rect Pos_Menu_Scene;
	
	public Rect Pos_Play_Scene;

	public float RefreshTime;

	private float m_fTimer;

	[SerializeField]
	private bool m_debug = false;
	
	private string m_URLToOpen = null;
	private Texture2D m_bannerTexture = null;
	
	
	private static bool instanceCreated = false;
	public static cBanner_Control Instance
	{
		get
		{
			return m_Instance;
		}
	}
	
	void Awake()
	{
		// A copy created by a later scene load destroys itself, so only the first instance stays
		// alive and is returned by Instance.
		if(instanceCreated)
		{
			Destroy(gameObject);
			return;
		}
		else
		{
			DontDestroyOnLoad(gameObject);
			instanceCreated = true;
		}
		
		m_Instance = this;
	}
	
	void OnEnable()
	{
		MoreGamers.OnBannerReceived += OnBannerReceivedHandler;
		MoreGamers.OnBannerFailedToLoad += OnBannerFailedToLoadHandler;
	}
	
	void OnDisable()
	{
		MoreGamers.OnBannerReceived -= OnBannerReceivedHandler;
		MoreGamers.OnBannerFailedToLoad -= OnBannerFailedToLoadHandler;
	}
	
	void Start()
	{
		m_fTimer = RefreshTime;

		MoreGamers.Instance.banner(BannerSize.DEFAULT);
	}

	void Update()
	{
		if(Which_Scene == Show_Scene.Menu_Scene)
		{
			// && binds tighter than ||, so the banner hides when the hangar exists and is active,
			// or when ads are turned off.
			if(cHangar.Instance != null && cHangar.Instance.gameObject.activeSelf || cWB_GM.WB_GM_Instance.Turn_AD_Off)
			{
				cWB_GM.WB_GM_Instance.Hide_Banner();
			}
			else
			{
				cWB_GM.WB_GM_Instance.Show_Banner();
			}
		}
		else if(Which_Scene == Show_Scene.none)
		{
			cWB_GM.WB_GM_Instance.Hide_Banner();
		}
		
		// Refreshing stops in the none scene or with ads off; the last texture stays stored.
		if(Which_Scene == Show_Scene.none || cWB_GM.WB_GM_Instance.Turn_AD_Off)
			return;
		
		m_fTimer -= Time.deltaTime;
		
		if(m_fTimer <= 0f)
		{
			MoreGamers.Instance.banner(BannerSize.DEFAULT);

			m_fTimer = RefreshTime;
		}	
	}
	
	void OnGUI()
	{
		if(m_bannerTexture == null || cWB_GM.WB_GM_Instance.Turn_AD_Off)
		{
			return;
		}
		
		if(Which_Scene == Show_Scene.Menu_Scene)
		{
			GUI.DrawTexture(Pos_Menu_Scene, m_bannerTexture);
			
			// An invisible button over the same rectangle makes the drawn texture clickable.
			if (GUI.Button(Pos_Menu_Scene, string.Empty, new GUIStyle()))
			{
				Application.OpenURL(m_URLToOpen);
			}
		}
		else if(Which_Scene == Show_Scene.Play_Scene)
		{
			GUI.DrawTexture(Pos_Play_Scene, m_bannerTexture);
			
			if (GUI.Button(Pos_Play_Scene, string.Empty, new GUIStyle()))
			{
				Application.OpenURL(m_URLToOpen);
			}
		}
	}
	
	void OnBannerReceivedHandler(object sender, EventBannerArgs args)
	{
		if(m_debug) Debug.Log("Banner received: " + args.ClickURL);
		
		m_URLToOpen = args.ClickURL;
		
		m_bannerTexture = args.Image;
	}
	
	void OnBannerFailedToLoadHandler(object sender, System.EventArgs args)
	{	
		if(m_debug) Debug.Log("Banner failed to load");
		
	}
}
