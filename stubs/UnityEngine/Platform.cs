// Stand-in for the Unity engine (Time, Screen, Input, KeyCode, Application, RuntimePlatform, PlayerPrefs,
// Resources, JsonUtility, Debug, attributes, ISerializationCallbackReceiver).
// Written from the game's calls, not from Unity's source.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    /// <summary>The simulated clock: EngineHost.Frame() advances it by 1/60 s per frame.</summary>
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static int frameCount { get; private set; }
        /// <summary>
        /// Fixed at Unity's default of 0.02 s; in Unity fixedDeltaTime is a public property that
        /// scripts can change.
        /// </summary>
        internal const float fixedDeltaTime = 0.02f;
        internal static void BeginFrame(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            // There is no timeScale here, so scaled and unscaled time always advance together. In
            // Unity, deltaTime and time are multiplied by Time.timeScale.
            deltaTime = dt;
            time += deltaTime;
        }
        internal static void Reset() { time = deltaTime = unscaledTime = unscaledDeltaTime = 0; frameCount = 0; }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed portrait defaults unless a host sets them. In Unity, Screen.width and height are
        /// read-only and report the actual display.
        /// </summary>
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }

    public enum KeyCode { None = 0, Escape = 27 }

    /// <summary>Keys pressed with EngineHost.PressKey: down (and held) during the next frame, up the frame after.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> next = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        internal static void Press(KeyCode k) => next.Add(k);
        internal static void BeginFrame()
        {
            up.Clear(); up.UnionWith(down);
            down.Clear(); down.UnionWith(next);
            next.Clear();
        }
        internal static void Reset() { next.Clear(); down.Clear(); up.Clear(); }
        public static bool GetKeyDown(KeyCode k) => down.Contains(k);
        public static bool GetKeyUp(KeyCode k) => up.Contains(k);
    }

    public enum RuntimePlatform { IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
    public enum SystemLanguage { Chinese = 6, English = 10, ChineseSimplified = 40, ChineseTraditional = 41 }

    public static class Application
    {
        /// <summary>
        /// Settable, with LinuxPlayer as the default. In Unity, platform and isEditor are read-only
        /// and describe the running player.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static bool isEditor { get; set; }
        static int frameRate = -1;
        /// <summary>Logged when set.</summary>
        public static int targetFrameRate { get => frameRate; set { frameRate = value; Debug.Log("[Application] targetFrameRate " + value); } }
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        /// <summary>The setting PERSISTENT_DATA_PATH, else ./savedata (created when read).</summary>
        public static string persistentDataPath
        {
            get
            {
                var p = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Directory.GetCurrentDirectory(), "savedata");
                p = Path.GetFullPath(p);
                Directory.CreateDirectory(p);
                return p;
            }
        }
        /// <summary>Opened URLs, in order (the stand-in only logs them).</summary>
        public static readonly List<string> OpenedUrls = new List<string>();
        public static void OpenURL(string url) { OpenedUrls.Add(url); Debug.Log("[Application] OpenURL " + url); }
        public static bool QuitRequested { get; private set; }
        /// <summary>
        /// Only raises QuitRequested and logs, so the process keeps running. Unity's Quit ends the
        /// player.
        /// </summary>
        public static void Quit() { QuitRequested = true; Debug.Log("[Application] Quit"); }
        internal static void Reset() { QuitRequested = false; OpenedUrls.Clear(); platform = RuntimePlatform.LinuxPlayer; isEditor = false; frameRate = -1; systemLanguage = SystemLanguage.English; }
    }

    /// <summary>Kept in memory, and in the file "PlayerPrefs.json" under persistentDataPath, written by
    /// Save() and, as Unity writes them on quit, by EngineHost.Reset, so a later run (or a test after
    /// EngineHost.Reset) sees them.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> data;
        static string loadedFrom;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static Dictionary<string, string> Data
        {
            get
            {
                if (data == null || loadedFrom != FilePath) Load();
                return data;
            }
        }
        static void Load()
        {
            loadedFrom = FilePath;
            data = new Dictionary<string, string>();
            try
            {
                if (File.Exists(loadedFrom)) data = JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(loadedFrom)) ?? data;
            }
            catch (Exception e) { Debug.LogWarning("[PlayerPrefs] unreadable file, starting empty: " + e.Message); }
        }
        internal static void Reload()
        {
            if (data != null && Directory.Exists(Path.GetDirectoryName(loadedFrom))) Write(loadedFrom, data);
            data = null;
        }
        static void Write(string path, Dictionary<string, string> values) => File.WriteAllText(path, JsonConvert.SerializeObject(values, Formatting.Indented));
        public static void Save() => Write(FilePath, Data);
        public static void SetString(string key, string value) => Data[key] = value ?? "";
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Data.TryGetValue(key, out var v) ? v : defaultValue;
        public static bool HasKey(string key) => Data.ContainsKey(key);
        public static void DeleteKey(string key) => Data.Remove(key);
        public static void DeleteAll() => Data.Clear();
    }

    public static class Resources
    {
        /// <summary>Returns what the host registered with EngineHost.AddResource(path, asset), else null.</summary>
        public static Object Load(string path)
        {
            var o = EngineHost.LoadResource(path);
            // Unity returns null for an unknown path without logging anything; this stub also
            // prints a warning.
            if (o is null) Debug.LogWarning("[Resources] nothing registered at '" + path + "'");
            return o;
        }
    }

    /// <summary>Hands the JSON work to Newtonsoft.Json, on the fields Unity would serialize
    /// (public or [SerializeField], not [NonSerialized]).</summary>
    public static class JsonUtility
    {
        class UnityFieldsResolver : Newtonsoft.Json.Serialization.DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type t) =>
                t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                 .Where(EngineHost.IsSerialized).Cast<MemberInfo>().ToList();
            protected override Newtonsoft.Json.Serialization.JsonProperty CreateProperty(MemberInfo m, MemberSerialization ms)
            {
                var p = base.CreateProperty(m, ms);
                p.Readable = p.Writable = true;
                if (p.PropertyType == typeof(string)) p.ValueProvider = new EmptyForNull(p.ValueProvider);
                return p;
            }
            protected override Newtonsoft.Json.Serialization.JsonObjectContract CreateObjectContract(Type t)
            {
                var c = base.CreateObjectContract(t);
                if (!typeof(ISerializationCallbackReceiver).IsAssignableFrom(t)) return c;
                c.OnSerializingCallbacks.Add((o, _) => ((ISerializationCallbackReceiver)o).OnBeforeSerialize());
                c.OnDeserializedCallbacks.Add((o, _) => ((ISerializationCallbackReceiver)o).OnAfterDeserialize());
                return c;
            }
        }
        /// <summary>Unity writes a null string field as "".</summary>
        class EmptyForNull : Newtonsoft.Json.Serialization.IValueProvider
        {
            readonly Newtonsoft.Json.Serialization.IValueProvider inner;
            public EmptyForNull(Newtonsoft.Json.Serialization.IValueProvider inner) { this.inner = inner; }
            public object GetValue(object target) => inner.GetValue(target) ?? "";
            public void SetValue(object target, object value) => inner.SetValue(target, value);
        }
        /// <summary>Unity-like leniency: quoted numbers into number fields, "" into a number field as 0.</summary>
        class LenientNumber : JsonConverter
        {
            public override bool CanConvert(Type t) => t == typeof(int) || t == typeof(float) || t == typeof(double) || t == typeof(long);
            public override bool CanWrite => false;
            public override object ReadJson(JsonReader r, Type t, object existing, JsonSerializer s)
            {
                if (r.TokenType == JsonToken.Null) return Convert.ChangeType(0, t);
                var text = Convert.ToString(r.Value, CultureInfo.InvariantCulture)?.Trim();
                if (string.IsNullOrEmpty(text)) return Convert.ChangeType(0, t);
                if (t == typeof(int) || t == typeof(long))
                {
                    if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var l)) return Convert.ChangeType(l, t);
                    return Convert.ChangeType((long)double.Parse(text, CultureInfo.InvariantCulture), t);
                }
                return Convert.ChangeType(double.Parse(text, CultureInfo.InvariantCulture), t, CultureInfo.InvariantCulture);
            }
            public override void WriteJson(JsonWriter w, object v, JsonSerializer s) => throw new NotSupportedException();
        }
        static JsonSerializerSettings Settings(bool pretty) => new JsonSerializerSettings
        {
            ContractResolver = new UnityFieldsResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            Converters = { new LenientNumber() },
            Formatting = pretty ? Formatting.Indented : Formatting.None,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            MissingMemberHandling = MissingMemberHandling.Ignore,
        };
        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            return JsonConvert.SerializeObject(obj, Settings(prettyPrint));
        }
        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json)) return default;
            try { return JsonConvert.DeserializeObject<T>(json, Settings(false)); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
        }
        /// <summary>Overwrites the fields present in the JSON; list and array fields are replaced.</summary>
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (objectToOverwrite == null) throw new ArgumentNullException(nameof(objectToOverwrite));
            if (string.IsNullOrEmpty(json)) return;
            try { JsonConvert.PopulateObject(json, objectToOverwrite, Settings(false)); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
        }
    }

    /// <summary>Writes to standard output.</summary>
    public static class Debug
    {
        static void Write(string level, object message) => Console.Out.WriteLine(level + (message == null ? "Null" : message.ToString()));
        public static void Log(object message) => Write("", message);
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogError(object message) => Write("Error: ", message);
        public static void LogException(Exception e) => Write("Exception: ", e);
        public static void LogFormat(string format, params object[] args) => Write("", string.Format(format, args));
        public static void LogWarningFormat(string format, params object[] args) => Write("Warning: ", string.Format(format, args));
        public static void LogErrorFormat(string format, params object[] args) => Write("Error: ", string.Format(format, args));
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    /// <summary>
    /// The header string is dropped. Unity's HeaderAttribute keeps it in a public header field.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    /// <summary>A load that completes when polled (scene loads, asset unloads).</summary>
    public class AsyncOperation : YieldInstruction
    {
        readonly bool ready;
        internal AsyncOperation(bool ready) { this.ready = ready; }
        /// <summary>When false, the operation holds at progress 0.9 and never reports done.</summary>
        public bool allowSceneActivation { get; set; } = true;
        /// <summary>
        /// Polling isDone is what runs onActivate, at most once, so a load that nothing polls never
        /// activates. In Unity the engine activates the scene in its own loop.
        /// </summary>
        public bool isDone { get { if (!ready || !allowSceneActivation) return false; TryActivate(); return true; } }
        internal Action onActivate;
        internal bool activated;
        internal void TryActivate() { if (ready && allowSceneActivation && !activated) { activated = true; onActivate?.Invoke(); } }
    }
}
