/*
 * Turns a chain of control points into sampled waypoints along cubic Bezier spans, and moves
 * positions along those waypoints. Get_WP collects the point components from Point, and Count_WP
 * samples each span between neighbours, recording position, forward and up, plus the name and
 * comment of each control point at the sample where it lands. Count_Length sums the straight
 * distances between samples. The static movers advance a caller-held index and position by some
 * distance on each call, forward or backward, optionally looping, and pass the comments of reached
 * waypoints to a callback.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One sampled waypoint; Point_Name and Comment are set only on samples that sit on a control
/// point.
/// </summary>
public struct sCurve_Point_Data{
	public Vector3 Pos;
	/// <summary>
	/// Converting to Vector2 drops the z value.
	/// </summary>
	public Vector2 Pos2D{get{return Pos;}}
	public Vector3 Foward;
	public Vector3 Up;
	public string Point_Name;
	public string[] Comment;
}

[ExecuteInEditMode]
public class cBezier_Curve_Maker : MonoBehaviour {

	public static cBezier_Curve_Maker EditorTarget;
	public GameObject[] Point;
	private float m_fLength;
	public float Length{get{return m_fLength;}}
	[SerializeField]private bool m_bShow =true;
	private cBezier_Point[] m_Point_Array;
	private sCurve_Point_Data[] m_Data_Array;
	public sCurve_Point_Data[] Data_Array{get{
		return m_Data_Array;
	}}
	public sCurve_Point_Data[] Get_WP(){
		// Every entry in Point must carry a cBezier_Point component.
		m_Point_Array = new cBezier_Point[Point.Length];
		for(int i = 0; i < Point.Length; i++){
			m_Point_Array[i] = Point[i].GetComponent<cBezier_Point>();
		}
		m_Data_Array = Count_WP(m_Point_Array);
		return m_Data_Array;
	}
	
	void Awake () {
		Get_WP();
		DrawLine();
		m_fLength = Count_Length(m_Data_Array);
	}
	
	public void DrawLine(){
		if(!m_bShow)return;
		if(m_Data_Array != null && m_Data_Array.Length > 0){
			for(int i = 0; i < m_Data_Array.Length-1; i++){
				Debug.DrawLine(m_Data_Array[i].Pos, m_Data_Array[i+1].Pos, Color.white);
			}
		}
		
	}
	
	#region tool
	public void Flip_X(){
		if(Point == null || Point.Length < 1)return;
		for(int i = 0; i < Point.Length; ++i){
			Point[i].GetComponent<cBezier_Point>().Flip_X();
		}
	}
	
	public void Flip_Y(){
		if(Point == null || Point.Length < 1)return;
		for(int i = 0; i < Point.Length; ++i){
			Point[i].GetComponent<cBezier_Point>().Flip_Y();
		}
	}
	
	public void Show(){
		// Flips the flag that DrawLine checks and switches this object's renderers to match.
		m_bShow =! m_bShow;
		DalnetraTool.Enable_All_Render(gameObject, m_bShow);
	}
	#endregion
	#region static
	public static float Count_Length( sCurve_Point_Data[] data_Array){
		float temp = 0;
		// Fewer than two points give no waypoints, and so no length.
		if(data_Array == null)return temp;
		for(int i = 0; i < data_Array.Length-1;++i){
			temp += (data_Array[i+1].Pos - data_Array[i].Pos).magnitude;
		}
		return temp;
	}
	
	public static sCurve_Point_Data[] Count_WP(cBezier_Point[] Bezier_Array){
		// Fewer than two points give null. Two points at 10 segments give 11 samples: the start
		// plus 10 along the span, the last one on the end point.
		if(Bezier_Array.Length <= 1)return null;
		
		List<sCurve_Point_Data> all_Pos = new List<sCurve_Point_Data>();
		
		sCurve_Point_Data temp_data;
		
#region add origional point
		temp_data = new sCurve_Point_Data();
		
		if(Bezier_Array[0].Comment != null)	temp_data.Comment = Bezier_Array[0].Comment;
			
		temp_data.Point_Name = Bezier_Array[0].gameObject.name;
		
		// The first waypoint takes its direction from the second point.
		temp_data.Foward = Bezier_Array[1].transform.forward;
		temp_data.Up = Bezier_Array[1].transform.up;
		
		temp_data.Pos = Bezier_Array[0].transform.position;
		all_Pos.Add(temp_data);
#endregion
		
		for(int i = 0; i < Bezier_Array.Length-1; ++i)
		{
			// A span's step count comes from its starting point, so each span can be sampled at
			// its own density.
			float t = 1f/Bezier_Array[i].SEGMENTS_PER_CURVE;
			for(int j = 1; j < Bezier_Array[i].SEGMENTS_PER_CURVE+1; ++j){
				temp_data = new sCurve_Point_Data();
				
				if(j == Bezier_Array[i].SEGMENTS_PER_CURVE){
					if(Bezier_Array[i+1].Comment != null)	temp_data.Comment = Bezier_Array[i+1].Comment;
					
					temp_data.Point_Name = Bezier_Array[i+1].gameObject.name;
				}
				
				// Cubic curve from the start point through its C1 handle and the next point's C2
				// handle to the next point.
				temp_data.Pos = DalnetraTool.CalculateBezierPoint(t*j,Bezier_Array[i].transform.position, Bezier_Array[i].C1.position, Bezier_Array[i+1].C2.position, Bezier_Array[i+1].transform.position);
				temp_data.Foward = Bezier_Array[i+1].transform.forward;
				// Up blends between the two points' up vectors at the same fraction as the
				// position.
				temp_data.Up = Vector3.Lerp(Bezier_Array[i].transform.up, Bezier_Array[i+1].transform.up, t*j);
				all_Pos.Add(temp_data);
			}
		}
				
		return all_Pos.ToArray();
	}
	
	/// <summary>
	/// Places a position at some distance along the path from the first waypoint, and leaves index
	/// on the next waypoint to reach. For example, samples at 0, 2 and 5 on a line with length 3
	/// pass the first two and stop one unit past the second, with index 2. A distance beyond the
	/// end clamps to the last waypoint.
	/// </summary>
	public static void Go_To(sCurve_Point_Data[] data_Array, float length, ref int index, ref Vector3 pos, ref Vector3 foward, ref Vector3 up){
		index = 0;
		pos = data_Array[index].Pos;
		while(true){
			if(index >= data_Array.Length){
				pos = data_Array[data_Array.Length-1].Pos;
				index = data_Array.Length-1;
				break;
			}
			
			float temp= (data_Array[index].Pos-pos).magnitude;
			foward = (data_Array[index].Pos-pos).normalized;
			up = data_Array[index].Up;
			if(length >= temp){
				length -= temp;
				if(index >= data_Array.Length){
					index++;					
					pos = data_Array[index-1].Pos;
					break;
				}
				
				pos = data_Array[index].Pos;
				
				index++;
				
			}
			else{
				pos = pos + foward * length;
				break;
			}
		}
	}
	
	/// <summary>
	/// Call once per frame with the index and position kept from the last call; it spends speed
	/// times deltaTime across as many waypoints as needed. The call that reaches the end clamps to
	/// the last waypoint and still returns true; later calls return false unless looping. With
	/// loop, index goes back to 0 and the path continues straight from the last waypoint to the
	/// first.
	/// </summary>
	public static bool Move_Alone_Curve(sCurve_Point_Data[] data_Array,  float speed, ref int index, ref Vector3 pos, ref Vector3 foward, ref Vector3 up, float deltaTime, bool loop = false, UncertainHandler commentEvent = null){
		
		if(index >= data_Array.Length && !loop)return false;
		
		float distance = speed * deltaTime;
		
		while(true){
			if(index >= data_Array.Length){
				if(!loop){
					pos = data_Array[data_Array.Length-1].Pos;
					break;
				}
				else{
					index = 0;
				}
			}
			
			float temp= (data_Array[index].Pos-pos).magnitude;
			foward = (data_Array[index].Pos-pos).normalized;
			up = data_Array[index].Up;
			if(distance >= temp){
				distance -= temp;
				if(index >= data_Array.Length){
					index++;					
					pos = data_Array[index-1].Pos;
					
					if(commentEvent != null)
						if(data_Array[index-1].Comment != null)commentEvent(data_Array[index-1].Comment);
					break;
				}
				
				pos = data_Array[index].Pos;
				
				// Comments fire as each waypoint is reached, several in one call when a step
				// passes several waypoints.
				if(commentEvent != null)
					if(data_Array[index].Comment != null)commentEvent(data_Array[index].Comment);
				
				index++;
				
			}
			else{
				pos = pos + foward * distance;
				break;
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// Works like Move_Alone_Curve in reverse. Here index counts the waypoints still ahead going
	/// backward, so the target is index-1 and 0 means the start is reached. With loop, index jumps
	/// to the length so the next target is the last waypoint.
	/// </summary>
	public static bool Move_Reverse_Curve(sCurve_Point_Data[] data_Array,  float speed, ref int index, ref Vector3 pos, ref Vector3 foward, ref Vector3 up, float deltaTime, bool loop = false, UncertainHandler commentEvent = null){
		if(index <= 0 && !loop)return false;//if there's no more wp, return false
		
		float distance = speed * deltaTime;
		
		while(true){//move, if there're not enough wp, game over
			if(index <= 0){
				if(!loop){
					pos = data_Array[0].Pos;
					break;
				}
				else{
					index = data_Array.Length;
				}
			}
				
			
			float temp= (data_Array[index-1].Pos-pos).magnitude;
			foward = (data_Array[index-1].Pos-pos).normalized;
			up = data_Array[index-1].Up;
			if(distance >= temp){
				distance -= temp;

				// Reaching the first waypoint ends the step there and drops the rest of the
				// distance, even when looping.
				if(index-1 <= 0){
					index--;
					pos = data_Array[0].Pos;
					if(commentEvent != null)
						if(data_Array[0].Comment != null)commentEvent(data_Array[0].Comment);
					break;
				}
				pos = data_Array[index-1].Pos;
				if(commentEvent != null)
					if(data_Array[index-1].Comment != null)commentEvent(data_Array[index-1].Comment);
				index--;				
				
			}
			else{
				pos = pos + foward * distance;
				break;
			}
		}
		
		return true;
	}
	#endregion
}
