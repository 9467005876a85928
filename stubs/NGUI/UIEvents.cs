// Small working replacement for NGUI's UIEventListener and UICamera as the game calls them; not NGUI.
using UnityEngine;

/// <summary>
/// Forwards the touch events NGUI's UICamera sends to an object (OnClick, OnPress, OnDrag) to the
/// delegates the game sets. The host raises a touch as NGUI would: it sets UICamera.currentCamera
/// and UICamera.currentTouch, then calls these methods or sends these messages to the object.
/// A touch does not reach an inactive object nor one whose UIButton is disabled.
/// </summary>
public class UIEventListener : MonoBehaviour {
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);
	public delegate void VectorDelegate(GameObject go, Vector2 delta);

	public VoidDelegate onClick;
	public BoolDelegate onPress;
	public VectorDelegate onDrag;

	public void OnClick(){
		if(onClick != null && UICamera.Reaches(gameObject)) onClick(gameObject);
	}

	public void OnPress(bool isPressed){
		if(onPress != null && UICamera.Reaches(gameObject)) onPress(gameObject, isPressed);
	}

	public void OnDrag(Vector2 delta){
		if(onDrag != null && UICamera.Reaches(gameObject)) onDrag(gameObject, delta);
	}
}

/// <summary>
/// Only the current touch's state, which the game reads inside press and drag handlers. The host
/// sets both before raising an event; they are static and outlive a world reset.
/// </summary>
public class UICamera : MonoBehaviour {
	public class MouseOrTouch {
		/// <summary>Screen position in pixels.</summary>
		public Vector2 pos;
	}

	public static Camera currentCamera;
	public static MouseOrTouch currentTouch = new MouseOrTouch();

	/// <summary>Whether a touch can reach go: it is active and has no disabled UIButton.</summary>
	public static bool Reaches(GameObject go){
		if(go == null || !go.activeInHierarchy) return false;
		UIButton button = go.GetComponent<UIButton>();
		return button == null || button.isEnabled;
	}
}
