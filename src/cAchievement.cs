/*
 * Shows one achievement slot. Each time the object is enabled it reads the player's achievement
 * record at DataIndex. An unlocked record shows its localized icon, its time and possibly a new
 * marker; a locked one shows the lock icon with both labels hidden.
 */
using UnityEngine;

public class cAchievement : MonoBehaviour 
{
	public int DataIndex;

	private UISprite m_Icon;
	private UILabel m_New;
	private UILabel m_Time;

	void Awake()
	{
		m_Icon = DalnetraTool.GetChildComponent<UISprite>(gameObject, "icon");
		m_New = DalnetraTool.GetChildComponent<UILabel>(gameObject, "new");
		m_Time = DalnetraTool.GetChildComponent<UILabel>(gameObject, "time");
		
		// Both labels start hidden, and OnEnable turns them on only for unlocked entries.
		m_New.enabled = false;
		m_Time.enabled = false;
	}

	void OnEnable()
	{
		if(cWB_GM.WB_GM_Instance != null)
		{
			AchievementData data = cWB_GM.WB_GM_Instance.PlayerData.Achievements[DataIndex];
			
			if(data.Unlocked)
			{
				string KEY = "Ach_Title_" + DataIndex;
				
				m_Icon.spriteName = Localization.Get(KEY);
				
				if(data.New)
				{
					m_New.enabled = true;
				}
				else
				{
					m_New.enabled = false;
				}
				
				m_Time.enabled = true;
				m_Time.text = data.Time.ToString();
			}
			else
			{
				m_Icon.spriteName = "lock";
				
				m_New.enabled = false;
				
				m_Time.enabled = false;
			}
		}
	}
}
