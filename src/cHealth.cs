/*
 * Builds a row of health unit sprites, one per FinalMAxHP point, and updates them as health
 * changes. Awake removes the "sprite" child, registers itself with the game manager through
 * SetHealth, then creates the units; Change_Health then sets each unit's look.
 */
using UnityEngine;


public class cHealth : MonoBehaviour {

	public GameObject Unit_Preab;
	private UISprite[] m_Unit_UISprite;
	private UISprite m_UISprite;

	void Awake () {

		m_UISprite = DalnetraTool.GetChildComponent< UISprite >( gameObject, "sprite" );
		Destroy( m_UISprite.gameObject );

		cWB_GM.WB_GM_Instance.SetHealth( this );

		m_Unit_UISprite = new UISprite[ cWB_GM.WB_GM_Instance.PlaySetting.FinalMAxHP ];

		for( int i = 0; i < cWB_GM.WB_GM_Instance.PlaySetting.FinalMAxHP; ++i ) {
			
			Transform new_unit = ( NGUITools.AddChild( gameObject, Unit_Preab ) ).transform;
			Vector3 pos = Vector3.zero;
			// Units sit 30 local units apart along x, so unit i is placed at x = 30 * i.
			pos.x = 30 * i;
			new_unit.localPosition = pos;
			m_Unit_UISprite[ i ] = new_unit.GetComponent< UISprite >();
		}
	}

	/// <summary>
	/// Slots below HP show "armor", slots from HP up to MaxHP show "armor_frame", and slots at or
	/// past MaxHP are hidden; e.g. HP 2 and MaxHP 3 with 5 slots gives armor, armor, frame, hidden,
	/// hidden.
	/// </summary>
	public void Change_Health( int HP, int MaxHP ) {

		for( int i = 0; i < m_Unit_UISprite.Length; ++i ) {

			if( i < MaxHP ) {

				m_Unit_UISprite[ i ].enabled = true;

				if( i < HP ) {

					m_Unit_UISprite[ i ].spriteName = "armor";
				} else {

					m_Unit_UISprite[ i ].spriteName = "armor_frame";
				}
			} else {

				m_Unit_UISprite[ i ].enabled = false;
			}
		}
	}
}
