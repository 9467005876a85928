/*
 * Base component that lets a game object be paused, frozen, pooled, timed out and flashed. Two
 * static events reach every enabled instance: All_Pause calls Pause, and FreezeSomething calls
 * Freeze. OnEnable subscribes to them and OnDisable unsubscribes. Freeze keeps a bit record of the
 * flags holding the object, and only when that record changes between empty and non-empty does it
 * stop or restore physics, animation and audio. Awake and the freeze methods store the original
 * values that are restored. FixedUpdate runs the lifetime countdown, one repeating timer callback
 * and a list of delayed calls, all skipped while paused or frozen; Update only ends the material
 * flash.
 */
using UnityEngine;
using PathologicalGames;
using System.Collections.Generic;

public class cBasic : MonoBehaviour ,iSpawnInterface
{
	/// <summary>
	/// Delayed calls added by Add_Uncertain_Event. The list is created on first use, so it stays
	/// null for an object that never schedules one.
	/// </summary>
	private List<Uncertain_Time_Fun> m_Uncertain_List;
	/// <summary>
	/// Built in Awake from the object name and the runtime type, so an object named Box running
	/// cBasic gives Box_cBasic.
	/// </summary>
	protected string m_Basic_Script_Name;	public string Basic_Script_Name{get{return m_Basic_Script_Name;}}
	
	#region freeze
	/// <summary>
	/// Only instances subscribe, and only through OnEnable; FreezeSomething is the way to raise it.
	/// </summary>
	private static event FreezeHandler Freeze_Event;
	public static event BooleanHandler PauseEvent;
	
	/// <summary>
	/// Reaches only enabled instances that had Paused_When_Game_Paused set when they were enabled.
	/// </summary>
	public static void All_Pause(bool pause){
		if(PauseEvent != null)PauseEvent(pause);
	}
	
	/// <summary>
	/// The flag is a bit mask. Each instance ignores it unless it shares a bit with that instance's
	/// own Freeze_Flag.
	/// </summary>
	public static void FreezeSomething(int flag, bool freeze){
		if(Freeze_Event != null)Freeze_Event(flag, freeze);
	}

	[SerializeField]protected bool m_bIsFrozen;	public bool IsFrozen{get{return m_bIsFrozen;}}
	/// <summary>
	/// Bit mask of the freeze sources this object reacts to; OnOff_Freeze_Flag changes it at run
	/// time.
	/// </summary>
	public int Freeze_Flag = (int)cFreeze_Flag_Type.Normal;
	/// <summary>
	/// Bits of the sources currently holding the object frozen; Freeze treats the object as frozen
	/// while this value is above zero.
	/// </summary>
	protected int m_iFreeze_Record;
	
	[SerializeField]protected bool m_bIsPaused;	public bool IsPause{get{return m_bIsPaused;}}
	
	/// <summary>
	/// Read in OnEnable and OnDisable to decide whether the object subscribes to PauseEvent.
	/// </summary>
	public bool Paused_When_Game_Paused = true;
	
	//Animation
	public bool EffectAnimation;	
	protected bool m_bAnimation_On_Off = true;
	protected float m_fOrigion_Particle_Speed;
	protected ParticleSystem m_Particle;
	/// <summary>
	/// Speeds to restore on unfreeze, keyed by animation state name.
	/// </summary>
	protected Dictionary<string, float>	m_OrigionAnimationSpeed_Dic = new Dictionary<string, float>();
	
	//Rigidbody
	public bool EffectPhysics;	
	/// <summary>
	/// When true, freezing also makes the body kinematic; otherwise gravity is cut and the body is
	/// put to sleep.
	/// </summary>
	public bool True_Rigid_Lock = true;
	protected bool m_bKinematic_Before_Freeze;
	protected bool m_bUsing_Gravity_Before_Freeze;
	protected Vector3 m_Velocity_Before_Freeze;
	protected Vector3 m_Angular_Velocity_Before_Freeze;
	protected float m_fGravity_Scale_Before_Freeze;
	protected Vector2 m_Velocity_Before_Freeze_2D;
	protected float m_fAngular_Velocity_Before_Freeze_2D;
	
	//Sound
	public bool EffectAudio;	
	public enum AudioType{
		Sound,
		Music
	}
	public AudioType Audio_Type = AudioType.Sound;
	protected bool m_bAudio_On_Off = true;
	protected bool m_bOrigionIsAudioPlaying;
	/// <summary>
	/// Inspector volume. The settings volume multiplies it, so 0.8 with a sound setting of 0.5
	/// plays at 0.4.
	/// </summary>
	protected float m_fOrigionVolumeInEditor;
	#endregion

	protected virtual void Awake()
    {
		m_Basic_Script_Name = gameObject.name+"_"+GetType().ToString();
		// The countdown starts from the inspector value; a DestroyTimer of zero or less never
		// times the object out.
		m_fDestroyTimer = DestroyTimer;
		
		// Records each state's starting speed, keyed by state name, before any freeze changes it.
		if(EffectAnimation && animation){
			foreach (AnimationState state in animation){
                m_OrigionAnimationSpeed_Dic.Add(state.name,state.speed);
			}
        }
		
		if(particleSystem){
			m_Particle = particleSystem;
			m_fOrigion_Particle_Speed = m_Particle.playbackSpeed;
			
			// The sorting layer is applied only when one is named, but the order is always
			// applied.
			if(!string.IsNullOrEmpty(Particle_Render_Layer)){
				m_Particle.renderer.sortingLayerName = Particle_Render_Layer;
			}
			m_Particle.renderer.sortingOrder = Particle_Render_Order;
		}
		
		if(audio){
			m_fOrigionVolumeInEditor = audio.volume;
		}
		
		if(renderer){
			m_Mesh_Render = renderer;
		}
    }
	
	protected virtual void OnSpawned() {}
	protected virtual void OnDespawned() {}
	
	private bool m_bCan_Despawn;
	protected SpawnPool m_From_Pool;
	/// <summary>
	/// Arms despawning for this pooled use and resets the lifetime countdown, so a reused object
	/// gets its full lifetime again.
	/// </summary>
	public virtual void When_Spawned(SpawnPool pool){
		m_bCan_Despawn = true;
		m_From_Pool = pool;
		
		m_fDestroyTimer = DestroyTimer;
	}
	
	protected virtual void OnDestroy(){
		if(m_bHave_Change_Material)
			Destroy_Changed_Material();
	}
	
	public virtual void When_Despawn(){		
		m_bCan_Despawn = false;		
		// Delayed calls belong to this life of the object, not to its next use from the pool.
		if(m_Uncertain_List != null)m_Uncertain_List.Clear();
		
		// int.MaxValue covers every positive bit, so all recorded freezes are released in one
		// call, as long as Freeze_Flag still has a bit set.
		if(m_bIsFrozen){
			Freeze(int.MaxValue, false);
		}
	}
	
	/// <summary>
	/// A pooled object returns to its pool only between When_Spawned and When_Despawn, so a second
	/// call after despawning does nothing. An object with no pool is destroyed instead.
	/// </summary>
	public virtual void Base_Despawn(){
		if(m_From_Pool && m_bCan_Despawn){			
			m_From_Pool.Despawn(this.transform, m_From_Pool.transform);
		}
		else if(m_From_Pool == null){
			Destroy(gameObject);
		}
		
	}
	
	/// <summary>
	/// OnDisable undoes these subscriptions, so a disabled object ignores pause, freeze and volume
	/// changes. The Sound branch expects the settings instance to exist, while the Music branch
	/// checks for it. Each volume handler is also called once here to apply the current setting.
	/// </summary>
	protected virtual void OnEnable()
    {		
		if(Paused_When_Game_Paused){
			PauseEvent += Pause;
		}
		
		Freeze_Event += Freeze;
		
		if(audio){
			if(Audio_Type == AudioType.Sound){
				cBasicGameSetting.Instance.Sound_Event += GM_Sound_Change;
				GM_Sound_Change();
			}
			else if(Audio_Type == AudioType.Music && cBasicGameSetting.Instance != null){
				cBasicGameSetting.Instance.Music_Event += GM_Music_Change;
				GM_Music_Change();
			}
		}        
    }
	
	protected virtual void OnDisable()
    {
		if(Paused_When_Game_Paused){
			PauseEvent -= Pause;
		}
		
		Freeze_Event -= Freeze;
		
		if(audio){
			if(Audio_Type == AudioType.Sound){
				cBasicGameSetting.Instance.Sound_Event -= GM_Sound_Change;
			}
			else if(Audio_Type == AudioType.Music && cBasicGameSetting.Instance != null){
				cBasicGameSetting.Instance.Music_Event -= GM_Music_Change;
			}
		}
	}
	
	// Use this for initialization
	protected virtual void Start () {
	}
	
	// Update is called once per frame
	protected virtual void Update () {
		
		// While paused the flash countdown stops, so the flash material stays until play resumes.
		if(m_bIsPaused)return;
		
		//Flash
		if(m_fFlash_Timer > 0)
		{
			m_fFlash_Timer -= Time.deltaTime;
			if(m_fFlash_Timer <= 0){
				Material_Switch_Back();
			}
		}
	}

	public float DestroyTimer;
	protected float m_fDestroyTimer;
	/// <summary>
	/// Each physics step handles the lifetime first, then the repeating timer, then the delayed
	/// calls. A despawn or destroy ends the step, so no timer fires afterwards.
	/// </summary>
	protected virtual void FixedUpdate(){		
		if(m_bIsPaused)return;
		
		// Unlike the flash in Update, a freeze also holds every timer here.
		if(m_bIsFrozen)return;
		
		if(m_fDestroyTimer > 0){			
			m_fDestroyTimer -= Time.fixedDeltaTime;			
			if(m_fDestroyTimer <= 0){
				if(m_From_Pool)
					Base_Despawn();
				else
					Destroy(gameObject);
				return;
			}
		}
		
		// The callback fires on every step once m_fFunTimer is at or below zero. Resetting the
		// timer is left to the callback, and Timer_Fun_Check lets a subclass hold the countdown.
		if(m_Timer_Fun_Event != null)
			if(Timer_Fun_Check())
			{
				m_fFunTimer -= Time.fixedDeltaTime;
				if(m_fFunTimer <= 0){
					m_Timer_Fun_Event();
				}
			}
		
		if(m_Uncertain_List != null)
			for(int i = m_Uncertain_List.Count-1; i >= 0; --i){
				m_Uncertain_List[i].Timer -= Time.fixedDeltaTime;
				if(m_Uncertain_List[i].Timer <= 0){
					m_Uncertain_List[i].Fun(m_Uncertain_List[i].Para);
					m_Uncertain_List.RemoveAt(i);
				}
			}
	}
	
    #region timer
	protected CommonHandler m_Timer_Fun_Event;
	protected float m_fFunTimer;
	protected virtual bool Timer_Fun_Check(){
		return true;
	}
	
	public class Uncertain_Time_Fun{
		public float Timer;
		public UncertainHandler Fun;
		public object[] Para;
	}
	
	/// <summary>
	/// A time of zero or less fires on the next physics step that is neither paused nor frozen.
	/// </summary>
	protected void Add_Uncertain_Event(float time, UncertainHandler fun, object[] para){
		if(m_Uncertain_List == null)m_Uncertain_List = new List<Uncertain_Time_Fun>();
		Uncertain_Time_Fun new_temp = new Uncertain_Time_Fun();
		new_temp.Timer = time;
		new_temp.Fun = fun;
		new_temp.Para = para;
		m_Uncertain_List.Add(new_temp);
	}

	#endregion
	
	#region animation
	/// <summary>
	/// Turning a flag off first releases any freeze that flag holds, so the object is never left
	/// frozen by a source it no longer hears.
	/// </summary>
	public void OnOff_Freeze_Flag(int flag, bool onoff){
		if(onoff == false && (m_iFreeze_Record & flag) > 0){
			Freeze(flag,false);
		}
		
		if(onoff)
			Freeze_Flag |= flag;
		else
			Freeze_Flag &= ~flag;
	}
	
	/// <summary>
	/// Example: with Freeze_Flag 3, freezing with flag 1 and then flag 2 makes the record 3 and
	/// stops the object only once. Releasing flag 1 leaves 2, so nothing restarts until flag 2 is
	/// released too.
	/// </summary>
	public virtual void Freeze(int flag, bool freeze){
		if( (Freeze_Flag & flag) == 0)return;
		
		if(freeze)
			m_iFreeze_Record |= flag;
		else
			m_iFreeze_Record &= ~flag;
				
		bool temp = m_iFreeze_Record > 0;
		// Only a change between frozen and unfrozen touches physics, animation and audio, so
		// stored originals are never overwritten with already-frozen values.
		if(m_bIsFrozen == temp){return;}
		else m_bIsFrozen = temp;
		
		
		if(EffectPhysics) On_Off_Physics(!m_bIsFrozen);
		if(EffectAnimation) On_Off_All_Animation(!temp);
		// Audio resumes only if the game is not also paused.
		if(EffectAudio) On_Off_Audio(!temp && !m_bIsPaused);
	}
	
	protected void On_Off_All_Animation(bool onOff){
		if(m_Particle){
			if(onOff)
				m_Particle.playbackSpeed = m_fOrigion_Particle_Speed;
			else{
				// The current speed is stored before zeroing, so unfreezing restores the speed in
				// effect at freeze time rather than the one from Awake.
				m_fOrigion_Particle_Speed = m_Particle.playbackSpeed;
				m_Particle.playbackSpeed = 0;
			}
		}
		
		if(!animation)return;
		
		
		if(onOff){
			foreach (AnimationState state in animation){
				// Each state must have a stored speed; a state with no entry in the dictionary
				// makes this lookup throw.
				state.speed = m_OrigionAnimationSpeed_Dic[state.name];
			}
            m_bAnimation_On_Off = true;
		}
		else{
            // Speeds are captured only on the first stop; a repeated stop would otherwise record
            // the zeros.
            if(m_bAnimation_On_Off){
                m_OrigionAnimationSpeed_Dic.Clear();
			    foreach (AnimationState state in animation){
					if(!m_OrigionAnimationSpeed_Dic.ContainsKey(state.name)){
						m_OrigionAnimationSpeed_Dic.Add(state.name,state.speed);
					}
					
					
					state.speed = 0;
				}
            }
			
            m_bAnimation_On_Off = false;
		}
	}
	
	protected void On_Off_Audio(bool onOff){
		if(!audio)return;
			
		if(onOff){
			// Only audio that was playing when stopped is restarted.
			if(m_bOrigionIsAudioPlaying){
				audio.Play();
			}
            m_bAudio_On_Off = true;
		}
		else{
            if(m_bAudio_On_Off){
				m_bOrigionIsAudioPlaying = audio.isPlaying;
				audio.Pause();
			}
            m_bAudio_On_Off = false;
		}
	}
	
	protected void On_Off_Physics(bool onOff){
		// A 3D body takes precedence; the 2D body is used only when there is no 3D one.
		if(!rigidbody && !rigidbody2D )return;
		
		if(!onOff)
		{
			if(rigidbody){
				// A body that is already kinematic is left untouched. The flag that gets set also
				// makes the unfreeze branch skip restoring it; every freeze records it anew.
				if(rigidbody.isKinematic){
					m_bKinematic_Before_Freeze = rigidbody.isKinematic;					
					return;
				}
				
				m_bUsing_Gravity_Before_Freeze = rigidbody.useGravity;
				m_Velocity_Before_Freeze = rigidbody.velocity;
				m_Angular_Velocity_Before_Freeze = rigidbody.angularVelocity;
				
				rigidbody.useGravity = false;
				rigidbody.Sleep();
				
				m_bKinematic_Before_Freeze = rigidbody.isKinematic;
				if(True_Rigid_Lock){
					rigidbody.isKinematic = true;
				}
			}
			else if(rigidbody2D){
				if(rigidbody2D.isKinematic){
					m_bKinematic_Before_Freeze = rigidbody2D.isKinematic;					
					return;
				}
				
				m_fGravity_Scale_Before_Freeze= rigidbody2D.gravityScale;
				m_Velocity_Before_Freeze_2D = rigidbody2D.velocity;
				m_fAngular_Velocity_Before_Freeze_2D = rigidbody2D.angularVelocity;
				
				rigidbody2D.gravityScale = 0;
				rigidbody2D.Sleep();
				
				m_bKinematic_Before_Freeze = rigidbody2D.isKinematic;
				if(True_Rigid_Lock){
					rigidbody2D.isKinematic = true;
				}
			}
		}
		else
		{
			// If the body was kinematic before the freeze, nothing is restored.
			if(m_bKinematic_Before_Freeze)return;
			
			if(rigidbody){
				rigidbody.isKinematic = false;
				rigidbody.useGravity = m_bUsing_Gravity_Before_Freeze;
				rigidbody.velocity = m_Velocity_Before_Freeze;
				rigidbody.angularVelocity = m_Angular_Velocity_Before_Freeze;
			}
			else if(rigidbody2D){
				rigidbody2D.isKinematic = false;
				rigidbody2D.gravityScale = m_fGravity_Scale_Before_Freeze;
				rigidbody2D.velocity = m_Velocity_Before_Freeze_2D;
				rigidbody2D.angularVelocity = m_fAngular_Velocity_Before_Freeze_2D;
			}
		}
	}
	#endregion
	
	/// <summary>
	/// Pause stops Update and FixedUpdate but leaves animation and physics alone. Only the audio is
	/// paused, and it stays paused on resume while a freeze still holds it.
	/// </summary>
	protected virtual void Pause(bool pause){	
		m_bIsPaused = pause;
		if(EffectAudio)On_Off_Audio(!pause && !m_bIsFrozen);
	}
	
	/// <summary>
	/// While animation is stopped, new speeds go into the stored table, so they take effect at the
	/// next unfreeze instead of restarting playback.
	/// </summary>
	public void SetAnimationSpeed(float speed, string animationName = null){
		if(animation == null){
			return;
		}
		
		if(animationName == null){
			if(m_bAnimation_On_Off){
				foreach (AnimationState state in animation){
					state.speed = speed;
				}
			}
			else{
				// The keys are copied first because assigning dictionary values while enumerating
				// its keys invalidates the enumerator.
				var keys = new List<string>(m_OrigionAnimationSpeed_Dic.Keys);
				foreach(var key in keys){
					m_OrigionAnimationSpeed_Dic[key] = speed;
				}
			}
		}
		else{
			if(m_bAnimation_On_Off){
				animation[animationName].speed = speed;
			}
			else{	
				m_OrigionAnimationSpeed_Dic[animationName] = speed;
			}
		}
	}	
	
	#region Destroy and freeze a while
	/// <summary>
	/// Seconds counted down on physics steps; zero or less turns the countdown off.
	/// </summary>
	public void DestroyTime(float time){
		m_fDestroyTimer = time;
	}
	#endregion
	
	#region sound
	protected virtual void GM_Sound_Change(){
		if(audio){
			audio.volume = m_fOrigionVolumeInEditor * cBasicGameSetting.Instance.SoundVolume;
		}
	}
	
	protected virtual void GM_Music_Change(){
		if(audio){
			audio.volume = m_fOrigionVolumeInEditor * cBasicGameSetting.Instance.MusicVolume;
		}
	}
	#endregion
	
	#region Flash material
	protected bool m_bHave_Change_Material;
	public Material Flash_Material;
	public float Flash_Time;
	
	protected Renderer m_Mesh_Render;
	protected Material m_Origional_Mat;
	
	protected float m_fFlash_Timer;
	public virtual void Material_Flash(){	
		// A flash that is already running is neither extended nor restarted.
		if(!m_Mesh_Render || !Flash_Material || m_fFlash_Timer > 0){			
			return;
		}
		
		// The original is captured once, so every later flash returns to the first material seen.
		if(m_Origional_Mat == null){
			m_Origional_Mat = m_Mesh_Render.material;
		}
		
		m_Mesh_Render.material = Flash_Material;
		m_bHave_Change_Material = true;
		
		m_fFlash_Timer = Flash_Time;
		
		m_bUsing_Flash_Mat = true;
	}
	protected bool m_bUsing_Flash_Mat;
	
	protected virtual void Material_Switch_Back(){
		// Destroys the material currently on the renderer before putting the original back.
		Destroy(m_Mesh_Render.material);
		m_Mesh_Render.material = m_Origional_Mat;			
		m_bUsing_Flash_Mat = false;
	}
	
	/// <summary>
	/// OnDestroy calls this once any flash has happened.
	/// </summary>
	protected virtual void Destroy_Changed_Material(){
		if(!m_Mesh_Render || !m_bHave_Change_Material)return;
				
		Destroy(m_Mesh_Render.material);
		if(m_Origional_Mat)Destroy(m_Origional_Mat);
	}
	#endregion
	
	#region particle render layer
	public string Particle_Render_Layer;
	public int Particle_Render_Order;
	#endregion
}
