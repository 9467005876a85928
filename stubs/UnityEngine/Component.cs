// Plain stand-in for UnityEngine's Component, Behaviour, MonoBehaviour, coroutines and script attributes; it is no engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] GameObject m_GameObject;
        internal virtual void CopiedFrom(Component src) { }
        internal virtual void Attached() { }
        internal void Attach(GameObject go) { m_GameObject = go; }
        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject.transform; } }
        public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }

        public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
        public void SendMessage(string methodName) { m_GameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { m_GameObject.SendMessage(methodName, value); }

        // The Unity 4 shortcut properties.
        public Animation animation { get { return GetComponent<Animation>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
    }

    public class Behaviour : Component
    {
        bool m_Enabled = true;
        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (!value && this is Collider2D col) Physics2D.Forget(col);
                if (this is MonoBehaviour mb && gameObject != null && gameObject.activeInHierarchy && mb.m_Awoken)
                {
                    if (value) mb.Activate(); else mb.Deactivate();
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool m_Awoken, m_Started, m_EnabledState;

        internal void Activate()
        {
            if (!m_Awoken) { m_Awoken = true; World.Send(this, "Awake"); }
            if (this && enabled && !m_EnabledState && gameObject.activeInHierarchy) { m_EnabledState = true; World.Send(this, "OnEnable"); }
        }
        internal void Deactivate()
        {
            if (m_EnabledState) { m_EnabledState = false; World.Send(this, "OnDisable"); }
        }
        internal bool Live { get { return this && m_EnabledState && gameObject.activeInHierarchy; } }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine { Routine = routine, Owner = this };
            Coroutine.Advance(co);
            return co;
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator Routine;
        internal MonoBehaviour Owner;
        internal bool Done;
        static readonly List<Coroutine> s_NextFrame = new List<Coroutine>();
        static readonly List<Coroutine> s_EndOfFrame = new List<Coroutine>();

        internal static void Reset() { s_NextFrame.Clear(); s_EndOfFrame.Clear(); }

        internal static void Advance(Coroutine co)
        {
            bool more;
            try { more = co.Routine.MoveNext(); }
            catch (Exception e)
            {
                World.Errors.Add(co.Owner.GetType().Name + " coroutine: " + e);
                Console.Error.WriteLine("Exception in coroutine of " + co.Owner.GetType().Name + ": " + e);
                more = false;
            }
            if (!more) { co.Done = true; return; }
            // Only WaitForEndOfFrame gets its own queue; every other yielded value,
            // WaitForFixedUpdate included, resumes on the next frame's pass here, whereas Unity
            // resumes WaitForFixedUpdate after the next physics step.
            if (co.Routine.Current is WaitForEndOfFrame) s_EndOfFrame.Add(co); else s_NextFrame.Add(co);
        }

        static void Run(List<Coroutine> list)
        {
            var batch = list.ToArray();
            list.Clear();
            foreach (var co in batch)
            {
                if (!co.Owner || !co.Owner.gameObject.activeInHierarchy) continue;
                if (co.Routine.Current is Coroutine inner && !inner.Done) { s_NextFrame.Add(co); continue; }
                Advance(co);
            }
        }
        internal static void RunNextFrame() { Run(s_NextFrame); }
        internal static void RunEndOfFrame() { Run(s_EndOfFrame); }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
}
