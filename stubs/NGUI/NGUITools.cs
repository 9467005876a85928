// Small working replacement for NGUITools.AddChild and ActiveAnimation.Play as the game calls them; not NGUI.
using AnimationOrTween;
using UnityEngine;

public static class NGUITools {
	/// <summary>
	/// Instantiates prefab under parent, keeping the prefab's local position, rotation and scale,
	/// and gives the copy the parent's layer.
	/// </summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab){
		GameObject go = UnityEngine.Object.Instantiate(prefab) as GameObject;
		if(go != null && parent != null){
			go.transform.SetParent(parent.transform, false);
			go.layer = parent.layer;
		}
		return go;
	}
}

/// <summary>
/// Plays a clip on an Animation. Clips have no length here, so a disable condition matching the
/// direction deactivates the object at once after Play.
/// </summary>
public class ActiveAnimation : MonoBehaviour {
	private Direction m_Last_Direction = Direction.Reverse;	// so a first Toggle plays forward

	/// <summary>
	/// An inactive object is activated first with EnableThenPlay, played anyway with
	/// IgnoreDisabledState, and left alone (null returned) with DoNothing. Reverse plays the clip
	/// with a negative speed; Toggle plays the other way from this object's last play.
	/// </summary>
	public static ActiveAnimation Play(Animation anim, string clipName, Direction playDirection, EnableCondition enableBeforePlay, DisableCondition disableCondition){
		if(anim == null) return null;
		GameObject go = anim.gameObject;
		if(!go.activeInHierarchy){
			if(enableBeforePlay == EnableCondition.EnableThenPlay) go.SetActive(true);
			else if(enableBeforePlay == EnableCondition.DoNothing) return null;
		}

		ActiveAnimation aa = go.GetComponent<ActiveAnimation>();
		if(aa == null) aa = go.AddComponent<ActiveAnimation>();
		if(playDirection == Direction.Toggle)
			playDirection = aa.m_Last_Direction == Direction.Forward ? Direction.Reverse : Direction.Forward;
		aa.m_Last_Direction = playDirection;

		if(string.IsNullOrEmpty(clipName)){
			anim.Play();
		}else{
			AnimationState state = anim[clipName];
			if(state != null){
				float speed = state.speed < 0f ? -state.speed : state.speed;
				state.speed = playDirection == Direction.Reverse ? -speed : speed;
			}
			anim.Play(clipName);
		}

		if(disableCondition != DisableCondition.DoNotDisable && (int)disableCondition == (int)playDirection)
			go.SetActive(false);
		return aa;
	}
}
