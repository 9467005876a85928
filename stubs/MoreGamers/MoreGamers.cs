// Plain stand-in for the MoreGamers banner SDK; no ad server is reached.
using System;
using MG.Enums;
using MG.Events;

namespace MG {
	/// <summary>
	/// Every banner request fails to load; only a test hands in a banner.
	/// </summary>
	public class MoreGamers {
		private static MoreGamers m_Instance = new MoreGamers();	public static MoreGamers Instance{get{return m_Instance;}}

		public static event EventHandler OnBannerFailedToLoad;
		public static event EventHandler<EventBannerArgs> OnBannerReceived;

		public void banner(BannerSize size){
			EventHandler handler = OnBannerFailedToLoad;
			if(handler != null) handler(m_Instance, EventArgs.Empty);
		}

		/// <summary>
		/// For tests only: raises OnBannerReceived as a loaded banner would.
		/// </summary>
		public static void HandInBanner(EventBannerArgs args){
			EventHandler<EventBannerArgs> handler = OnBannerReceived;
			if(handler != null) handler(m_Instance, args);
		}
	}
}
