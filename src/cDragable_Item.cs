/*
 * Base for pickups pulled in by the tractor device. An item inside range starts dragging if the
 * device's Current_Drag is below Max_Drag. While dragging, it gets an impulse toward the device
 * every physics step and draws a line to it. Within 30 units it calls Absorb, which subclasses
 * override to give their reward. Current_Drag is decremented when a dragging item leaves range,
 * loses the player, or is despawned. Total_Num counts items currently spawned.
 */
using System;
using UnityEngine;
using PathologicalGames;

public class cDragable_Item : cBasic
{
	/// <summary>
	/// Raised on every spawn and lowered on every despawn.
	/// </summary>
	public static int Total_Num;

	private LineRenderer m_LineRenderer;
	private SpriteRenderer m_BG_Renderer;
	private bool m_bIsDraging;
	private float m_fDrag_Time;

	protected override void Awake ()
	{
		base.Awake ();
		
		m_LineRenderer = GetComponentInChildren<LineRenderer>();
		m_LineRenderer.enabled = false;
		m_LineRenderer.sortingLayerName = "ore";
		m_LineRenderer.sortingOrder = 0;
		
		m_BG_Renderer = DalnetraTool.GetChildComponent<SpriteRenderer>(gameObject, "BG");
		m_BG_Renderer.enabled = false;
	}
	
	public override void When_Spawned (SpawnPool pool)
	{
		base.When_Spawned (pool);
		rigidbody2D.velocity = Vector2.zero;
		rigidbody2D.rotation = 0;
		m_bIsDraging = false;
		cDragable_Item.Total_Num ++;
		
		m_fDrag_Time = 0;
	}
	
	public override void When_Despawn ()
	{
		base.When_Despawn ();
		cTractor_Device device = cWB_GM.WB_GM_Instance.Tractor_Device;
		// The device slot is freed only if this item was dragging when it despawned.
		if(m_bIsDraging && device != null) {
			device.Current_Drag -- ;
		}
		cDragable_Item.Total_Num --;
	}
	
	protected override void Update() {
		base.Update();
		if(m_bIsPaused || m_bIsFrozen) {
			return;
		}
		
		
		if(m_bIsDraging && cWB_GM.WB_GM_Instance.Tractor_Device != null) {
			cWB_GM.WB_GM_Instance.Tractor_Device.ON = true;
			
			m_LineRenderer.enabled = true;
			m_LineRenderer.SetPosition(0, transform.position);
			m_LineRenderer.SetPosition(1, cWB_GM.WB_GM_Instance.Tractor_Device.transform.position);
			
			m_BG_Renderer.enabled = true;
		} else {
			m_LineRenderer.enabled = false;
			
			m_BG_Renderer.enabled = false;
		}
	}
	
	protected override void FixedUpdate() {
		base.FixedUpdate();
		
		if(m_bIsFrozen) {
			return;
		}
		
		cTractor_Device device = cWB_GM.WB_GM_Instance.Tractor_Device;
		if(device == null) {
			return;
		}
		
		// Points from the item toward the device.
		Vector2 dir = cWB_GM.WB_GM_Instance.Tractor_Device.transform.position - transform.position;
		float sqr_distance = dir.sqrMagnitude;
		
		
		if(!m_bIsDraging && device != null && cWB_GM.WB_GM_Instance.Player.HP > 0) {
			//在可拖动范围
			if(sqr_distance <= device.Range && device.Current_Drag < device.Max_Drag) {
				m_bIsDraging = true;
				device.Current_Drag ++ ;
			}
		} else if(sqr_distance > device.Range || cWB_GM.WB_GM_Instance.Player == null || cWB_GM.WB_GM_Instance.Player.HP <= 0) {
			if(m_bIsDraging) {
				device.Current_Drag --;
			}
			m_bIsDraging = false;
			
			m_fDrag_Time = 0;
			
		} else if(sqr_distance <= 30*30) {
			Absorb();
			m_bIsDraging = false;			
		}
		
		if(m_bIsDraging) {
			// Impulse mode adds this each physics step, so the pull speeds the item up the longer
			// it lasts.
			Vector2 force = dir.normalized * cWB_GM.WB_GM_Instance.Tractor_Device.Force;
			rigidbody2D.AddForce(force, ForceMode2D.Impulse);
			
			m_fDrag_Time += Time.fixedDeltaTime;
			// After six seconds of pulling, Cowboy_Check is called on every later step while the
			// drag continues.
			if(m_fDrag_Time >= 6) {
				cWB_GM.WB_GM_Instance.Cowboy_Check();
			}
		}
	}
	
	/// <summary>
	/// Empty here; subclasses give the reward and despawn.
	/// </summary>
	protected virtual void Absorb() {
		
	}
}
