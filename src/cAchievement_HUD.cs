/*
 * Shows a pop-up for an unlocked achievement or a new high score. Awake finds its icon and title
 * children and registers with cWB_GM.WB_GM_Instance when one exists. Each message restarts the
 * animation.
 */
using UnityEngine;

public class cAchievement_HUD : cBasic {
	
	private UISprite m_Icon;
	private UILabel m_Title;
	
	protected override void Awake() {
		base.Awake();
		
		m_Icon = DalnetraTool.GetChildComponent<UISprite>(gameObject, "ach_icon");
		m_Title = DalnetraTool.GetChildComponent<UILabel>(gameObject, "ach_title");
		
		if(cWB_GM.WB_GM_Instance != null) {
			cWB_GM.WB_GM_Instance.SetHUD(this);
		}
	}
	
	public void Unlock(int index) {
		string text = "Ach_Title_" + index;
			
		// Icon sprite name and title both come from one localized key; for example, index 3 reads
		// Ach_Title_3 for both.
		m_Icon.spriteName = Localization.Get(text);
		m_Title.text = Localization.Get(text);
		// Stopping first makes a new message restart the animation even while the previous one is
		// still playing.
		animation.Stop();
		animation.Play();
	}
	
	public void NewHigh(string text) {
		m_Icon.spriteName = "GJ";
		m_Title.text = Localization.Get(text);
		animation.Stop();
		animation.Play();
	}
}
