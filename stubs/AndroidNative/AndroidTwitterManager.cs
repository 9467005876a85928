// Plain stand-in for the Android native plug-in (ads, billing, social); no real service is reached.
public class AndroidTwitterUserInfo {
	public void LoadProfileImage(){}
	public void LoadBackgroundImage(){}
}

/// <summary>
/// Twitter with nobody signed in: Init answers twitter_inited.
/// </summary>
public class AndroidTwitterManager : SA_Singleton<AndroidTwitterManager> {
	private AndroidTwitterUserInfo m_UserInfo = new AndroidTwitterUserInfo();	public AndroidTwitterUserInfo userInfo{get{return m_UserInfo;}}
	public bool IsAuthed{get{return false;}}

	public void Init(){ dispatch("twitter_inited"); }
}
