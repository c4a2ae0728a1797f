// Stand-in for the Unity engine (art, audio, animator, physics, text mesh, canvas and IMGUI types as
// plain state holders). Written from the game's calls, not from Unity's source.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
        /// <summary>Takes the size from a PNG or JPEG header (pixels are not decoded); false for other data.</summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24) return false;
            if (data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
                return true;
            }
            if (data[0] != 0xFF || data[1] != 0xD8) return false;
            for (int i = 2; i + 9 < data.Length && data[i] == 0xFF; i += 2 + ((data[i + 2] << 8) | data[i + 3]))
            {
                int marker = data[i + 1];
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    height = (data[i + 5] << 8) | data[i + 6];
                    width = (data[i + 7] << 8) | data[i + 8];
                    break;
                }
            }
            return true;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect, name = texture?.name ?? "" };
        /// <summary>A blank 100x100 placeholder (art an inspector would link).</summary>
        internal static Sprite Blank(string name) { var s = Create(new Texture2D(100, 100) { name = name }, new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f)); s.name = name; return s; }
    }

    public class AudioClip : Object
    {
        /// <summary>Placeholder clips last one second.</summary>
        public float length { get; set; } = 1f;
    }

    /// <summary>Plays nothing: keeps the clip and settings; isPlaying holds for the clip's length (on
    /// the simulated clock, scaled by pitch) or until Stop, forever if looping.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public float panStereo { get; set; }
        public bool loop { get; set; }
        float startedAt = -1f, pausedAt;
        bool paused;
        public bool isPlaying => startedAt >= 0 && !paused && clip != null && (loop || Time.time - startedAt < clip.length / Math.Max(0.01f, Math.Abs(pitch)));
        public void Play() { startedAt = Time.time; paused = false; }
        public void Pause() { if (!paused) pausedAt = Time.time; paused = true; }
        /// <summary>Goes on from where Pause left it; does nothing to a source that is not paused.</summary>
        public void UnPause() { if (paused && startedAt >= 0) startedAt += Time.time - pausedAt; paused = false; }
        public void Stop() { startedAt = -1f; paused = false; }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public float speed { get; set; } = 1f;
        public void SetInteger(string name, int value) => ints[name] = value;
        public int GetInteger(string name) => ints.TryGetValue(name, out var v) ? v : 0;
    }

    /// <summary>Holds the body's state; while simulated, each frame gravity (9.81 x gravityScale) acts on
    /// the velocity and the velocity moves the object.</summary>
    public class Rigidbody2D : Component
    {
        public bool simulated { get; set; } = true;
        public float gravityScale { get; set; } = 1f;
        public Vector2 velocity { get; set; }
        /// <summary>A force of unit mass acting for one physics step (0.02 s).</summary>
        public void AddForce(Vector2 force) => velocity += force * Time.fixedDeltaTime;
        internal void Step(float dt)
        {
            if (!simulated) return;
            velocity += new Vector2(0, -9.81f) * (gravityScale * dt);
            transform.position += (Vector3)(velocity * dt);
        }
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
    }

    public class Canvas : Behaviour { }

    // ---- IMGUI ----
    public class GUIStyle { public int fontSize { get; set; } }
    public class GUISkin : Object { public GUIStyle button { get; } = new GUIStyle(); }
    public static class GUI
    {
        public static GUISkin skin { get; private set; } = new GUISkin();
        internal static void Reset() => skin = new GUISkin();
        /// <summary>True when EngineHost.Click(text) queued a click for this label (once).</summary>
        public static bool Button(Rect position, string text)
        {
            if (EngineHost.CurrentGuiClick != text || EngineHost.GuiClickTaken) return false;
            EngineHost.GuiClickTaken = true;
            return true;
        }
    }
}
