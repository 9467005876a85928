/*
 * Background-music component built on cBasic that keeps a static instance and drives one
 * AudioSource each frame. In random mode, Update starts a non-looping clip after each silent gap
 * of Dwell_Time. That clip is the default clip if one is set, else a Data_Array pick avoiding the
 * last Avoid_Num choices. Otherwise Update loops the default clip. Play_BGM and Stop_BGM switch
 * random mode off. Fade_Out_To ramps the volume down linearly, then loops the chosen Data_Array
 * entry.
 */
using UnityEngine;
using System.Collections;public class cBGM : cBasic {
	[System.Serializable]
	public class Clip_Data{
		public AudioClip Clip;
		public float Volume=.5f;
	}
	
	public bool Auto_Play=true;
	public bool Random=true;
	public bool Never_End=true;
	bool m_bDone=false;
	public float Dwell_Time;
	float m_fTimer=0;
	public int Avoid_Num=2;
	/// <summary>
	/// Recent picked indices for PickOne, prefilled with -1 so no real index is excluded at first.
	/// </summary>
	System.Collections.Generic.List<int> m_Avoid_List;
	
	public Clip_Data Deault_Clip_Data;
	public Clip_Data[] Data_Array;
	
	System.Collections.Generic.Dictionary<string,Clip_Data> m_Clip_Data_Dic=new System.Collections.Generic.Dictionary<string, Clip_Data>();
	
	static cBGM m_Instance;
	public static cBGM Instance{
		get{ return m_Instance;}
	}
	
	public static bool IsPlaying{
		get{ if(m_Instance){return m_Instance.audio.isPlaying;}else{return false;}}
	}
	
	protected override void Awake ()
	{
		base.Awake ();
		m_Instance=this;
		m_Avoid_List=new System.Collections.Generic.List<int>();
		for(int i=0;i<Avoid_Num;i++){
			m_Avoid_List.Add(-1);
		}
		for(int i=0;i<Data_Array.Length;i++){
			// Keyed by clip name; a later entry with the same name is skipped.
			if(!m_Clip_Data_Dic.ContainsKey(Data_Array[i].Clip.name)){
				m_Clip_Data_Dic.Add(Data_Array[i].Clip.name,Data_Array[i]);
			}
		}
	}
	
	protected override void OnDestroy (){
		base.OnDestroy ();
		m_Instance=null;
	}
	
	protected override void Update (){
		base.Update ();
		if(m_bIsFrozen||m_bIsPaused){
			return;
		}
		if(m_fFade_Out_Timer>0){
			if(m_Current_Clip_Data!=null){
				m_fFade_Out_Timer-=Time.deltaTime;
				// Volume falls linearly from the full level to zero as the timer counts down.
				audio.volume=m_Current_Clip_Data.Volume*cBasicGameSetting.Instance.MusicVolume*this.m_fOrigionVolumeInEditor*Mathf.Lerp(0,1,m_fFade_Out_Timer/m_fFade_Time);
			}else{
				m_fFade_Out_Timer=0;
			}
			// When the fade ends, or at once if nothing was current, the target clip loops.
			if(m_fFade_Out_Timer<=0){
				m_Current_Clip_Data=Data_Array[m_iFade_Index];
				this.Play(m_Current_Clip_Data,true);
			}
			
		}
		
		if(Random&&Auto_Play){
			if(!audio.isPlaying){
				// With Never_End off, only one random clip is ever started.
				if(!m_bDone){
					m_fTimer+=Time.deltaTime;
					if(m_fTimer>=Dwell_Time){
						this.Random_Play();
						m_fTimer=0;
						if(!Never_End){
							m_bDone=true;
						}
					}
				}
			}
			
		}else{
			if(Deault_Clip_Data.Clip!=null){
				if(!audio.isPlaying&&Auto_Play){
					m_fTimer+=Time.deltaTime;
					if(m_fTimer>=Dwell_Time){
						m_Current_Clip_Data=Deault_Clip_Data;
						this.Play(Deault_Clip_Data,true);
					}
				}
			}
			
		}
	}
	
	void Random_Play(){
		
		// A set default clip takes precedence over the random list.
		if(Deault_Clip_Data.Clip!=null){
			
			m_Current_Clip_Data=Deault_Clip_Data;
			
		}else if(Data_Array!=null&&Data_Array.Length>0){
			
			m_Current_Clip_Data=DalnetraTool.PickOne(Data_Array,m_Avoid_List);
			
		}
		if(m_Current_Clip_Data!=null){
			
			this.Play(m_Current_Clip_Data,false);
			
		}
		
	}
	
	void Play(Clip_Data cd,bool loop){
		m_fTimer=0;
		audio.loop=loop;
		audio.clip=cd.Clip;
		audio.volume=cd.Volume*cBasicGameSetting.Instance.MusicVolume*this.m_fOrigionVolumeInEditor;
		audio.Play();
	}
	
	void Play(string name,bool loop){
		if(!m_Clip_Data_Dic.ContainsKey(name)){
			return ;
		}
		// With Random off, Update follows the default-clip branch from then on.
		this.Random=false;
		m_Current_Clip_Data=m_Clip_Data_Dic[name];
		this.Play(m_Current_Clip_Data,loop);
	}
	
	void Stop(){
		this.Random=false;
		audio.Stop();
	}
	
	public void Stop_BGM(){
		if(m_Instance){
			m_Instance.Stop();
		}
	}
	
	public void Play_BGM(string name,bool loop){
		if(m_Instance){
			m_Instance.Play(name,loop);
		}
	}
	
	/// <summary>
	/// Reapplies the volume formula when the music setting changes, so a playing clip follows it.
	/// </summary>
	protected override void GM_Music_Change (){
		if(m_Current_Clip_Data!=null){
			audio.volume=m_Current_Clip_Data.Volume*cBasicGameSetting.Instance.MusicVolume*this.m_fOrigionVolumeInEditor;
		}
	}
	
	float m_fFade_Time;
	float m_fFade_Out_Timer;
	int m_iFade_Index;
	Clip_Data m_Current_Clip_Data;
	
	public void Fade_Out_To(int index, float fade_time){
		if(Data_Array==null||index>=Data_Array.Length){
			return ;
		}
		this.m_fFade_Time = fade_time;
		this.m_fFade_Out_Timer = fade_time;
		this.m_iFade_Index = index;
		// Turning Auto_Play off keeps both auto-play branches in Update from starting other music
		// after the fade.
		this.Auto_Play=false;
	}
}
