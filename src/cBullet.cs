/*
 * Damages the cHitable it touches, passing a hit point found by linecast. It then returns to its
 * pool unless No_Disappear_When_Hit is set.
 */
using UnityEngine;

/// <summary>
/// 子弹类，用于对敌人造成伤害，它有伤害值和指定层
/// </summary>
public class cBullet : cBasic
{
	public int Damage; /**< 伤害点数 */
	public LayerMask Target_Layer; /**< 造成伤害的层，用于与子弹碰撞的cHitable对象GameObject的层比较 */
	public bool No_Disappear_When_Hit;
	
	public override void When_Despawn ()
	{
		base.When_Despawn ();
		// A bullet despawned while frozen is unfrozen, so it comes back from the pool moving.
		if(IsFrozen) {
			Freeze(cWB_GM.Ability_Freeze, false);
		}
	}
	
	protected virtual void OnTriggerEnter2D(Collider2D other) {
		
		cHitable hitable = null;
		// The rigidbody's object is checked first, so hits on child colliders of a compound body
		// reach the parent's cHitable.
		if(other.attachedRigidbody != null) {
			hitable = other.attachedRigidbody.GetComponent<cHitable>();
		} else {
			hitable = other.GetComponent<cHitable>();	
		}
		if(hitable) {
			//Get the hit point
			RaycastHit2D rayhit2d = Physics2D.Linecast(transform.position, other.transform.position, Target_Layer);
			hitable.BulletHit(this, rayhit2d);
		}
	
		// This runs even when no cHitable was found, so any trigger stops a bullet that is allowed
		// to disappear.
		if(!No_Disappear_When_Hit) {
			Base_Despawn();
		}
	}
}
