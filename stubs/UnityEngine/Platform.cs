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
        public static float realtimeSinceStartup => unscaledTime;
        public static float timeSinceLevelLoad => time - levelLoadTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        static float levelLoadTime;
        internal static void BeginFrame(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }
        internal static void LevelLoaded() => levelLoadTime = time;
        internal static void Reset() { time = deltaTime = unscaledTime = unscaledDeltaTime = levelLoadTime = 0; timeScale = 1; frameCount = 0; }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static float dpi { get; set; } = 420;
        public static bool fullScreen { get; set; } = true;
        public static int sleepTimeout { get; set; }
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
    }
    public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }
    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Menu = 319, Mouse0 = 323, Mouse1, Mouse2
    }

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
        public static bool GetKey(KeyCode k) => down.Contains(k);
        public static bool GetKeyUp(KeyCode k) => up.Contains(k);
        public static bool GetMouseButtonDown(int b) => false;
        public static bool GetMouseButtonUp(int b) => false;
        public static bool GetMouseButton(int b) => false;
        public static int touchCount => 0;
        public static Vector3 mousePosition => Vector3.zero;
        public static bool anyKeyDown => down.Count > 0;
        public static bool multiTouchEnabled { get; set; }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
    public enum SystemLanguage { Chinese = 6, English = 10, French = 14, German = 15, Japanese = 22, Korean = 23, Portuguese = 28, Russian = 30, Spanish = 34, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }

    public static class Application
    {
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static bool isEditor { get; set; }
        public static bool isMobilePlatform => platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer;
        public static bool isPlaying => true;
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static string version { get; set; } = "1.0";
        public static string identifier { get; set; } = "com.example.game";
        public static string productName { get; set; } = "Game";
        public static string companyName { get; set; } = "Company";
        public static string unityVersion => "stand-in";
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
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
        public static string temporaryCachePath { get { var p = Path.Combine(persistentDataPath, "cache"); Directory.CreateDirectory(p); return p; } }
        public static string dataPath => Directory.GetCurrentDirectory();
        public static string streamingAssetsPath => Path.Combine(Directory.GetCurrentDirectory(), "StreamingAssets");
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>Opened URLs, in order (the stand-in only logs them).</summary>
        public static readonly List<string> OpenedUrls = new List<string>();
        public static void OpenURL(string url) { OpenedUrls.Add(url); Debug.Log("[Application] OpenURL " + url); }
        public static bool QuitRequested { get; private set; }
        public static void Quit() { QuitRequested = true; Debug.Log("[Application] Quit"); }
        internal static void Reset() { QuitRequested = false; OpenedUrls.Clear(); }
    }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    /// <summary>Kept in memory and in the file "PlayerPrefs.json" under persistentDataPath (written by Save()
    /// and by every Set, so a later run sees them).</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> data;
        static string loadedFrom;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static Dictionary<string, object> Data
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
            data = new Dictionary<string, object>();
            try
            {
                if (File.Exists(loadedFrom))
                    foreach (var p in JObject.Parse(File.ReadAllText(loadedFrom)).Properties())
                        data[p.Name] = p.Value.Type == JTokenType.Integer ? (object)(int)(long)p.Value : p.Value.Type == JTokenType.Float ? (object)(float)(double)p.Value : (string)p.Value;
            }
            catch (Exception e) { Debug.LogWarning("[PlayerPrefs] unreadable file, starting empty: " + e.Message); }
        }
        internal static void Reload() => data = null;
        public static void Save()
        {
            var path = FilePath;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonConvert.SerializeObject(Data, Formatting.Indented));
        }
        static void Set(string k, object v) { Data[k] = v; Save(); }
        public static void SetString(string key, string value) => Set(key, value);
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Data.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Data.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) => Data.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static bool HasKey(string key) => Data.ContainsKey(key);
        public static void DeleteKey(string key) { if (Data.Remove(key)) Save(); }
        public static void DeleteAll() { Data.Clear(); Save(); }
    }

    public static class Resources
    {
        /// <summary>Returns what the host registered with EngineHost.AddResource(path, asset), else null.</summary>
        public static Object Load(string path)
        {
            var o = EngineHost.LoadResource(path);
            if (o is null) Debug.LogWarning("[Resources] nothing registered at '" + path + "'");
            return o;
        }
        public static T Load<T>(string path) where T : Object => Load(path) as T;
        public static Object Load(string path, Type type) { var o = Load(path); return type.IsInstanceOfType(o) ? o : null; }
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation(true);
    }

    /// <summary>Hands the JSON work to Newtonsoft.Json, on the fields Unity would serialize
    /// (public or [SerializeField], not [NonSerialized]).</summary>
    public static class JsonUtility
    {
        class UnityFieldsResolver : Newtonsoft.Json.Serialization.DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type t) =>
                t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                 .Where(f => !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsInitOnly)
                 .Cast<MemberInfo>().ToList();
            protected override Newtonsoft.Json.Serialization.JsonProperty CreateProperty(MemberInfo m, MemberSerialization ms)
            {
                var p = base.CreateProperty(m, ms);
                p.Readable = p.Writable = true;
                if (p.PropertyType == typeof(string)) p.ValueProvider = new EmptyForNull(p.ValueProvider);
                return p;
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
            (obj as ISerializationCallbackReceiver)?.OnBeforeSerialize();
            return JsonConvert.SerializeObject(obj, Settings(prettyPrint));
        }
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            var o = JsonConvert.DeserializeObject(json, type, Settings(false));
            (o as ISerializationCallbackReceiver)?.OnAfterDeserialize();
            return o;
        }
        /// <summary>Overwrites the fields present in the JSON; list and array fields are replaced.</summary>
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (objectToOverwrite == null) throw new ArgumentNullException(nameof(objectToOverwrite));
            if (string.IsNullOrEmpty(json)) return;
            JsonConvert.PopulateObject(json, objectToOverwrite, Settings(false));
            (objectToOverwrite as ISerializationCallbackReceiver)?.OnAfterDeserialize();
        }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    /// <summary>Writes to standard output.</summary>
    public static class Debug
    {
        public static bool isDebugBuild => true;
        public static ILogger unityLogger { get; } = new Logger();
        static void Write(string level, object message) => Console.Out.WriteLine(level + (message == null ? "Null" : message.ToString()));
        public static void Log(object message) => Write("", message);
        public static void Log(object message, Object context) => Write("", message);
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogWarning(object message, Object context) => Write("Warning: ", message);
        public static void LogError(object message) => Write("Error: ", message);
        public static void LogError(object message, Object context) => Write("Error: ", message);
        public static void LogException(Exception e) => Write("Exception: ", e);
        public static void LogFormat(string format, params object[] args) => Write("", string.Format(format, args));
        public static void LogWarningFormat(string format, params object[] args) => Write("Warning: ", string.Format(format, args));
        public static void LogErrorFormat(string format, params object[] args) => Write("Error: ", string.Format(format, args));
        public static void Assert(bool condition) { if (!condition) Write("Assertion failed", ""); }
        public static void Assert(bool condition, object message) { if (!condition) Write("Assertion failed: ", message); }
        public static void DrawLine(Vector3 a, Vector3 b, Color c) { }
    }
    public interface ILogger { bool logEnabled { get; set; } }
    class Logger : ILogger { public bool logEnabled { get; set; } = true; }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)]
    public class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)]
    public class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int min, int max) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute { public RequireComponent(Type t) { } }
    [AttributeUsage(AttributeTargets.Class)]
    public class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute { public string fileName { get; set; } public string menuName { get; set; } public int order { get; set; } }
    [AttributeUsage(AttributeTargets.Method)]
    public class ContextMenu : Attribute { public ContextMenu(string name) { } }
    [AttributeUsage(AttributeTargets.Method)]
    public class RuntimeInitializeOnLoadMethodAttribute : Attribute { }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get; set; } = Guid.NewGuid().ToString("N");
        public static string deviceModel => "stand-in";
        public static string operatingSystem => Environment.OSVersion.ToString();
    }

    /// <summary>A load that completes when polled (scene loads, asset unloads).</summary>
    public class AsyncOperation : YieldInstruction
    {
        readonly bool ready;
        internal AsyncOperation(bool ready) { this.ready = ready; }
        /// <summary>When false, the operation holds at progress 0.9 and never reports done.</summary>
        public bool allowSceneActivation { get; set; } = true;
        public float progress => isDone ? 1f : 0.9f;
        public bool isDone { get { if (!ready || !allowSceneActivation) return false; TryActivate(); return true; } }
        public int priority { get; set; }
        internal Action onActivate;
        internal bool activated;
        internal void TryActivate() { if (ready && allowSceneActivation && !activated) { activated = true; onActivate?.Invoke(); } }
    }
}
