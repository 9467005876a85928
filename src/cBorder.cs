/*
 * Moves a frame of named child markers at the speed set on cWB_GM.WB_GM_Instance, and turns those
 * markers into two rectangles. The border rect decides when hitables become targetable, and
 * cRecycle despawns objects outside the trash rect. Awake sets the speed for the current
 * difficulty, finds the markers, builds both rects and registers itself and Shift_camera with the
 * manager. FixedUpdate rebuilds both rects every step before translating, so they track the moving
 * transform. Other code reads the rects and the spawn, ready and start positions through the
 * properties.
 */
using UnityEngine;
/// <summary>
/// 边界类，用于实现移动边界
/// </summary>
public class cBorder : cBasic
{
	public Transform[] Sector_Prefab;
	public bool Stop_When_Start;
	
	
	public GameObject Shift_camera;
	
	public GameObject BG;
	private bool m_bStop; /**< 控制是否移动 */
	//移动边界坐标
	private Transform m_Border_Left;
	private Transform m_Border_Right;
	private Transform m_Border_Top;
	private Transform m_Border_Down;
	private Rect m_Border_Rect;
	private Transform m_Spwan_Trans;
	//Trash边界坐标
	private Transform m_Trash_Up;
	private Transform m_Trash_Down;
	private Transform m_Trash_Left;
	private Transform m_Trash_Right;
	private Rect m_Trash_Rect;
	private Transform m_Ready_Trans;
	private Transform m_Start_Trans;
	private int m_iEnding_Index;
	
	public Rect Border_Rect {
		get { return m_Border_Rect; }
	}
	
	public Rect Trash_Rect {
		get { return m_Trash_Rect; }
	}
	
	public Vector3 Spwan_Pos {
		get { return m_Spwan_Trans.position; }
	}
	
	public Vector3 Ready_Pos {
		get { return m_Ready_Trans.position; }
	}
	
	public Vector3 Start_Pos {
		get { return m_Start_Trans.position; }
	}
	
	public bool Stop {
		get { return m_bStop; }
		// Clearing Stop rewrites the manager's speed from the current difficulty, which overwrites
		// any speed set elsewhere in the meantime. Setting Stop leaves the speed unchanged;
		// FixedUpdate only skips the translation.
		set {
			m_bStop = value;
			if(!m_bStop) {
				cWB_GM.WB_GM_Instance.SetBorderSpeed(cWB_GM.WB_GM_Instance.PlaySetting.Diff_Speed[cWB_GM.WB_GM_Instance.Difficulty]);
			}
		}
	}
	
	protected override void Awake() {
		base.Awake ();
		m_bStop = Stop_When_Start;
		// The speed is set even when Stop_When_Start is true; movement is held back by m_bStop,
		// not by a zero speed.
		cWB_GM.WB_GM_Instance.SetBorderSpeed(cWB_GM.WB_GM_Instance.PlaySetting.Diff_Speed[cWB_GM.WB_GM_Instance.Difficulty]);
		
		//Init
		m_Spwan_Trans = DalnetraTool.GetChildTransform(gameObject, "Spwan_Trans");
		//Trash
		m_Trash_Up = DalnetraTool.GetChildTransform(gameObject, "trash_up");
		m_Trash_Down = DalnetraTool.GetChildTransform(gameObject, "trash_down");
		m_Trash_Left = DalnetraTool.GetChildTransform(gameObject, "trash_left");
		m_Trash_Right = DalnetraTool.GetChildTransform(gameObject, "trash_right");
		// The rect takes its origin from the left x and bottom y, and its size from marker
		// differences. For example, markers at x=-500 and x=500 give a width of 1000.
		m_Trash_Rect = new Rect(
									  m_Trash_Left.position.x, 
									  m_Trash_Down.position.y, 
									  (m_Trash_Right.position - m_Trash_Left.position).x, 
									  (m_Trash_Up.position - m_Trash_Down.position).y 
									);
		//Border
		m_Border_Left = DalnetraTool.GetChildTransform(gameObject, "border_left");
		m_Border_Right = DalnetraTool.GetChildTransform(gameObject, "border_right");
		m_Border_Top = DalnetraTool.GetChildTransform(gameObject, "border_top");
		m_Border_Down = DalnetraTool.GetChildTransform(gameObject, "border_down");
		// Built once here so Border_Rect already holds a value before the first physics step.
		Update_Border_Rect();
		
		m_Ready_Trans = DalnetraTool.GetChildTransform(gameObject, "readyPos");
		m_Start_Trans = DalnetraTool.GetChildTransform(gameObject, "startPos");
		
		// Registration comes after every marker is found, so the manager gets a border whose rects
		// are already built.
		cWB_GM.WB_GM_Instance.SetBorder(this);
		cWB_GM.WB_GM_Instance.SetShiftCamera(Shift_camera);
		
		
	}
	
	protected override void FixedUpdate ()
	{
		base.FixedUpdate ();
		if(m_bIsFrozen) {
			return;
		}
		// The rects are recomputed each step because the markers move with this transform. They
		// hold the position from before this step's translation.
		Update_Trash_Rect();
		Update_Border_Rect();
		
		if(!Stop) {
			// The step is speed times fixedDeltaTime in local space. For example, a speed of (100,
			// 0) at 0.02 s moves 2 units along x.
			transform.Translate(cWB_GM.WB_GM_Instance.GetBorderSpeed() * Time.fixedDeltaTime);
		}
	}
	
	/// <summary>
	/// 更新移动边界
	/// </summary>
	public void Update_Border_Rect() {
		m_Border_Rect = new Rect(
									  m_Border_Left.position.x, 
									  m_Border_Down.position.y, 
									  (m_Border_Right.position - m_Border_Left.position).x, 
									  (m_Border_Top.position - m_Border_Down.position).y 
									);
	}
	
	/// <summary>
	/// 更新Trash边界
	/// </summary>
	public void Update_Trash_Rect() {
		m_Trash_Rect = new Rect(
									  m_Trash_Left.position.x, 
									  m_Trash_Down.position.y, 
									  (m_Trash_Right.position - m_Trash_Left.position).x, 
									  (m_Trash_Up.position - m_Trash_Down.position).y 
									);
	}
	
	/// <summary>
	/// Each call shows the localized text for the current index and then advances it, so successive
	/// calls show Ending_0, Ending_1 and so on.
	/// </summary>
	private void Play_Ending_Text() {
		
		cWB_GM.WB_GM_Instance.PlayerUI.Ending_Text.text = Localization.Get("Ending_" + m_iEnding_Index.ToString());
		cWB_GM.WB_GM_Instance.PlayerUI.Ending_Text.transform.localPosition = Vector3.zero;
		cWB_GM.WB_GM_Instance.PlayerUI.Ending_Text.animation.Play();
		m_iEnding_Index++;
	}
	
	/// <summary>
	/// Reactivates the cover and plays its ending close clip; cCover.Instance must exist.
	/// </summary>
	private void Load_Menu() {
		cCover.Instance.gameObject.SetActive(true);
		cCover.Instance.animation.enabled = true;
		cCover.Instance.animation.Play("cover_close_for_ending");
	}
	
	private void Active_BG() {
		BG.SetActive(true);
	}
	
}
