// Plain stand-in for the Android native plug-in (ads, billing, social); no real service is reached.
using UnityEngine;

/// <summary>
/// The one instance of T, made on first use as a GameObject named after T and kept across scene loads;
/// made again if it was destroyed.
/// </summary>
public abstract class SA_Singleton<T> : EventDispatcher where T : MonoBehaviour {
	private static T m_Instance;
	public static T instance{
		get{
			if(m_Instance == null){
				m_Instance = new GameObject(typeof(T).Name).AddComponent<T>();
				DontDestroyOnLoad(m_Instance.gameObject);
			}
			return m_Instance;
		}
	}
}
