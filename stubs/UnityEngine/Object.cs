// Plain stand-in for UnityEngine.Object and its lifetime rules (destroy at the frame's end, copies by Instantiate); it is no engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool m_Destroyed;
        string m_Name = "";
        public Object() { if (!(this is GameObject) && !(this is Component)) World.Assets.Add(this); }
        public virtual string name { get { return m_Name; } set { m_Name = value ?? ""; } }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static implicit operator bool(Object exists) { return !ReferenceEquals(exists, null) && !exists.m_Destroyed; }
        public static bool operator ==(Object x, Object y)
        {
            bool xNull = !x, yNull = !y;
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) { return !(x == y); }
        public override bool Equals(object other) { return other is Object o ? this == o : (other == null && !this); }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

        public static void Destroy(Object obj) { if (obj) World.QueueDestroy(obj); }
        public static void DestroyObject(Object obj) { Destroy(obj); }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go) go.transform.root.gameObject.m_KeepOnLoad = true;
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (var go in World.Objects.ToArray())
            {
                if (!go || !go.activeInHierarchy) continue;
                if (type.IsAssignableFrom(typeof(GameObject))) found.Add(go);
                foreach (var c in go.m_Components)
                    if (type.IsInstanceOfType(c) && c) found.Add(c);
            }
            // The stub also returns every live Object that is neither a GameObject nor a
            // Component, unlike Unity's FindObjectsOfType, which leaves out assets.
            found.AddRange(World.Assets.Where(o => type.IsInstanceOfType(o) && o));
            return found.ToArray();
        }

        // Copies the whole GameObject; a Component gives back the matching component of the copy.
        public static Object Instantiate(Object original)
        {
            // An original that is neither a GameObject nor a Component fails the cast here with
            // InvalidCastException, unlike Unity, which clones such an asset; a null original
            // gives NullReferenceException instead of Unity's ArgumentException.
            var t = original is GameObject go ? go.transform : ((Component)original).transform;
            return Instantiate(original, t.position, t.rotation);
        }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var c = original as Component;
            var go = c is null ? (GameObject)original : c.gameObject;
            var copy = World.Copy(go, position, rotation);
            return c is null ? copy : copy.m_Components[go.m_Components.IndexOf(c)];
        }
        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
    }

    // The world: every live GameObject, every behaviour, the destroy queue and message dispatch.
    internal static class World
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Object> Assets = new List<Object>();	// every Object that is neither a GameObject nor a Component
        static readonly List<Object> s_DestroyQueue = new List<Object>();
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static readonly List<string> Errors = new List<string>();

        internal static void Reset()
        {
            Objects.Clear(); Behaviours.Clear(); Assets.Clear(); s_DestroyQueue.Clear(); Errors.Clear();
        }

        internal static void QueueDestroy(Object obj) { if (!s_DestroyQueue.Contains(obj)) s_DestroyQueue.Add(obj); }

        internal static void ProcessDestroys()
        {
            while (s_DestroyQueue.Count > 0)
            {
                var batch = s_DestroyQueue.ToArray();
                s_DestroyQueue.Clear();
                foreach (var obj in batch) DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) go.PropagateActive(false);
                foreach (var t in go.transform.Hierarchy().ToArray())
                    foreach (var c in t.gameObject.m_Components.ToArray())
                        if (c is MonoBehaviour mb && mb.m_Awoken) Send(mb, "OnDestroy");
                foreach (var t in go.transform.Hierarchy().ToArray())
                {
                    foreach (var c in t.gameObject.m_Components) { c.m_Destroyed = true; if (c is MonoBehaviour mb) Behaviours.Remove(mb); }
                    t.gameObject.m_Destroyed = true;
                    Objects.Remove(t.gameObject);
                }
                go.transform.DetachFromParent();
            }
            else if (obj is Component c)
            {
                // Destroying a Transform does nothing here and logs nothing, unlike Unity, which
                // reports an error.
                if (c is Transform) return;
                if (c is MonoBehaviour mb)
                {
                    if (mb.m_EnabledState) { mb.m_EnabledState = false; Send(mb, "OnDisable"); }
                    if (mb.m_Awoken) Send(mb, "OnDestroy");
                    Behaviours.Remove(mb);
                }
                c.gameObject.m_Components.Remove(c);
                c.m_Destroyed = true;
            }
            else obj.m_Destroyed = true;
        }

        // Finds a message by name on the runtime type, public or not, most derived first.
        internal static MethodInfo FindMethod(Type type, string name, int argc)
        {
            var key = (type, name, argc);
            if (s_Methods.TryGetValue(key, out var m)) return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argc);
                if (m != null) break;
            }
            s_Methods[key] = m;
            return m;
        }

        internal static bool Send(Component target, string name, params object[] args)
        {
            var m = FindMethod(target.GetType(), name, args.Length);
            if (m == null) return false;
            var ps = m.GetParameters();
            for (int i = 0; i < args.Length; i++)
                if (args[i] != null && !ps[i].ParameterType.IsInstanceOfType(args[i])) return false;
            try
            {
                var result = m.Invoke(target, args);
                if (result is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                var inner = e.InnerException ?? e;
                string text = target.GetType().Name + "." + name + ": " + inner.GetType().Name + ": " + inner.Message + "\n" + inner.StackTrace;
                Errors.Add(text);
                Console.Error.WriteLine("Exception in " + text);
            }
            return true;
        }

        // Copies a hierarchy: constructors first, then the serialized fields with references
        // inside the copied hierarchy pointed at the copies; then Awake / OnEnable if active.
        internal static GameObject Copy(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            var root = CopyShell(original, null, map);
            root.transform.localPosition = position;
            root.transform.localRotation = rotation;
            root.transform.localScale = original.transform.localScale;
            foreach (var pair in map)
                if (pair.Key is Component src && !(src is Transform)) CopyFields(src, (Component)pair.Value, map);
            foreach (var t in root.transform.Hierarchy()) t.gameObject.m_Building = false;
            if (root.activeInHierarchy) root.PropagateActive(true);
            return root;
        }

        static GameObject CopyShell(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            // A name that already ends in "(Clone)" keeps its name here, unlike Unity, which
            // appends "(Clone)" again, so cloning a clone gives "(Clone)(Clone)" there.
            var go = new GameObject(src.name.EndsWith("(Clone)") || parent != null ? src.name : src.name + "(Clone)");
            go.m_Building = true;
            go.layer = src.layer;
            go.m_ActiveSelf = src.m_ActiveSelf;
            map[src] = go; map[src.transform] = go.transform;
            if (parent != null)
            {
                go.transform.SetParentRaw(parent);
                go.transform.localPosition = src.transform.localPosition;
                go.transform.localRotation = src.transform.localRotation;
                go.transform.localScale = src.transform.localScale;
            }
            foreach (var c in src.m_Components)
            {
                if (c is Transform) continue;
                map[c] = go.AddComponentRaw(c.GetType());
            }
            foreach (var child in src.transform.m_Children) CopyShell(child.gameObject, go.transform, map);
            return go;
        }

        static readonly object Skip = new object();

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            for (var t = src.GetType(); t != typeof(Component); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized) continue;
                    if (!engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    var value = CopyValue(f.GetValue(src), f.FieldType, map);
                    if (value != Skip) f.SetValue(dst, value);
                }
            }
            dst.CopiedFrom(src);
        }

        // Unity's serialization rules: plain values, engine structs, object references (remapped),
        // arrays and lists of those, and [Serializable] classes; anything else keeps its initializer.
        static object CopyValue(object value, Type type, Dictionary<Object, Object> map)
        {
            if (typeof(Object).IsAssignableFrom(type))
                return value is Object uo && map.TryGetValue(uo, out var mapped) ? mapped : value;
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type.IsValueType && type.Namespace == "UnityEngine") return value;
            if (type.IsArray)
            {
                if (value == null) return null;
                var arr = (Array)value;
                var copy = Array.CreateInstance(type.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++)
                {
                    var item = CopyValue(arr.GetValue(i), type.GetElementType(), map);
                    if (item == Skip) return Skip;
                    copy.SetValue(item, i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                if (value == null) return null;
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value)
                {
                    var v = CopyValue(item, type.GetGenericArguments()[0], map);
                    if (v == Skip) return Skip;
                    list.Add(v);
                }
                return list;
            }
            if (!type.IsSerializable || type.IsAbstract || type.IsGenericType || typeof(Delegate).IsAssignableFrom(type)
                || type.Namespace != null && type.Namespace.StartsWith("System")) return Skip;
            if (value == null) return type.IsValueType ? Skip : Activator.CreateInstance(type, true);
            var result = type.IsValueType ? value : Activator.CreateInstance(type, true);
            foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (f.IsNotSerialized || !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                var v = CopyValue(f.GetValue(value), f.FieldType, map);
                if (v != Skip) f.SetValue(result, v);
            }
            return result;
        }
    }
}
