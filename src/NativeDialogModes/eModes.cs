/*
 * Two dialog modes: web-view dialog (0) and fast app-switch share (1).
 */
using System.Xml.Serialization;
namespace NativeDialogModes
{
	public enum eModes
	{
		WEBVIEW_DIALOG_MODE=0,
		FAST_APP_SWITCH_SHARE_DIALOG=1
	}
}
