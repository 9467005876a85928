// Plain stand-in for the Android native plug-in (ads, billing, social); no real service is reached.
using System.Collections.Generic;

/// <summary>
/// A native message box, only recorded; clear Created between tests.
/// </summary>
public class AndroidMessage {
	public static readonly List<AndroidMessage> Created = new List<AndroidMessage>();

	public string title;
	public string message;

	public static AndroidMessage Create(string title, string message){
		AndroidMessage msg = new AndroidMessage{ title = title, message = message };
		Created.Add(msg);
		return msg;
	}
}

/// <summary>
/// Native dialogs, only recorded; clear Shown between tests.
/// </summary>
public class AndroidNative {
	public static readonly List<AndroidMessage> Shown = new List<AndroidMessage>();

	public static void showMessage(string title, string message){
		Shown.Add(new AndroidMessage{ title = title, message = message });
	}
}
