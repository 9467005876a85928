/*
 * Each frame, despawns this object through its cBasic component once it is outside the trash rect,
 * either on any side or only past the left edge.
 */
using UnityEngine;

/// <summary>
/// 对象池回收类
/// </summary>
public class cRecycle : MonoBehaviour {
	
	public enum Border{
		all,
		left,
	}
	
	public Border Trash_Border;
	
	// Update is called once per frame
	void Update () {
		bool bIsOutToEdge = false;
		if(Trash_Border == Border.all) {
			if(!cWB_GM.WB_GM_Instance.GetTrashRect().Contains(transform.position)) {
				bIsOutToEdge = true;
			}
		} else if(Trash_Border == Border.left) {
			// Left mode checks x alone, so objects above, below or to the right of the rect stay
			// spawned.
			if(transform.position.x <= cWB_GM.WB_GM_Instance.GetTrashRect().xMin) {
				bIsOutToEdge = true;
			}
		}
		if(bIsOutToEdge) {
			GetComponent<cBasic>().Base_Despawn();
		}
	}
}
