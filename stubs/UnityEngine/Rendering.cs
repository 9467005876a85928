// Plain stand-in for UnityEngine's renderers, materials, meshes, textures, particles, camera, animation and audio:
// they hold state only (what was played, emitted, set); nothing is drawn or heard. It is no engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material m_Material;
        bool m_Instanced;
        public bool enabled { get; set; } = true;
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
        public bool castShadows { get; set; }
        public bool receiveShadows { get; set; }
        public Material sharedMaterial { get { return m_Material; } set { m_Material = value; m_Instanced = false; } }
        // The getter hands out a per-renderer copy, as Unity's does.
        public Material material
        {
            get
            {
                if (!m_Instanced || !m_Material)
                {
                    m_Material = m_Material ? new Material(m_Material) : new Material("Default-Material (Instance)");
                    m_Instanced = true;
                }
                return m_Material;
            }
            set { m_Material = value; m_Instanced = false; }
        }
        internal override void CopiedFrom(Component src) { m_Instanced = false; }
    }
    public sealed class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
        public Sprite sprite { get; set; }
    }
    public sealed class MeshRenderer : Renderer { }
    public sealed class ParticleSystemRenderer : Renderer { }
    public sealed class LineRenderer : Renderer
    {
        public readonly List<Vector3> Positions = new List<Vector3>();
        public float StartWidth, EndWidth;
        public void SetVertexCount(int count)
        {
            while (Positions.Count < count) Positions.Add(Vector3.zero);
            if (Positions.Count > count) Positions.RemoveRange(count, Positions.Count - count);
        }
        /// <summary>
        /// Indexes past the count grow the list here; Unity's SetPosition adds no vertices, so the
        /// count must be set first.
        /// </summary>
        public void SetPosition(int index, Vector3 position)
        {
            if (index >= Positions.Count) SetVertexCount(index + 1);
            Positions[index] = position;
        }
        public void SetWidth(float start, float end) { StartWidth = start; EndWidth = end; }
    }

    public class Material : Object
    {
        public readonly Dictionary<string, float> Floats = new Dictionary<string, float>();
        public Material(string name) { this.name = name; }
        public Material(Material source) { name = source.name + " (Instance)"; foreach (var p in source.Floats) Floats[p.Key] = p.Value; }
        public void SetFloat(string propertyName, float value) { Floats[propertyName] = value; }
        public float GetFloat(string propertyName) { return Floats.TryGetValue(propertyName, out var v) ? v : 0f; }
    }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public int[] triangles { get; set; } = new int[0];
        public Color[] colors { get; set; } = new Color[0];
        public void Clear() { vertices = new Vector3[0]; uv = new Vector2[0]; triangles = new int[0]; colors = new Color[0]; }
    }
    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
        public Mesh mesh { get { return sharedMesh ?? (sharedMesh = new Mesh()); } set { sharedMesh = value; } }
    }

    public sealed class Sprite : Object { }
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4 }
    public sealed class Texture2D : Texture
    {
        public Rect ReadFrom { get; private set; }
        public int Applied { get; private set; }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
        /// <summary>
        /// ReadPixels only records the rectangle and Apply only counts calls; in Unity they copy
        /// screen pixels and upload the texture.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { ReadFrom = source; }
        public void Apply() { Applied++; }
        // Reads the size of a PNG or JPEG; the pixels themselves are not kept.
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24) return false;
            if (data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                width = BigEndian(data, 16); height = BigEndian(data, 20);
                return true;
            }
            for (int i = 2; data[0] == 0xFF && data[1] == 0xD8 && i + 9 < data.Length;)
            {
                if (data[i] != 0xFF) return false;
                int marker = data[i + 1], length = data[i + 2] << 8 | data[i + 3];
                if (marker >= 0xC0 && marker <= 0xC3) { height = data[i + 5] << 8 | data[i + 6]; width = data[i + 7] << 8 | data[i + 8]; return true; }
                i += 2 + length;
            }
            return false;
        }
        static int BigEndian(byte[] d, int i) { return d[i] << 24 | d[i + 1] << 16 | d[i + 2] << 8 | d[i + 3]; }
    }

    public sealed class ParticleSystem : Component
    {
        public int Emitted { get; private set; }
        public bool isPlaying { get; private set; }
        public float playbackSpeed { get; set; } = 1f;
        public float startSpeed { get; set; } = 5f;
        public float startLifetime { get; set; } = 5f;
        /// <summary>
        /// Emit only adds to a counter that Clear resets; Unity spawns real particles.
        /// </summary>
        public void Emit(int count) { Emitted += count; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void Clear() { Emitted = 0; }
        internal override void Attached() { if (!gameObject.m_Building && !GetComponent<Renderer>()) gameObject.AddComponent<ParticleSystemRenderer>(); }
    }

    public sealed class Camera : Behaviour
    {
        static Camera s_Main;
        public float orthographicSize { get; set; } = 5f;
        /// <summary>
        /// Unity's Camera.main is read-only and takes the first enabled camera tagged MainCamera.
        /// This one can be set, and when unset it takes the first enabled camera on an active
        /// object, whatever its tag.
        /// </summary>
        public static Camera main
        {
            get
            {
                if (s_Main) return s_Main;
                foreach (var go in World.Objects) { var c = go.activeInHierarchy ? go.GetComponent<Camera>() : null; if (c && c.enabled) return c; }
                return null;
            }
            set { s_Main = value; }
        }
        float HalfWidth { get { return orthographicSize * Screen.width / Screen.height; } }
        // Orthographic: the camera's position is the screen's centre, orthographicSize is half its height.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var c = transform.position;
            return new Vector3((position.x - c.x) / (2f * HalfWidth) * Screen.width + Screen.width / 2f,
                (position.y - c.y) / (2f * orthographicSize) * Screen.height + Screen.height / 2f, position.z - c.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var c = transform.position;
            return new Vector3(c.x + (position.x - Screen.width / 2f) / Screen.width * 2f * HalfWidth,
                c.y + (position.y - Screen.height / 2f) / Screen.height * 2f * orthographicSize, c.z + position.z);
        }
    }

    public class TrackedReference { }
    public sealed class AnimationClip : Object
    {
        public float length { get; set; }
        public AnimationClip(string name, float length = 1f) { this.name = name; this.length = length; }
    }
    public sealed class AnimationState : TrackedReference
    {
        public AnimationClip clip { get; internal set; }
        public string name { get; set; }
        public float speed { get; set; } = 1f;
        public bool enabled { get; set; }
        public float normalizedTime { get; set; }
        public float weight { get; set; }
        public float length { get { return clip.length; } }
    }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public sealed class Animation : Behaviour, IEnumerable
    {
        List<AnimationState> m_States = new List<AnimationState>();
        public AnimationClip clip { get; set; }
        public readonly List<string> Played = new List<string>();
        public string Playing { get; private set; }
        public bool isPlaying { get { return Playing != null; } }
        public bool IsPlaying(string name) { return Playing == name; }
        public AnimationState this[string name] { get { return m_States.FirstOrDefault(s => s.name == name); } }
        public void AddClip(AnimationClip clip, string newName)
        {
            m_States.Add(new AnimationState { clip = clip, name = newName });
            if (this.clip == null) this.clip = clip;
        }
        public bool Play() { return clip != null && Play(clip.name); }
        public bool Play(PlayMode mode) { return Play(); }
        public bool Play(string animation, PlayMode mode) { return Play(animation); }
        public bool Play(string animation)
        {
            if (this[animation] == null) return false;
            Playing = animation;
            Played.Add(animation);
            return true;
        }
        /// <summary>
        /// CrossFade switches at once and ignores fadeLength, and Sample does nothing; Unity blends
        /// over the fade time.
        /// </summary>
        public void CrossFade(string animation, float fadeLength) { Play(animation); }
        public void Stop() { Playing = null; }
        public void Sample() { }
        public IEnumerator GetEnumerator() { return m_States.ToArray().GetEnumerator(); }
        internal override void CopiedFrom(Component src)
        {
            m_States = ((Animation)src).m_States.Select(s => new AnimationState { clip = s.clip, name = s.name, speed = s.speed }).ToList();
            Played.Clear();
        }
    }
    public class Animator : Behaviour
    {
        public readonly Dictionary<string, bool> Bools = new Dictionary<string, bool>();
        public string State { get; private set; }
        /// <summary>
        /// layer and normalizedTime are ignored; only the state name is kept.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime) { State = stateName; }
        public void SetBool(string name, bool value) { Bools[name] = value; }
    }

    public sealed class AudioClip : Object
    {
        public float length { get; private set; }
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }
    public sealed class AudioSource : Behaviour
    {
        float m_StartTime;
        bool m_Playing;
        public readonly List<AudioClip> OneShots = new List<AudioClip>();
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public int PlayCount { get; private set; }
        // True from Play until Stop / Pause or the end of the clip.
        public bool isPlaying { get { return m_Playing && clip != null && (loop || Time.time - m_StartTime < clip.length); } }
        public void Play() { m_Playing = true; m_StartTime = Time.time; PlayCount++; }
        public void Stop() { m_Playing = false; }
        /// <summary>
        /// Pause acts as Stop here, so a later Play restarts the clip's timer; Unity keeps the
        /// position for UnPause.
        /// </summary>
        public void Pause() { m_Playing = false; }
        /// <summary>
        /// Only records the clip and ignores volumeScale.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale) { OneShots.Add(clip); }
    }
}
