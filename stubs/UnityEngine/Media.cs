// Stand-in for the Unity engine (art, audio, animator, physics, text mesh, canvas and IMGUI types as
// plain state holders). Written from the game's calls, not from Unity's source.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp }
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7 }

    public class Texture2D : Texture
    {
        public TextureFormat format { get; private set; } = TextureFormat.RGBA32;
        /// <summary>The encoded image last loaded (the stand-in does not decode pixels).</summary>
        public byte[] RawData { get; private set; }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { this.format = format; }
        /// <summary>Reads the size from a PNG or JPEG header and keeps the bytes; false for other data.</summary>
        public bool LoadImage(byte[] data) => LoadImage(data, false);
        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            if (data == null || data.Length < 24) return false;
            if (data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
                RawData = data;
                return true;
            }
            if (data[0] == 0xFF && data[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < data.Length && data[i] == 0xFF)
                {
                    int marker = data[i + 1], len = (data[i + 2] << 8) | data[i + 3];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        height = (data[i + 5] << 8) | data[i + 6];
                        width = (data[i + 7] << 8) | data[i + 8];
                        RawData = data;
                        return true;
                    }
                    i += 2 + len;
                }
                RawData = data;
                return true;
            }
            return false;
        }
        public byte[] EncodeToPNG() => RawData;
        public void Apply() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect => rect;
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) =>
            new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, name = texture?.name ?? "" };
        /// <summary>A blank placeholder of 100x100 (art an inspector would link).</summary>
        internal static Sprite Blank(string name) { var s = Create(new Texture2D(100, 100) { name = name }, new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f)); s.name = name; return s; }
    }

    public class Material : Object { public Color color { get; set; } = Color.white; }
    public class Font : Object { }

    public class AudioClip : Object
    {
        public float length { get; set; } = 1f;
        public int samples { get; set; }
        public int channels { get; set; } = 2;
        public int frequency { get; set; } = 44100;
    }

    /// <summary>Plays nothing: keeps the clip and settings; isPlaying holds for the clip's length (on
    /// the simulated clock) or until Stop, forever if looping.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public float panStereo { get; set; }
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float time { get; set; }
        float startedAt = -1f;
        bool paused;
        public bool isPlaying => startedAt >= 0 && !paused && (loop || clip == null || Time.time - startedAt < clip.length / Math.Max(0.01f, Math.Abs(pitch)));
        public void Play() { startedAt = Time.time; paused = false; }
        public void Play(ulong delay) => Play();
        public void PlayOneShot(AudioClip c) { }
        public void PlayOneShot(AudioClip c, float volumeScale) { }
        public void Stop() { startedAt = -1f; paused = false; }
        public void Pause() { paused = true; }
        public void UnPause() { paused = false; }
    }
    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    public class Animator : Behaviour
    {
        public float speed { get; set; } = 1f;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public string CurrentState { get; private set; }
        public void Play(string stateName) => CurrentState = stateName;
        public void Play(string stateName, int layer) => CurrentState = stateName;
        public void Play(string stateName, int layer, float normalizedTime) => CurrentState = stateName;
        public void SetTrigger(string name) => parameters[name] = true;
        public void ResetTrigger(string name) => parameters.Remove(name);
        public void SetBool(string name, bool v) => parameters[name] = v;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v is bool b && b;
        public void SetFloat(string name, float v) => parameters[name] = v;
        public float GetFloat(string name) => parameters.TryGetValue(name, out var v) && v is float f ? f : 0f;
        public void SetInteger(string name, int v) => parameters[name] = v;
        public int GetInteger(string name) => parameters.TryGetValue(name, out var v) && v is int i ? i : 0;
    }
    public class RuntimeAnimatorController : Object { }

    public enum ForceMode2D { Force = 0, Impulse = 1 }
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    /// <summary>Holds the body's state; velocity/position integrate under gravity each frame while simulated.</summary>
    public class Rigidbody2D : Component
    {
        public bool simulated { get; set; } = true;
        public float gravityScale { get; set; } = 1f;
        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public bool isKinematic { get; set; }
        public RigidbodyType2D bodyType { get; set; }
        public Vector2 position { get => transform.position; set => transform.position = value; }
        public void AddForce(Vector2 force) => AddForce(force, ForceMode2D.Force);
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            // A force acts over one physics step (Unity's fixed step); an impulse changes the velocity at once.
            velocity += mode == ForceMode2D.Impulse ? force / mass : force * (Time.fixedDeltaTime / mass);
        }
        public static Vector2 Gravity = new Vector2(0, -9.81f);
        internal void Step(float dt)
        {
            if (!simulated || isKinematic || bodyType != RigidbodyType2D.Dynamic) return;
            velocity += Gravity * (gravityScale * dt);
            if (drag > 0) velocity *= Math.Max(0, 1 - drag * dt);
            transform.position += (Vector3)(velocity * dt);
        }
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
        public int fontSize { get; set; }
        public Font font { get; set; }
        public TextAnchor anchor { get; set; }
        public FontStyle fontStyle { get; set; }
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
    public class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public int sortingOrder { get; set; }
        public bool overrideSorting { get; set; }
        public float scaleFactor { get; set; } = 1f;
        public Camera worldCamera { get; set; }
        public static void ForceUpdateCanvases() { }
    }
    public class Camera : Behaviour
    {
        public static Camera main => Object.FindObjectOfType<Camera>();
        public Color backgroundColor { get; set; }
        public float orthographicSize { get; set; } = 5f;
    }

    // ---- IMGUI ----
    public class GUIStyle
    {
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public bool wordWrap { get; set; }
        public GUIStyleState normal { get; } = new GUIStyleState();
        public GUIStyle() { }
        public GUIStyle(GUIStyle other) { if (other != null) { fontSize = other.fontSize; fontStyle = other.fontStyle; alignment = other.alignment; wordWrap = other.wordWrap; normal.textColor = other.normal.textColor; } }
    }
    public class GUIStyleState { public Color textColor { get; set; } = Color.white; public Texture2D background { get; set; } }
    public class GUISkin : Object
    {
        public GUIStyle button { get; set; } = new GUIStyle();
        public GUIStyle label { get; set; } = new GUIStyle();
        public GUIStyle box { get; set; } = new GUIStyle();
        public GUIStyle textField { get; set; } = new GUIStyle();
    }
    public static class GUI
    {
        static GUISkin skinValue = new GUISkin();
        public static GUISkin skin { get => skinValue; set => skinValue = value ?? new GUISkin(); }
        public static Color color { get; set; } = Color.white;
        public static Color backgroundColor { get; set; } = Color.white;
        public static bool enabled { get; set; } = true;
        /// <summary>Labels drawn by GUI.Button/Label in the last OnGUI pass (for the host's screen dump).</summary>
        public static readonly List<string> Drawn = new List<string>();
        internal static void Reset() { skinValue = new GUISkin(); color = backgroundColor = Color.white; enabled = true; Drawn.Clear(); }
        /// <summary>True when EngineHost.Click(text) queued a click for this label.</summary>
        public static bool Button(Rect position, string text) => Button(position, text, skin.button);
        public static bool Button(Rect position, string text, GUIStyle style)
        {
            Drawn.Add(text);
            if (!enabled || EngineHost.CurrentGuiClick == null || EngineHost.CurrentGuiClick != text || EngineHost.GuiClickTaken) return false;
            EngineHost.GuiClickTaken = true;
            return true;
        }
        public static void Label(Rect position, string text) => Drawn.Add(text);
        public static void Label(Rect position, string text, GUIStyle style) => Drawn.Add(text);
        public static void Box(Rect position, string text) => Drawn.Add(text);
    }
}
