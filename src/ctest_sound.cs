using UnityEngine;

public class ctest_sound : MonoBehaviour {
	
	// Update is called once per frame
	void Update () {

		if(Input.GetKeyDown(KeyCode.O))
		{
			// O plays this object's AudioSource, which must be attached.
			GetComponent<AudioSource>().Play();
		}
	}
}
