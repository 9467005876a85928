using UnityEngine;

public class cMoai_Test : MonoBehaviour {
	public Transform Exp_Prefab;


	// Update is called once per frame
	void Update ()
	{
		// M spawns Exp_Prefab at this object's pose through the manager's Enemy_Pool.
		if( Input.GetKeyDown(KeyCode.M) )
		{
			cWB_GM.WB_GM_Instance.Enemy_Pool.Spawn(Exp_Prefab,transform.position,transform.rotation);
		}
	}
}
