// Plain stand-in for the MoreGamers banner SDK; no ad server is reached.
using UnityEngine;

namespace MG.Events {
	/// <summary>
	/// A received banner: its picture and the address a click opens.
	/// </summary>
	public class EventBannerArgs : System.EventArgs {
		private string m_ClickURL;	public string ClickURL{get{return m_ClickURL;}}
		private Texture2D m_Image;	public Texture2D Image{get{return m_Image;}}

		public EventBannerArgs(string clickURL, Texture2D image){
			m_ClickURL = clickURL;
			m_Image = image;
		}
	}
}
