// Small working replacement for the NGUI widgets the game calls (UIWidget, UISprite, UILabel, UIButton, UISlider); not NGUI.
using UnityEngine;

/// <summary>
/// Widgets keep only the state the game sets; nothing is drawn. The backing fields are serialized,
/// so an instantiated copy keeps them.
/// </summary>
public class UIWidget : MonoBehaviour {
	[SerializeField]protected Color m_Color = Color.white;
	public Color color{get{return m_Color;} set{m_Color = value;}}
}

public abstract class UIBasicSprite : UIWidget {
	[SerializeField]protected float m_fFillAmount = 1f;
	/// <summary>Clamped to 0..1, as NGUI does.</summary>
	public float fillAmount{get{return m_fFillAmount;} set{m_fFillAmount = value < 0f ? 0f : (value > 1f ? 1f : value);}}
}

public class UISprite : UIBasicSprite {
	[SerializeField]protected string m_SpriteName;
	public string spriteName{get{return m_SpriteName;} set{m_SpriteName = value;}}
}

public class UILabel : UIWidget {
	[SerializeField]protected string m_Text = "";
	/// <summary>Null is kept as an empty text.</summary>
	public string text{get{return m_Text;} set{m_Text = value ?? "";}}
}

/// <summary>
/// A disabled button takes no touches: UIEventListener ignores events on an object whose UIButton
/// is disabled, as NGUI's touch would miss its disabled collider.
/// </summary>
public class UIButton : MonoBehaviour {
	[SerializeField]protected bool m_bIsEnabled = true;
	public bool isEnabled{get{return m_bIsEnabled;} set{m_bIsEnabled = value;}}
}

public class UIProgressBar : MonoBehaviour {
	[SerializeField]protected float m_fValue = 1f;
	/// <summary>Clamped to 0..1, as NGUI does.</summary>
	public float value{get{return m_fValue;} set{m_fValue = value < 0f ? 0f : (value > 1f ? 1f : value);}}
}

public class UISlider : UIProgressBar {}
