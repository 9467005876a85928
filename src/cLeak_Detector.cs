/*
 * Debug aids for watching object counts and frame rate on screen. DetectLeaks creates and removes
 * test objects on F11 and F12, and each OnGUI call either prints totals for a few asset types or
 * counts every loaded object by runtime type and writes one line per type through EasyString.
 * EasyString keeps a static registry of named cSingleString lines that any code can fetch and
 * edit, and each Update it writes the FPS plus every registered line to the cBMP_Text on its own
 * GameObject.
 */
using UnityEngine;
using PathologicalGames;
using System.Linq;
using System.Collections.Generic;

public class DetectLeaks : MonoBehaviour {
	
	 public  bool All;
	 public  GameObject Prefab;
	private GameObject m_Prefab_Instance;
	 public  Transform  Spwan_Prefab;
	 Transform  m_Spawned_Instance;

	 public bool Use_Pos;
	 public Vector3 Pos;


	 /// <summary>
	 /// Taken from this same GameObject in Awake, so Spwan_Prefab only works when a SpawnPool sits
	 /// next to this component.
	 /// </summary>
	 SpawnPool m_Pool;

	 void Awake()
	 {
				 m_Pool = GetComponent<SpawnPool>();
	 }


	 void Update ()
	 {

				 if (Input.GetKeyDown(KeyCode.F11) && Prefab != null && m_Prefab_Instance == null)
				 {  
								 if (Use_Pos == true)
								 {
												 m_Prefab_Instance = Instantiate(Prefab, Pos, Quaternion.identity) as GameObject;
								 }
								 else
								 {
												 m_Prefab_Instance = Instantiate(Prefab, transform.position, transform.rotation) as GameObject;
								 }		
				 }
				 else
				 {
								 if (Input.GetKeyDown(KeyCode.F12)&&m_Prefab_Instance != null)
								 {
												 // Unity treats a destroyed object as equal to null,
												 // so after this the F11 check passes again without
												 // clearing the field.
												 Destroy(m_Prefab_Instance);
								 }
				 }
	

	if (Input.GetKeyDown(KeyCode.F11) && Spwan_Prefab != null && m_Spawned_Instance == null)
		 {

								 // Placed at Pos regardless of Use_Pos; one F11 press can create
								 // both test objects.
								 m_Spawned_Instance = m_Pool.Spawn(Spwan_Prefab, Pos, Quaternion.identity);

		 }
				 else
				 {
								 if (Input.GetKeyDown(KeyCode.F12) && m_Spawned_Instance != null)
								 {
												 m_Pool.Despawn(m_Spawned_Instance);
												 // A despawned object is not destroyed, so the field
												 // must be cleared by hand or F11 could never spawn
												 // again.
												 m_Spawned_Instance = null;
								 }
				 }

	 }

		void OnGUI()
				 {
								 if (All)
								 {
						 Show_All();
								 }
								 else
								 {
										 Main_Only();
								 }
				 }

				 void Main_Only()//to make it easy to debug 
				 {
								 GUILayout.Label("All " + FindObjectsOfType(typeof(UnityEngine.Object)).Length);
								 GUILayout.Label("Textures " + FindObjectsOfType(typeof(Texture)).Length);
								 GUILayout.Label("AudioClips " + FindObjectsOfType(typeof(AudioClip)).Length);
								 GUILayout.Label("Meshes " + FindObjectsOfType(typeof(Mesh)).Length);
								 GUILayout.Label("Materials " + FindObjectsOfType(typeof(Material)).Length);
								 GUILayout.Label("GameObjects " + FindObjectsOfType(typeof(GameObject)).Length);
								 GUILayout.Label("Components " + FindObjectsOfType(typeof(Component)).Length); 
			
				 }

				 void Show_All()//to see All objects on screen,can use this find which objects not destory yet 
				 {
								 var all = FindObjectsOfType(typeof(UnityEngine.Object));
								 var typeCounts = new Dictionary<string, int>();
				 foreach (UnityEngine.Object o in all)
				 {
			
					 string name = o.GetType().ToString();
					 
					 if (typeCounts.ContainsKey(name))
					 {
							 typeCounts[name]++;
					 }
					 else
					 {
							 typeCounts[name] = 1;
					 }
				 }
		
				 var allpairs = new List<KeyValuePair<string,int>>(typeCounts);
					// The comparer puts the second pair's value first, so the list runs from
					// highest count down.
					allpairs.Sort((KeyValuePair<string, int> firstPair, KeyValuePair<string, int> nextPair) =>
				 {
					 return nextPair.Value.CompareTo(firstPair.Value);
				 });

				 foreach(KeyValuePair<string,int> single_pair in allpairs)
				 {
								 // This method only sets lines and never removes them, so a type
								 // whose objects are all gone keeps showing its last count.
								 EasyString.GetStringByName(single_pair.Key).ShowString = single_pair.Key + " : " + single_pair.Value;
				 }

	}
		
}

public class cSingleString
{
    public string Name;
    public string ShowString = "None Text";

    public cSingleString(string name)
    {
        Name = name;
    }
}

public class EasyString : MonoBehaviour
{
    static private Dictionary<string, cSingleString> m_SingleStringDic;

    System.Text.StringBuilder m_SB = new System.Text.StringBuilder();

    public bool Show = true;

    private float m_fFPS_Timer;
    private int m_iUpdate_Count_For_FPS;
    private float m_fFinal_FPS;

    cBMP_Text m_Text;


    void Awake()
    {
        // The registry is static, so waking an EasyString gives every caller one shared, freshly
        // empty set of lines.
        m_SingleStringDic = new Dictionary<string, cSingleString>();

        if (!Show)
        {
            Destroy(gameObject);
        }

        m_Text = GetComponent<cBMP_Text>();
    }

    void Start()
    {
        m_fFPS_Timer = 0;
        m_iUpdate_Count_For_FPS = 0;
        m_fFinal_FPS = 0;
    }

    void Update()
    {
        CountFPS();

        BuildFinalString();
    }

    void CountFPS()
    {
        m_fFPS_Timer += Time.deltaTime;
        m_iUpdate_Count_For_FPS++;

        if (m_fFPS_Timer >= 1f)
        {
            // Updates divided by elapsed time, e.g. 60 updates over 1.02 s gives about 58.8; the
            // overshoot past one second is dropped when the timer resets.
            m_fFinal_FPS = (float)m_iUpdate_Count_For_FPS / m_fFPS_Timer;
            m_fFPS_Timer = 0f;
            m_iUpdate_Count_For_FPS = 0;
        }
    }

    void BuildFinalString()
    {
        m_SB.Length = 0;

        m_SB.Append("FPS : ");
        m_SB.Append(m_fFinal_FPS.ToString("0.0"));
        m_SB.Append("\n");

        // Lines follow the dictionary's enumeration order, which Dictionary does not promise to
        // match insertion order.
        for (int i = 0; i < m_SingleStringDic.Count; i++)
        {
            m_SB.Append(m_SingleStringDic.ElementAt(i).Value.ShowString);
            m_SB.Append("\n");
        }

        m_Text.Text = m_SB.ToString();

    }


    /// <summary>
    /// Returns the one cSingleString for a name, creating it with the default text on first use, so
    /// callers can keep the object and change ShowString later.
    /// </summary>
    static public cSingleString GetStringByName(string stringName)
    {
        // The lines are kept from the first request, even before any EasyString has run Awake.
        if (m_SingleStringDic == null) m_SingleStringDic = new Dictionary<string, cSingleString>();


        if (!m_SingleStringDic.ContainsKey(stringName))
        {
            cSingleString lString = new cSingleString(stringName);

            m_SingleStringDic.Add(stringName, lString);

            return m_SingleStringDic[stringName];
        }

        return m_SingleStringDic[stringName];

    }

    static public bool RemoveString(string stringName)
    {
        if (m_SingleStringDic == null) return false;

        if (!m_SingleStringDic.ContainsKey(stringName))
        {
            return false;
        }

        m_SingleStringDic.Remove(stringName);

        return true;
    }

    static public void Quick(string str)
    {
        // All Quick calls share one line, so each call replaces the previous text.
        GetStringByName("Quick").ShowString = str;
    }
}
