/*
 * Moves the object each unfrozen physics step by Speed times fixedDeltaTime, in local space.
 */
using UnityEngine;

/// <summary>
/// 漂流类，用于实现敌人类物体的漂浮效果
/// </summary>
public class cDrifting : cBasic
{
	public Vector2 Speed;   /**< 漂浮速度 */

	protected override void FixedUpdate ()
	{
		base.FixedUpdate ();
		if(m_bIsFrozen) {
			return;
		}
		transform.Translate((Vector3)(Speed * Time.fixedDeltaTime));
	}
}
