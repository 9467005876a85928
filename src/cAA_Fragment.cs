/*
 * Fragment that moves itself along its up axis each fixed step, linecasting the step ahead before
 * it moves. A fast fragment therefore still stops on targets it would otherwise skip between
 * steps. Example: Speed 600 with a 0.02 s step sweeps 12 units.
 */
using UnityEngine;

public class cAA_Fragment : cBullet {
	public float Speed;
	
	protected override void FixedUpdate() {
		base.FixedUpdate();
		if(m_bIsFrozen || m_bIsPaused) {
			return;
		}
		float step_Dist = Speed * Time.fixedDeltaTime;
		Vector2 step_Vec = transform.up * step_Dist;
		RaycastHit2D r2d = Physics2D.Linecast(transform.position, (Vector2)transform.position + step_Vec, Target_Layer);
		if(r2d.collider != null) {
			cHitable ch = null;
			if(r2d.collider.attachedRigidbody != null) {
				ch = r2d.collider.attachedRigidbody.GetComponent<cHitable>();
			}else {
				ch = r2d.collider.GetComponent<cHitable>();
			}
			// A collider without cHitable does not stop the fragment; it moves on through.
			if(ch != null) {
				ch.BulletHit(this, r2d);
				transform.position = r2d.point;
				m_fDestroyTimer = 0;
				cWB_GM.WB_GM_Instance.Spakle_S.transform.position = transform.position;
				cWB_GM.WB_GM_Instance.Spakle_S.Emit(5);
				Base_Despawn();
			}
			else transform.Translate(transform.up * step_Dist, Space.World);
		}else {
			transform.Translate(transform.up * step_Dist, Space.World);
		}
	}
}
