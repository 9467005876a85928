// Plain stand-in for the Android native plug-in (ads, billing, social); no real service is reached.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Event passed to a DataEventHandlerFunction; data is whatever the dispatcher handed in.
/// </summary>
public class CEvent {
	private object m_Data;	public object data{get{return m_Data;}}
	public CEvent(object data){ m_Data = data; }
}

/// <summary>
/// Listeners by event name, called in the order they were added, at once (synchronously).
/// </summary>
public class EventDispatcher : MonoBehaviour {
	private Dictionary<string, List<Delegate>> m_Listeners = new Dictionary<string, List<Delegate>>();

	public void addEventListener(string eventName, EventHandlerFunction handler){ Add(eventName, handler); }
	public void addEventListener(string eventName, DataEventHandlerFunction handler){ Add(eventName, handler); }
	public void removeEventListener(string eventName, EventHandlerFunction handler){ Remove(eventName, handler); }
	public void removeEventListener(string eventName, DataEventHandlerFunction handler){ Remove(eventName, handler); }

	/// <summary>
	/// Calls each listener of the name; a listener may add or remove listeners while it runs,
	/// which takes effect from the next dispatch.
	/// </summary>
	public void dispatch(string eventName, object data = null){
		List<Delegate> list;
		if(!m_Listeners.TryGetValue(eventName, out list)) return;
		foreach(Delegate d in list.ToArray()){
			if(d is EventHandlerFunction) ((EventHandlerFunction)d)();
			else ((DataEventHandlerFunction)d)(new CEvent(data));
		}
	}

	private void Add(string eventName, Delegate handler){
		if(handler == null) return;
		List<Delegate> list;
		if(!m_Listeners.TryGetValue(eventName, out list)){
			list = new List<Delegate>();
			m_Listeners[eventName] = list;
		}
		list.Add(handler);
	}

	private void Remove(string eventName, Delegate handler){
		List<Delegate> list;
		if(handler != null && m_Listeners.TryGetValue(eventName, out list)) list.Remove(handler);
	}
}
