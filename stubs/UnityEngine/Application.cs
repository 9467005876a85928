// Plain stand-in for UnityEngine's Time, Application, Input, Screen, Debug, text assets and the immediate-mode GUI; it is no engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static float time { get; internal set; }
        public static float fixedTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = time = fixedTime = realtimeSinceStartup = 0f;
            fixedDeltaTime = 0.02f; timeScale = 1f; frameCount = 0;
        }
    }

    public sealed class AsyncOperation : YieldInstruction { public bool isDone { get; internal set; } }

    public sealed class Application
    {
        internal static string s_PersistentDataPath = ".";
        public static readonly List<string> OpenedURLs = new List<string>();
        public static string persistentDataPath { get { return s_PersistentDataPath; } }
        /// <summary>
        /// Always true here; in Unity it is false in the editor outside Play mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate { get; set; }
        /// <summary>
        /// Only records the URL in OpenedURLs; Unity hands it to the system's browser or handler.
        /// </summary>
        public static void OpenURL(string url) { OpenedURLs.Add(url); }
        public static void Quit() { EngineHost.Quit(); }
        public static void LoadLevel(string name) { EngineHost.RequestLevel(name); }
        public static AsyncOperation LoadLevelAsync(string name) { EngineHost.RequestLevel(name); return new AsyncOperation(); }
        internal static void Reset() { OpenedURLs.Clear(); targetFrameRate = 0; }
    }

    public sealed class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static bool fullScreen { get; private set; }
        /// <summary>
        /// The new size shows at once here, while Unity applies a resolution change only after the
        /// current frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; fullScreen = fullscreen; }
        internal static void Reset() { width = 1280; height = 720; fullScreen = false; }
    }

    public sealed class Input
    {
        internal static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
        public static bool GetKey(KeyCode key) { return s_Held.Contains(key); }
        internal static void Reset() { s_Down.Clear(); s_Held.Clear(); }
    }

    public enum KeyCode
    {
        None = 0, Escape = 27, C = 99, M = 109, O = 111, P = 112, T = 116, U = 117,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, F11 = 292, F12 = 293,
    }

    public sealed class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine(message); }
        /// <summary>
        /// Does nothing in this stub, unlike Unity, where it pauses the editor.
        /// </summary>
        public static void Break() { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public enum SystemLanguage
    {
        Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7,
        Danish = 8, Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15,
        Greek = 16, Hebrew = 17, Icelandic = 19, Indonesian = 20, Italian = 21, Japanese = 22, Korean = 23,
        Latvian = 24, Lithuanian = 25, Norwegian = 26, Polish = 27, Portuguese = 28, Romanian = 29, Russian = 30,
        SerboCroatian = 31, Slovak = 32, Slovenian = 33, Spanish = 34, Swedish = 35, Thai = 36, Turkish = 37,
        Ukrainian = 38, Vietnamese = 39, Hungarian = 18, Unknown = 40,
    }

    public class TextAsset : Object
    {
        readonly string m_Text;
        public TextAsset(string text) { m_Text = text; }
        public string text { get { return m_Text; } }
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public sealed class GUIStyle { }
    public sealed class GUILayoutOption { }
    public class GUI
    {
        public static readonly List<string> Drawn = new List<string>();
        /// <summary>
        /// Never reports a click: it always returns false and only records the label, while Unity
        /// returns true on the frame the button is clicked.
        /// </summary>
        public static bool Button(Rect position, string text, GUIStyle style) { Drawn.Add("button " + text); return false; }
        public static void DrawTexture(Rect position, Texture image) { Drawn.Add("texture " + (image ? image.name : "")); }
    }
    public class GUILayout
    {
        public static void Label(string text, params GUILayoutOption[] options) { GUI.Drawn.Add(text); }
    }
}
