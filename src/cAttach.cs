/*
 * Attachable hittable that stays hidden and non-colliding until ManAttach shows it at full HP.
 * When GetHit runs, it spawns a meat effect, hides again and detaches itself from the player. It
 * then reports score, amp and a man kill to the game manager.
 */
using UnityEngine;

public class cAttach : cHitable {
	private SpriteRenderer m_SpriteRenderer;
	public ParticleSystem Meat;
	
	
	protected override void Awake() {
		base.Awake();
		
		renderer.enabled = false;
		collider2D.enabled = false;	
	}
	
	public void ManAttach() {
		renderer.enabled = true;
		collider2D.enabled = true;
		m_iHP = Max_HP;
	}
	
	public override void GetHit ()
	{
		base.GetHit ();
		cWB_GM.WB_GM_Instance.Effect_Pool.Spawn(Meat, transform.position, Quaternion.identity);
		renderer.enabled = false;
		collider2D.enabled = false;
		cWB_GM.WB_GM_Instance.Player.Detach(this);
		
		cWB_GM.WB_GM_Instance.Add_Score(Score, transform.position);
		cWB_GM.WB_GM_Instance.Add_Amp(Amp);
		cWB_GM.WB_GM_Instance.Kill_Some_One(cWB_GM.EnemyType.man);
	}
}
