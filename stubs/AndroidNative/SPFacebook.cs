// Plain stand-in for the Android native plug-in (ads, billing, social); no real service is reached.
using System.Collections.Generic;

public class FacebookUserInfo {
	/// <summary>
	/// Does nothing: there is no picture to load.
	/// </summary>
	public void LoadProfileImage(FacebookProfileImageSize size){}
}

/// <summary>
/// Facebook with nobody logged in: Init answers facebook_inited, every post answers post_failed.
/// </summary>
public class SPFacebook : SA_Singleton<SPFacebook> {
	private FacebookUserInfo m_UserInfo = new FacebookUserInfo();	public FacebookUserInfo userInfo{get{return m_UserInfo;}}
	private List<FacebookUserInfo> m_FriendsList = new List<FacebookUserInfo>();	public List<FacebookUserInfo> friendsList{get{return m_FriendsList;}}
	public bool IsLoggedIn{get{return false;}}

	public void Init(){ dispatch("facebook_inited"); }

	public void PostWithAuthCheck(string toId = "", string link = "", string linkName = "", string linkCaption = "", string linkDescription = "", string picture = "", string actionName = "", string actionLink = "", string reference = ""){
		dispatch("post_failed");
	}

	public void PostImage(string caption, UnityEngine.Texture2D image){ dispatch("post_failed"); }
}
