// Plain stand-in for the Android native plug-in (ads, billing, social); no real service is reached.
using System.Collections.Generic;
using UnityEngine;

public interface GoogleMobileAdBanner {
	int id{get;}
	bool IsOnScreen{get;}
	void Show();
	void Hide();
}

/// <summary>
/// A banner that is only shown or hidden; it starts hidden, as no ad is ever loaded into it.
/// </summary>
public class AndroidADBanner : GoogleMobileAdBanner {
	private int m_Id;	public int id{get{return m_Id;}}
	private TextAnchor m_Anchor;	public TextAnchor anchor{get{return m_Anchor;}}
	private GADBannerSize m_Size;	public GADBannerSize size{get{return m_Size;}}
	private bool m_IsOnScreen;	public bool IsOnScreen{get{return m_IsOnScreen;}}

	public AndroidADBanner(int id, TextAnchor anchor, GADBannerSize size){
		m_Id = id;
		m_Anchor = anchor;
		m_Size = size;
	}
	public void Show(){ m_IsOnScreen = true; }
	public void Hide(){ m_IsOnScreen = false; }
}

/// <summary>
/// Ads without an ad server: banners are kept by id, an interstitial loads and shows at once.
/// </summary>
public class AndroidAdMobController : SA_Singleton<AndroidAdMobController> {
	private Dictionary<int, AndroidADBanner> m_Banners = new Dictionary<int, AndroidADBanner>();
	private int m_NextId = 1;
	private string m_BannersUnitID;	public string BannersUnitID{get{return m_BannersUnitID;}}
	private string m_InterstisialsUnitID;	public string InterstisialsUnitID{get{return m_InterstisialsUnitID;}}
	private GADInAppResolution? m_InAppResolution;	public GADInAppResolution? InAppResolution{get{return m_InAppResolution;}}

	public void Init(string ad_unit_id){ m_BannersUnitID = ad_unit_id; }
	public void SetInterstisialsUnitID(string ad_unit_id){ m_InterstisialsUnitID = ad_unit_id; }
	public void RecordInAppResolution(GADInAppResolution resolution){ m_InAppResolution = resolution; }

	public GoogleMobileAdBanner CreateAdBanner(TextAnchor anchor, GADBannerSize size){
		AndroidADBanner banner = new AndroidADBanner(m_NextId++, anchor, size);
		m_Banners[banner.id] = banner;
		return banner;
	}

	/// <summary>
	/// The banner of that id if it exists and was not destroyed, else null.
	/// </summary>
	public GoogleMobileAdBanner GetBanner(int id){
		AndroidADBanner banner;
		return m_Banners.TryGetValue(id, out banner) ? banner : null;
	}

	public void DestroyBanner(int id){
		AndroidADBanner banner;
		if(!m_Banners.TryGetValue(id, out banner)) return;
		banner.Hide();
		m_Banners.Remove(id);
	}

	public void LoadInterstitialAd(){ dispatch("on_interstitial_ad_loaded"); }

	public void ShowInterstitialAd(){
		dispatch("on_interstitial_ad_opened");
		dispatch("on_interstitial_ad_closed");
	}
}
