// The host entry of the engine stand-in, shared by example/ and tests/: it steps frames, presses keys,
// sets the save folder, the scenes, the layers and the 2D collision matrix, seeds Random and resets the world.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class EngineHost
    {
        static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
        static string s_PendingLevel;
        static float s_FixedAccumulator;

        public static float FrameTime = 0.02f;
        static bool s_QuitPending;
        public static bool Ended { get; private set; }
        public static IList<string> Errors { get { return World.Errors; } }
        public static string LoadedLevel { get; private set; }

        // Destroys everything (with OnDisable / OnDestroy, so the game lets go of its static events)
        // and puts every static part of the engine back to its start.
        public static void Reset()
        {
            DestroyAll();
            foreach (var go in World.Objects.ToArray()) { go.m_Destroyed = true; foreach (var c in go.m_Components) c.m_Destroyed = true; }
            World.Reset();
            Coroutine.Reset();
            s_Scenes.Clear();
            s_PendingLevel = null; LoadedLevel = null;
            s_FixedAccumulator = 0f;
            s_QuitPending = Ended = false;
            FrameTime = 0.02f;
            Time.Reset();
            Input.Reset();
            Application.Reset();
            Screen.Reset();
            Physics2D.Reset();
            LayerMask.Reset();
            Camera.main = null;
            Random.InitState(0);
        }

        public static string PersistentDataPath { get { return Application.persistentDataPath; } set { Application.s_PersistentDataPath = value; } }
        public static void RegisterScene(string name, Action build) { s_Scenes[name] = build; }
        public static void SetLayer(int index, string name) { LayerMask.s_Names[index] = name; }
        public static void SetLayerCollision(int layerA, int layerB, bool collide) { Physics2D.IgnoreLayerCollision(layerA, layerB, !collide); }
        public static void Seed(int seed) { Random.InitState(seed); }

        // A prefab: a GameObject kept out of the scene; it gets no messages until copied by Instantiate.
        public static GameObject CreatePrefab(string name)
        {
            var go = new GameObject(name);
            go.m_IsPrefab = true;
            return go;
        }

        public static void PressKey(KeyCode key) { Input.s_Down.Add(key); Input.s_Held.Add(key); }
        public static void HoldKey(KeyCode key, bool held) { if (held) Input.s_Held.Add(key); else Input.s_Held.Remove(key); }

        // Calls a method by name on every behaviour of the object, as a button message or an animation event would.
        public static void Send(GameObject target, string methodName, object value = null) { target.SendMessage(methodName, value); }

        public static void LoadLevel(string name) { s_PendingLevel = name; ApplyLevelLoad(); }
        internal static void RequestLevel(string name) { s_PendingLevel = name; }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames && !Ended; i++) Frame();
        }

        static void Frame()
        {
            Time.frameCount++;
            GUI.Drawn.Clear();
            World.ProcessDestroys();
            Time.unscaledDeltaTime = FrameTime;
            float scaled = FrameTime * Time.timeScale;
            RunStarts();
            if (Time.timeScale > 0f)
            {
                s_FixedAccumulator += scaled;
                while (s_FixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
                {
                    s_FixedAccumulator -= Time.fixedDeltaTime;
                    Time.deltaTime = Time.fixedDeltaTime;
                    RunStarts();
                    foreach (var mb in World.Behaviours.ToArray()) if (mb.Live) World.Send(mb, "FixedUpdate");
                    Physics2D.Simulate(Time.fixedDeltaTime);
                    Time.fixedTime += Time.fixedDeltaTime;
                }
            }
            Time.deltaTime = scaled;
            Time.time += scaled;
            Time.realtimeSinceStartup += FrameTime;
            RunStarts();
            foreach (var mb in World.Behaviours.ToArray()) if (mb.Live) World.Send(mb, "Update");
            Coroutine.RunNextFrame();
            foreach (var mb in World.Behaviours.ToArray()) if (mb.Live) World.Send(mb, "OnGUI");
            Coroutine.RunEndOfFrame();
            World.ProcessDestroys();
            Input.s_Down.Clear();
            if (s_QuitPending) DestroyAll();
            else if (s_PendingLevel != null) ApplyLevelLoad();
        }

        static void RunStarts()
        {
            foreach (var mb in World.Behaviours.ToArray())
                if (!mb.m_Started && mb.Live) { mb.m_Started = true; World.Send(mb, "Start"); }
        }

        static void ApplyLevelLoad()
        {
            string level = s_PendingLevel;
            s_PendingLevel = null;
            foreach (var go in World.Objects.ToArray())
                if (go.transform.parent == null && !go.m_KeepOnLoad && !go.m_IsPrefab) World.QueueDestroy(go);
            World.ProcessDestroys();
            LoadedLevel = level;
            if (s_Scenes.TryGetValue(level, out var build)) build();
        }

        internal static void Quit() { s_QuitPending = true; }

        // Application.Quit ends the run: every object is destroyed, so OnDestroy runs (and saves).
        public static void DestroyAll()
        {
            Ended = true;
            foreach (var go in World.Objects.ToArray()) if (go.transform.parent == null) World.QueueDestroy(go);
            World.ProcessDestroys();
        }
    }
}
