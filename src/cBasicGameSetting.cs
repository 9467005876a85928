/*
 * Settings singleton that keeps volumes, language, input sensitivity, purchase unlocks and the ad
 * switch in one serializable record. Awake keeps the first instance across scene loads, destroys
 * any later ones and applies the inspector defaults; Start can then overwrite them from the saved
 * file. The volume and language setters raise events that cBasic instances and other listeners
 * react to. Pause sets the time scale and broadcasts to every subscribed cBasic.
 */
using UnityEngine;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

[AddComponentMenu("DALNETRA/cBasicGameSeting")]
public class cBasicGameSetting : MonoBehaviour {

	[System.Serializable]
	public class cBasicGameData{
		public float SoundVolume;
		public float MusicVolume;
		public int LanguageIndex;
		public float MouseSensitivity;
		public float TouchSensitivity;
		
		/// <summary>
		/// Exposed read-only through Cash_Unlock; loading overwrites it unless m_bHave_Check_Buy is
		/// set.
		/// </summary>
		public ulong Cash_Unlock;
		public bool Turn_AD_Off;
	}
	protected cBasicGameData m_BasicGameData = new cBasicGameData();
	
	/// <summary>
	/// Lets deserialization bind only the settings record type; any other type name in the file
	/// throws SerializationException, which ends the load.
	/// </summary>
	private sealed class cBasicGameDataBinder : SerializationBinder{
		public override System.Type BindToType(string assemblyName, string typeName){
			if(typeName == typeof(cBasicGameData).FullName)
				return typeof(cBasicGameData);
			throw new SerializationException("Unexpected type in settings file: " + typeName);
		}
	}
	
	#region Instance
	private static cBasicGameSetting m_Instance;
	public static cBasicGameSetting Instance{get{return m_Instance;}}
	#endregion
	
    public bool FullScreen;

	#region sound
	public event CommonHandler Sound_Event;
	public event CommonHandler Music_Event;
	
	/// <summary>
	/// The setter raises Sound_Event even when the value is unchanged, so every listener recomputes
	/// its volume.
	/// </summary>
	public float SoundVolume{
		get{return m_BasicGameData.SoundVolume;}
		set{
			m_BasicGameData.SoundVolume = value;
			if(Sound_Event!=null)Sound_Event();
		}
	}
	public float MusicVolume{
		get{return m_BasicGameData.MusicVolume;}
		set{
			m_BasicGameData.MusicVolume = value;
			if(Music_Event != null)Music_Event();
		}
	}
	
	public float InitSoundVolume = 1f;
	public float InitMusicVolume = 1f;
	#endregion
	
	#region language
	public event LanguageHandler Set_Language_Event;
	public int LanguageIndex{
		get{return m_BasicGameData.LanguageIndex;}
		set{
			m_BasicGameData.LanguageIndex = value;
			// The options screen steps one past either end before it clamps, so only a real index is announced.
			if(Set_Language_Event != null && value >= 0 && value < Localization.knownLanguages.Length)
				Set_Language_Event((SystemLanguage)System.Enum.Parse(typeof(SystemLanguage), Localization.knownLanguages[value]));
		}
	}
	public int InitLanguageIndex;
	#endregion
	
	#region sensitivity
	public float MouseSensitivity{
		get{return m_BasicGameData.MouseSensitivity;}
		set{m_BasicGameData.MouseSensitivity = value;}
	}
	public float TouchSensitivity{
		get{return m_BasicGameData.TouchSensitivity;}
		set{m_BasicGameData.TouchSensitivity = value;}
	}
	
	public float InitMouseSensitivity = 1f;
	public float InitTouchSensitivity = 1f;
	#endregion
	
	#region fps
	public int Target_FPS = 30;
	public float GameSpeed = 1f;
	#endregion
	
    #region resolution
    public int ResolutionWidth = 1280;
    public int ResolutionHeight = 720;
    #endregion

	#region ad
	public bool Turn_AD_Off{
		get{return m_BasicGameData.Turn_AD_Off;}
		set{m_BasicGameData.Turn_AD_Off = value;}
	}
	#endregion
    
    #region screen size
    private Vector2 m_Origional_Screen_Size;
    public Vector2 Origional_Screen_Size {get{return m_Origional_Screen_Size;}}
    #endregion

	#region system freeze flag
	/// <summary>
	/// A single-bit value in the same mask form as the freeze flags that cBasic.Freeze compares.
	/// </summary>
	public static readonly int System_Freeze_Flag = 1;
	#endregion
	
	#region mono
	protected virtual void Awake () {
		if(m_Instance == null)
		{
			// The first instance survives scene loads; any later copy destroys its own object and
			// returns before touching the settings.
			DontDestroyOnLoad(gameObject);
			m_Instance = this;
		}
		else if(m_Instance != this)
		{
			Destroy(gameObject);
			return;
		}
		
		SoundVolume = InitSoundVolume;
		MusicVolume = InitMusicVolume;
		
		// Set directly because the setter only raises the event. InitLanguageIndex must be a valid
		// index into knownLanguages or this line throws.
		Localization.language = Localization.knownLanguages[InitLanguageIndex];
		LanguageIndex = InitLanguageIndex;
		
		MouseSensitivity = InitMouseSensitivity;
		TouchSensitivity = InitTouchSensitivity;
		
		Application.targetFrameRate = Target_FPS;
		Time.timeScale = GameSpeed;
        
        // Read before any resolution change, so this keeps the screen size at startup.
        m_Origional_Screen_Size.x = Screen.width;
        m_Origional_Screen_Size.y = Screen.height;
        if (FullScreen)
        {
            Screen.SetResolution(ResolutionWidth, ResolutionHeight, true);
        } 
	}
	public bool NeedLoad;
	public bool NeedSave;
	
	protected virtual void Start () {
		// Loading runs the setters again, so listeners subscribed by then receive the loaded
		// values through the events.
		if(NeedLoad)LoadGameSettings();
	}
	
    public void SaveGameSettings(){
		BinaryFormatter bf = new BinaryFormatter();
        //Application.persistentDataPath is a string, so if you wanted you can put that into debug.log if you want to know where save games are located
        using(FileStream file = File.Open(Application.persistentDataPath + "/BasicGameData.dat", FileMode.Create)){
			bf.Serialize(file, m_BasicGameData);
			file.Close();
		}
    }
    
    public void LoadGameSettings(){		
		if(File.Exists(Application.persistentDataPath + "/BasicGameData.dat")){
			BinaryFormatter bf = new BinaryFormatter();
			bf.Binder = new cBasicGameDataBinder();
			FileStream file = File.Open(Application.persistentDataPath + "/BasicGameData.dat", FileMode.Open);
			cBasicGameData data = (cBasicGameData)bf.Deserialize(file);
			file.Close();
			
			TouchSensitivity  = data.TouchSensitivity;
			MouseSensitivity = data.MouseSensitivity;
			
			SoundVolume = data.SoundVolume;
			MusicVolume = data.MusicVolume;
			LanguageIndex = data.LanguageIndex;
			// Requires the stored index to lie within knownLanguages.
			Localization.language = Localization.knownLanguages[LanguageIndex];
			
			// When a purchase check has already run, its result is kept instead of the saved
			// value.
			if(!m_bHave_Check_Buy){
				m_BasicGameData.Cash_Unlock = data.Cash_Unlock;
			}
			
			Turn_AD_Off = data.Turn_AD_Off;
		}
    }
	
	protected virtual void OnDestroy(){		
	}
	#endregion
	
	
	public ulong Cash_Unlock{get{return m_BasicGameData.Cash_Unlock;}}
	protected bool m_bHave_Check_Buy;
	
	/// <summary>
	/// Resuming sets timeScale back to GameSpeed.
	/// </summary>
	public void Pause(bool pause){
		if(pause){
			Time.timeScale = 0;
		}			
		else{
			Time.timeScale = GameSpeed;
		}
		// Besides stopping scaled time, this tells every subscribed cBasic to pause, which halts
		// its Update logic and audio too.
		cBasic.All_Pause(pause);
	}
}
