/*
 * Static helpers for Unity scenes. They find transforms and components among a GameObject's
 * descendants by name, compute and set scale through the parent chain, and make random picks
 * (uniform, without recent repeats, weighted, percent chances). They also do vector and rotation
 * math, parse comma-separated vectors, and toggle renderers and colliders across a hierarchy. No
 * method keeps state; only a few reuse others, such as SetFinalScale calling GetFinalScale and
 * Count_Parabola_Speed calling ToRadians.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class DalnetraTool {
	/// <summary>
	/// Reads the whole file into memory, and LoadImage replaces the 4x4 placeholder with the
	/// decoded image's size; a missing file throws from FileMode.Open.
	/// </summary>
	public static Texture2D LoadTextureDirectly(string fileName){
		Texture2D loadTexture = null;
		using (System.IO.FileStream fileStream = new System.IO.FileStream(fileName, System.IO.FileMode.Open))
		{
			byte[] buffer = new byte[fileStream.Length];
			fileStream.Read(buffer, 0, (int)fileStream.Length);
			loadTexture = new Texture2D(4, 4);
			loadTexture.LoadImage(buffer);
		}
		return loadTexture;
	}
	public static Transform GetChildTransform(GameObject gameObject, string child_Obj_Name) {
		// GetComponentsInChildren includes gameObject itself, so its own name can match; the first
		// match in the returned order wins, and null means none.
		Transform[] _child_transform_ary=gameObject.GetComponentsInChildren<Transform>();
		for(int i=0;i<_child_transform_ary.Length;i++){
			if(_child_transform_ary[i].gameObject.name.Equals(child_Obj_Name)){
				return _child_transform_ary[i];
			}
		}
		return null;
	}
	public static List<T> GetChildsComponent<T>(GameObject gameObject, string child_Obj_Name) where T : Component{
		List<T> _child_components = new List<T>();
		T[] components=gameObject.GetComponentsInChildren<T>();
		for(int i=0;i<components.Length;i++){
			if(components[i].gameObject.name.Equals(child_Obj_Name)){
				_child_components.Add(components[i]);
			}
		}
		// Returns null rather than an empty list when nothing matches, so callers must check for
		// null.
		if(_child_components.Count>0){
			return _child_components;
		}
		return null;
	}

	public static T GetChildComponent<T>(GameObject gameObject, string child_Obj_Name) where T : Component{
		T[] components=gameObject.GetComponentsInChildren<T>();
		for(int i=0;i<components.Length;i++){
			if(components[i].gameObject.name.Equals(child_Obj_Name)){
				return components[i];
			}
		}
		return null;
	}

	public static List<T> Get_ChildOnly_Components<T>(GameObject gameObject,bool includeGrandson=true) where T : Component{
		T[] components=gameObject.GetComponentsInChildren<T>();
		List<T> _child_comonent_list=new List<T>();
		for(int i=0;i<components.Length;i++){
			// With includeGrandson every descendant's component qualifies except the root's own;
			// without it, only components whose direct parent is the root.
			if(includeGrandson){				
				if(components[i].gameObject!=gameObject){
					_child_comonent_list.Add(components[i]);
				}
			}else{
				if(components[i].transform.parent==gameObject.transform){
					_child_comonent_list.Add(components[i]);
				}
			}
		}
		if(_child_comonent_list.Count>0){
			return _child_comonent_list;
		}
		return null;
	}

	/// <summary>
	/// Multiplies local scales up to the root; e.g. local (2,1,1) under a parent of (3,1,1) gives
	/// (6,1,1).
	/// </summary>
	public static Vector3 GetFinalScale(Transform target){
		Vector3 finalScale=target.localScale;
		while(target.parent!=null){
			finalScale=new Vector3(finalScale.x*target.parent.localScale.x,finalScale.y*target.parent.localScale.y,finalScale.z*target.parent.localScale.z);
			target=target.parent;
		}
		return finalScale;
	}

	public static void SetFinalScale(Transform target, Vector3 targetScale)
	{
		Vector3 nowScale=DalnetraTool.GetFinalScale(target);
		// Scales localScale by wanted over current accumulated scale; e.g. current (6,1,1) wanting
		// (3,1,1) halves local x.
		Vector3 mutiplier=new Vector3(targetScale.x/nowScale.x,targetScale.y/nowScale.y,targetScale.z/nowScale.z);
		target.localScale=new Vector3(target.localScale.x*mutiplier.x,target.localScale.y*mutiplier.y,target.localScale.z*mutiplier.z);
	}

	public static T PickOne<T>(T[] taegetArray,List<int> indexList=null){
		int index=0;
		// The avoid list is used only when it is non-empty and shorter than the array; otherwise
		// this is a plain uniform pick.
		if(!(indexList==null||indexList.Count==0||indexList.Count>=taegetArray.Length)){
			// Redraws until the index is not among the recent ones, then drops the oldest entry
			// and appends the new one, so the list keeps its length as a queue of recent picks;
			// e.g. list {-1,-1} and pick 2 gives {-1,2}.
			while(true){
				index=UnityEngine.Random.Range(0,taegetArray.Length);
				if(!indexList.Contains(index)){
					indexList.RemoveAt(0);
					indexList.Add(index);
					break;
				}
			}
			return taegetArray[index];
		}else{
			index=UnityEngine.Random.Range(0,taegetArray.Length);
			return taegetArray[index];
		}
	}

	public static T[] PickMany<T>(T[] taegetArray,int amt){
		// amt of zero returns an empty array; a negative amt or one above the array length returns
		// null.
		if(amt<0||amt>taegetArray.Length){
			return null;
		}else{
			var _pick=new T[amt];
			// Drawing from a shrinking copy yields amt distinct positions and leaves the source
			// array untouched.
			var _array_copy=taegetArray.ToList();
			for(int i=0;i<_pick.Length;i++){
				int index=UnityEngine.Random.Range(0,_array_copy.Count);
				_pick[i]=_array_copy[index];
				_array_copy.RemoveAt(index);
			}
			return _pick;
		}
	}

	public static int PickOneWithWeight(int[] targetGroup){
		int index=-1;
		// Builds running totals: weights {1,3,2} give {1,4,6}, and a goal from 1..6 picks index 0
		// for 1, index 1 for 2–4 and index 2 for 5–6, so each index wins in proportion to its
		// weight.
		int[] copy=new int[targetGroup.Length];
		for(int i=0;i<targetGroup.Length;i++){
			copy[i]=targetGroup[i];
			if(i>0){
				copy[i]+=copy[i-1];
			}
		}
		int goal=UnityEngine.Random.Range(1,copy.Last()+1);
		for(int i=0;i<copy.Length;i++){
			if(goal<=copy[i]){
				index=i;
				break;
			}
		}
		return index;
	}
	/// <summary>
	/// Same draw as the int overload, returning the element of targetArray at the chosen index;
	/// targetGroup holds one weight per element.
	/// </summary>
	public static T PickOneWithWeight<T>(T[] targetArray,int[] targetGroup){
		int index=-1;
		int[] copy=new int[targetGroup.Length];
		for(int i=0;i<targetGroup.Length;i++){
			copy[i]=targetGroup[i];
			if(i>0){
				copy[i]+=copy[i-1];
			}
		}
		int goal=UnityEngine.Random.Range(1,copy.Last()+1);
		for(int i=0;i<copy.Length;i++){
			if(goal<=copy[i]){
				index=i;
				break;
			}
		}
		return targetArray[index];
	}

	/// <summary>
	/// Percent chance drawn from 1..100 inclusive: 30 succeeds on 30 of 100 values, and 100 or more
	/// always succeeds.
	/// </summary>
	public static bool Chance(int chance){
		if(chance<=0){ return false;}
		int result=UnityEngine.Random.Range(1,101);
		if(chance>=result){
			return true;
		}
		return false;
	}

	/// <summary>
	/// Fraction chance against an inclusive 0..1 float draw; 1 or more always succeeds.
	/// </summary>
	public static bool Chance(float chance){
		if(chance<0){ return false;}
		float result=UnityEngine.Random.Range(0f,1f);
		if(chance>=result){
			return true;
		}else{
			return false;
		}
	}

	/// <summary>
	/// Comparison for sorting raycast hits nearest first, e.g. passed to List.Sort.
	/// </summary>
	public static int Sort_Hit_By_Distance(RaycastHit x, RaycastHit y) {
		int result=0;
		if(x.distance>y.distance){
			result=1;
		}else if(x.distance==y.distance){
			result=0;
		}else if(x.distance<y.distance){
			result=-1;
		}
		return result;
	}

	public static float ToRadians(float degrees)
	{
		return (degrees * Mathf.PI) / 180.0f;
	}

	public static void Enable_All_Render(GameObject gameObject,bool enable){
		Renderer[] render=gameObject.GetComponentsInChildren<Renderer>();
		for(int i=0;i<render.Length;i++){
			render[i].enabled=enable;
		}
	}

	/// <summary>
	/// A negative order changes only each renderer's sorting layer and leaves its sortingOrder as
	/// it was.
	/// </summary>
	public static void Set_All_Sort(GameObject gameObject,string layer_name, int order=-1){
		Renderer[] render=gameObject.GetComponentsInChildren<Renderer>();
		for(int i=0;i<render.Length;i++){
			render[i].sortingLayerName=layer_name;
			if(order>=0){
				render[i].sortingOrder=order;
			}
		}
	}

	public static void Enable_All_Collider(GameObject gameObject,bool enable){
		Collider[] col=gameObject.GetComponentsInChildren<Collider>();
		for(int i=0;i<col.Length;i++){
			col[i].enabled=enable;
		}
	}

	/// <summary>
	/// GameObject.Find only finds active objects; a miss is logged and null is returned.
	/// </summary>
	public static GameObject Find_and_Check_GameObject(string path){
		GameObject _result=GameObject.Find(path);
		if(_result==null){
			Debug.Log(path+" is null.");
		}
		return _result;
	}

	/// <summary>
	/// Left-pads with zeros: 7 with digs 3 gives "007", and longer numbers come back unchanged.
	/// </summary>
	public static string IntToSpecificDig(int num,int digs){
		string _result=num.ToString();
		while(_result.Length<digs){
			_result=_result.Insert(0,"0");
		}
		return _result;
	}

	/// <summary>
	/// Sqrrange is a squared distance, and the distance is returned squared too, so no square root is
	/// taken.
	/// </summary>
	public static bool Have_Arrived(Vector3 pos,Vector3 target,float Sqrrange,out float sqrDistance){
		sqrDistance=Vector3.SqrMagnitude(pos-target);
		if(sqrDistance<=Sqrrange){
			return true;
		}
		return false;
	}

	/// <summary>
	/// Poses the clip at normalizedTime by sampling once at full weight, then disables the state so
	/// the pose holds without playing on.
	/// </summary>
	public static void Set_Animation_Frame(Animation animation, string clipName, float normalizedTime=0){
		animation.Stop();
		var state = animation[clipName];
		state.enabled = true;
		state.weight = 1f;
		state.normalizedTime  = normalizedTime ;
		animation.Sample();
		state.enabled = false ;
	}

	/// <summary>
	/// Returns a launch velocity reaching toPos at the given elevation in degrees, aimed along the
	/// horizontal heading from fromPos to toPos.
	/// </summary>
	public static Vector3 Count_Parabola_Speed(Vector3 fromPos,Vector3 toPos,float angle){
		float sin=Mathf.Sin(ToRadians(angle));
		float cos=Mathf.Cos(ToRadians(angle));
		float tan=Mathf.Tan(ToRadians(angle));
		Vector3 from2To=new Vector3(toPos.x-fromPos.x,0f,toPos.z-fromPos.z);
		Quaternion q=Quaternion.LookRotation(from2To,Vector3.up);
		Vector3 dir=q*(new Vector3(0,sin,cos).normalized);
		
		
		float h= toPos.y-fromPos.y;
		Vector2 hor=new Vector2(toPos.x-fromPos.x,toPos.z-fromPos.z);
		float leng=(hor).magnitude;
		// v² = g·d²/(2cos²θ(d·tanθ − h)) with 10 in place of g, d the horizontal distance and h
		// the height difference; e.g. 45°, d=10, h=0 gives v²=100, v=10. The target must lie below
		// the line at that angle for a real root.
		float speed=-leng*leng*(1f/cos*(1f/cos))*(1f/(h-leng*tan))*0.5f*10f;
		speed=Mathf.Sqrt(speed);
		
		dir*=(speed);
		return dir;
	}

	/// <summary>
	/// Offsets each axis independently within ±dis, so the point lies in a cube around pos.
	/// </summary>
	public static Vector3 Get_Random_Pos(Vector3 pos,float dis){
		return pos+new Vector3(UnityEngine.Random.Range(-dis,dis),UnityEngine.Random.Range(-dis,dis),UnityEngine.Random.Range(-dis,dis));
	}

	/// <summary>
	/// Cubic Bézier in Bernstein form: t=0 gives p0, t=1 gives p3, and t=0.5 gives
	/// (p0+3p1+3p2+p3)/8.
	/// </summary>
	public static Vector3 CalculateBezierPoint(float t,Vector3 p0,Vector3 p1,Vector3 p2,Vector3 p3)
	{
		float u= 1 - t;
		float tt= t * t;
		float uu= u* u;
		float uuu= uu* u;
		float ttt= tt * t;
		
		Vector3 p= uuu * p0;    
		p += 3 * uu * t * p1;   
		p += 3 * u * tt * p2;   
		p += ttt * p3;
		return p;
	}

	/// <summary>
	/// Tilts dir by degrees about an axis perpendicular to up and dir, then spins it about dir by a
	/// random angle, so the result lies on a cone of that half-angle.
	/// </summary>
	public static Vector3 Get_Spread_Dir(Vector3 dir,Vector3 up,float degrees){
		return Quaternion.AngleAxis(UnityEngine.Random.Range(-360f,360f),dir)
			            *Quaternion.AngleAxis(degrees, Vector3.Cross(up,dir))*dir;
	}

	/// <summary>
	/// Rotates the 2D direction about Z by a random angle within ±degrees.
	/// </summary>
	public static Vector2 Get_Spread_Dir(Vector2 dir,float degrees){
		return Quaternion.AngleAxis(UnityEngine.Random.Range(-degrees,degrees), Vector3.forward)*(Vector3)dir;
	}

	/// <summary>
	/// Rolls randomly about local forward, then pitches within ±degrees about local right,
	/// scattering the forward axis within a cone.
	/// </summary>
	public static Quaternion Get_Spread_Rotation(Quaternion rotation,float degrees){
		return rotation*Quaternion.AngleAxis(UnityEngine.Random.Range(-180f,180f), Vector3.forward)
								  *Quaternion.AngleAxis(UnityEngine.Random.Range(-degrees,degrees), Vector3.right);
	}

	/// <summary>
	/// Expects at least three comma-separated numbers such as "1,2.5,3"; extra parts are ignored
	/// and Convert.ToSingle parses with the current culture.
	/// </summary>
	public static Vector3 String_To_V3(string text){
		Vector3 result=Vector3.zero;
		string[] splits=text.Split(',');
		result.x=System.Convert.ToSingle(splits[0]);
		result.y=System.Convert.ToSingle(splits[1]);
		result.z=System.Convert.ToSingle(splits[2]);
		return result;
	}

	public static Vector4 String_To_V4(string text){
		Vector4 result=Vector4.zero;
		string[] splits=text.Split(',');
		result.x=System.Convert.ToSingle(splits[0]);
		result.y=System.Convert.ToSingle(splits[1]);
		result.z=System.Convert.ToSingle(splits[2]);
		result.w=System.Convert.ToSingle(splits[3]);
		return result;
	}

	public static Vector2 RandomDir()
	{
		float angle = UnityEngine.Random.Range(0f, Mathf.PI * 2);
		return new Vector2(Mathf.Cos(angle), Mathf.Sin(angle));
	}
	
	/// <summary>
	/// Random vector in a uniform direction with a length between min and max.
	/// </summary>
	public static Vector2 RandomExp(float min, float max)
	{
		return RandomDir() * UnityEngine.Random.Range(min, max);
	}

	/// <summary>
	/// The sign of the cross product's z gives the side: 1 counterclockwise, -1 clockwise, 0
	/// parallel; the angle itself is unsigned, 0..180.
	/// </summary>
	public static float V2_Angle(Vector2 from,Vector2 to,out int LR){
		float cross=Vector3.Cross(from,to).z;
		if(cross>0){
			LR=1;
		}else if(cross<0){
			LR=-1;
		}else{
			LR=0;
		}
		return Vector2.Angle(from,to);
	}

	/// <summary>
	/// Treats array as ascending thresholds and returns the bucket: for {0,10,20}, 5 gives 0, 15
	/// gives 1, and 25 stops at the last index, 2.
	/// </summary>
	public static int Get_Index_In_Array(float compare,float[] array){
		int index=0;
		while(compare>=array[index+1]){
			index++;
			if(index+1>=array.Length){
				break;
			}
		}
		return index;
	}
}
