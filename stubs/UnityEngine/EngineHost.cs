// Stand-in for the Unity engine: the player loop (EngineHost, stub-only, not Unity API), coroutines,
// yield instructions, object copies (Instantiate), destruction, and the inspector auto-fill.
// Written from the game's calls, not from Unity's source.
//
// INSPECTOR AUTO-FILL (done by AddComponent, for a scene's inspector links; not Unity behaviour):
//  * Only fields declared in the game's own classes (not in these stand-ins) are filled: instance
//    fields that Unity serializes (public or [SerializeField], not [NonSerialized], not readonly, of
//    a storable type) whose value is still null after the constructor. The links below are not made
//    for [HideInInspector] fields.
//  * Art (Sprite, Texture, Texture2D, AudioClip): a blank placeholder named after the field.
//  * GameObject: a new active child GameObject named after the field. A field whose name contains
//    "prefab" (any case) instead gets a new prefab-like asset object, outside the scene.
//  * A concrete Component type (a UI part, Transform/RectTransform, Rigidbody2D, AudioSource, a game
//    MonoBehaviour, ...): a new active child GameObject named after the field holding a new component
//    of that type (the child's own transform for Transform/RectTransform). A Canvas child also gets a
//    CanvasScaler, as a UI canvas has. Abstract types stay null.
//  * Arrays of art or components: a null array becomes 10 elements;
//    null elements of an existing array are filled; children are named "Field[i]". Lists are not filled.
//  * As Unity's serializer does for any serialized field (HideInInspector ones too): a null string
//    becomes "", a null List<T> an empty list, a null array of plain data an empty array, a null
//    [Serializable] class a new instance.
//  * The new component's own fields are filled the same way (children first, then the component's
//    Awake). Recursion guard: a type already being filled higher up the chain is left null, and the
//    chain is cut at depth 6.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }
    /// <summary>Resumes once this much scaled time has passed.</summary>
    public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    /// <summary>Resumes at the end of the frame (after LateUpdate and OnGUI).</summary>
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;          // what the routine waits on
        internal float resumeAt;       // for WaitForSeconds (scaled time)
        internal int frameStepped;     // frame of the last step (a yield null resumes on a later frame)
        internal bool done;
    }

    /// <summary>The host of the engine stand-in: frames, input, clicks, pause, reset.</summary>
    public static class EngineHost
    {
        public const float FrameTime = 1f / 60f;
        const int AutoFillArrayLength = 10, AutoFillMaxDepth = 6;
        /// <summary>Exceptions thrown by messages and coroutines (logged and kept, as Unity goes on).</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<(Object obj, float at)> toDestroy = new List<(Object, float)>();
        static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static readonly Queue<string> guiClicks = new Queue<string>();
        static bool inEndOfFrame;
        internal static string CurrentGuiClick;
        internal static bool GuiClickTaken;

        // ------------------------------------------------------------------ host API
        /// <summary>Runs one frame of 1/60 s of simulated time.</summary>
        public static void Frame()
        {
            Time.BeginFrame(FrameTime);
            Input.BeginFrame();
            foreach (var mb in Behaviours()) if (mb.awoken && !mb.started && mb.isActiveAndEnabled) { mb.started = true; Invoke(mb, "Start", null); }
            foreach (var rb in FindAll(typeof(Rigidbody2D)).ToArray()) ((Rigidbody2D)rb).Step(Time.deltaTime);
            foreach (var mb in Behaviours()) if (mb.started && mb.isActiveAndEnabled) Invoke(mb, "Update", null);
            StepCoroutines(false);
            foreach (var mb in Behaviours()) if (mb.started && mb.isActiveAndEnabled) Invoke(mb, "LateUpdate", null);
            GuiPass();
            inEndOfFrame = true;
            StepCoroutines(true);
            inEndOfFrame = false;
            ProcessDestroys();
        }

        /// <summary>Runs frames until `seconds` of simulated time have passed.</summary>
        public static void Run(float seconds)
        {
            int n = Math.Max(1, (int)Math.Ceiling(seconds / FrameTime - 1e-4));
            for (int i = 0; i < n; i++) Frame();
        }

        /// <summary>Destroys every object and resets Time, Input, clicks, resources and engine statics.</summary>
        public static void Reset()
        {
            foreach (var go in objects.ToArray()) { go.destroyed = true; foreach (var c in go.components) { c.destroyed = true; if (c is MonoBehaviour mb) mb.coroutines.Clear(); } }
            objects.Clear(); routines.Clear(); toDestroy.Clear(); guiClicks.Clear(); resources.Clear();
            CurrentGuiClick = null; GuiClickTaken = false; Errors.Clear();
            Time.Reset(); Input.Reset(); GUI.Reset(); Application.Reset(); steppedInEof.Clear();
            Screen.width = 1080; Screen.height = 1920;
            SceneManagement.SceneManager.Reset();
            PlayerPrefs.Reload();
        }

        /// <summary>A single-mode scene load: destroys the open scene's root objects, except those marked with DontDestroyOnLoad.</summary>
        internal static void UnloadScene()
        {
            foreach (var go in objects.ToArray()) if (!go.destroyed && go.transform.parentT is null && !go.dontDestroyOnLoad) DestroyNow(go);
        }

        /// <summary>Input.GetKeyDown(key)/GetKey(key) are true during the next frame (GetKeyUp the frame after).</summary>
        public static void PressKey(KeyCode key) => Input.Press(key);

        /// <summary>Sends OnApplicationPause(paused) to every live MonoBehaviour on an active object.</summary>
        public static void SetPause(bool paused)
        {
            foreach (var mb in Behaviours()) if (mb.gameObject.activeInHierarchy) Invoke(mb, "OnApplicationPause", paused);
        }

        /// <summary>Presses the active, interactable UI Button whose object is named `name`; else sends a
        /// pointer press to the active object of that name (IPointerDown/UpHandler, see Pointer);
        /// else runs one frame with an IMGUI click queued so GUI.Button(rect, name) returns true.
        /// Returns whether something took the click.</summary>
        public static bool Click(string name)
        {
            var btn = FindAll(typeof(UI.Button)).Cast<UI.Button>().FirstOrDefault(b => b.name == name && b.isActiveAndEnabled && b.interactable);
            if (btn != null) { btn.onClick.Invoke(); return true; }
            var target = LiveObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
            if (target != null && Pointer(target)) return true;
            guiClicks.Enqueue(name);
            GuiClickTaken = false;
            Frame();
            bool taken = GuiClickTaken;
            guiClicks.Clear();
            return taken;
        }

        /// <summary>A press on `target` as the EventSystem delivers it: OnPointerDown and OnPointerUp each
        /// go to the first object up from `target` (itself included) that has an active handler, with
        /// pointerCurrentRaycast.gameObject = target.</summary>
        static bool Pointer(GameObject target)
        {
            var data = new EventSystems.PointerEventData(null) { pointerCurrentRaycast = new EventSystems.RaycastResult { gameObject = target } };
            bool any = false;
            bool Send<T>(Action<T> call) where T : class
            {
                for (var t = target.transform; t != null; t = t.parent)
                {
                    var hs = t.gameObject.components.Where(c => c is T && (!(c is Behaviour b) || b.isActiveAndEnabled)).Cast<T>().ToArray();
                    if (hs.Length == 0) continue;
                    foreach (var h in hs)
                    {
                        try { call(h); } catch (Exception ex) { Report(ex); }
                    }
                    return true;
                }
                return false;
            }
            any |= Send<EventSystems.IPointerDownHandler>(h => h.OnPointerDown(data));
            any |= Send<EventSystems.IPointerUpHandler>(h => h.OnPointerUp(data));
            return any;
        }

        /// <summary>Makes `asset` what Resources.Load(path) returns.</summary>
        public static void AddResource(string path, Object asset) => resources[path] = asset;
        internal static Object LoadResource(string path) => resources.TryGetValue(path, out var o) ? o : null;

        /// <summary>A prefab-like object outside the scene (not active, not found, not updated); Instantiate makes scene copies.</summary>
        public static GameObject NewPrefab(string name) => new GameObject(name, true);

        /// <summary>All live objects of the scene, in creation order.</summary>
        public static IEnumerable<GameObject> LiveObjects() => objects.Where(g => !g.destroyed).ToArray();

        // ------------------------------------------------------------------ registry
        internal static void Register(GameObject go) { if (!go.isAsset) objects.Add(go); }
        static IEnumerable<MonoBehaviour> Behaviours() => objects.ToArray().SelectMany(g => g.components.ToArray()).OfType<MonoBehaviour>().Where(m => !m.destroyed);

        internal static IEnumerable<Object> FindAll(Type type)
        {
            foreach (var go in objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (var c in go.components.ToArray()) if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        // ------------------------------------------------------------------ messages
        static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();
        internal static MethodInfo FindMethod(Type t, string name)
        {
            if (methodCache.TryGetValue((t, name), out var m)) return m;
            for (var k = t; k != null && m == null; k = k.BaseType)
                m = k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            return methodCache[(t, name)] = m;
        }

        internal static void Invoke(MonoBehaviour mb, string name, object arg)
        {
            var m = FindMethod(mb.GetType(), name);
            if (m == null) return;
            try
            {
                var r = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (r is IEnumerator e && (name == "Start")) StartCoroutine(mb, e, null);
            }
            catch (TargetInvocationException ex) { Report(ex.InnerException ?? ex); }
        }

        internal static void Report(Exception ex)
        {
            Errors.Add(ex);
            Debug.LogException(ex);
        }

        // ------------------------------------------------------------------ lifecycle
        internal static Component AddComponent(GameObject go, Type type)
        {
            if (type == typeof(Transform) || type == typeof(RectTransform)) return go.transform;
            if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type)) throw new ArgumentException("cannot add component " + type);
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = go;
            go.components.Add(c);
            AutoFillFields(c, new List<Type>());
            if (c is MonoBehaviour mb && go.activeInHierarchy) Wake(mb);
            return c;
        }

        static void Wake(MonoBehaviour mb)
        {
            if (mb.destroyed) return;
            if (!mb.awoken) { mb.awoken = true; Invoke(mb, "Awake", null); }
            if (!mb.destroyed && mb.enabled && !mb.onEnableCalled && mb.gameObject.activeInHierarchy) { mb.onEnableCalled = true; Invoke(mb, "OnEnable", null); }
        }

        internal static void EnabledChanged(MonoBehaviour mb, bool on)
        {
            if (on) Wake(mb);
            else if (mb.onEnableCalled) { mb.onEnableCalled = false; Invoke(mb, "OnDisable", null); }
        }

        /// <summary>go's subtree is becoming active (Awake/OnEnable) or inactive (OnDisable, coroutines stop).</summary>
        internal static void PropagateActive(GameObject go, bool active)
        {
            if (go.isAsset) return;
            var list = go.Walk(false).ToList();
            foreach (var g in list)
                foreach (var mb in g.components.OfType<MonoBehaviour>().ToArray())
                {
                    if (active != g.activeInHierarchy) continue;   // switched back by an earlier message
                    if (active) Wake(mb);
                    else
                    {
                        foreach (var c in mb.coroutines.ToArray()) StopCoroutine(c);
                        if (mb.onEnableCalled) { mb.onEnableCalled = false; Invoke(mb, "OnDisable", null); }
                    }
                }
        }

        internal static void QueueDestroy(Object o, float t) => toDestroy.Add((o, Time.time + t));

        static void ProcessDestroys()
        {
            var due = toDestroy.Where(d => d.at <= Time.time).ToList();
            toDestroy.RemoveAll(d => d.at <= Time.time);
            foreach (var d in due) if (Object.IsAlive(d.obj)) DestroyNow(d.obj);
        }

        internal static void DestroyNow(Object o)
        {
            if (o is GameObject go)
            {
                var all = go.Walk(true).ToList();
                if (go.activeInHierarchy) PropagateActive(go, false);
                foreach (var g in all)
                    foreach (var mb in g.components.OfType<MonoBehaviour>().ToArray())
                        if (mb.awoken) Invoke(mb, "OnDestroy", null);
                go.transform.parentT?.children.RemoveAll(x => ReferenceEquals(x, go.transform));
                go.transform.parentT = null;
                foreach (var g in all)
                {
                    g.destroyed = true;
                    foreach (var c in g.components) { c.destroyed = true; if (c is MonoBehaviour mb) { foreach (var r in mb.coroutines.ToArray()) StopCoroutine(r); } }
                    objects.RemoveAll(x => ReferenceEquals(x, g));
                }
            }
            else if (o is Transform) DestroyNow(((Component)o).gameObject);
            else if (o is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    foreach (var r in mb.coroutines.ToArray()) StopCoroutine(r);
                    if (mb.onEnableCalled) { mb.onEnableCalled = false; Invoke(mb, "OnDisable", null); }
                    if (mb.awoken) Invoke(mb, "OnDestroy", null);
                }
                c.destroyed = true;
                c.gameObject?.components.RemoveAll(x => ReferenceEquals(x, c));
            }
            else o.destroyed = true;
        }

        // ------------------------------------------------------------------ coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string name)
        {
            var co = new Coroutine { owner = mb, methodName = name };
            if (!mb.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                co.done = true;
                return co;
            }
            co.stack.Push(routine);
            mb.coroutines.Add(co);
            routines.Add(co);
            Step(co);     // runs at once up to its first yield, as in Unity
            return co;
        }

        internal static void StopCoroutine(Coroutine co)
        {
            co.done = true;
            co.owner?.coroutines.Remove(co);
            routines.Remove(co);
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            // Only a WaitForEndOfFrame resumes in the frame it was yielded in; anything else waits at
            // least for the next frame.
            if (!endOfFrame && co.frameStepped >= Time.frameCount) return false;
            switch (co.wait)
            {
                case WaitForEndOfFrame _: return endOfFrame && co.frameStepped <= Time.frameCount && !(co.frameStepped == Time.frameCount && WasStepInEof(co));
                case WaitForSeconds w: return !endOfFrame && Time.time >= co.resumeAt;
                case Coroutine other: return !endOfFrame && other.done;
                case WWW www: return !endOfFrame && www.isDone;
                case AsyncOperation op: return !endOfFrame && op.isDone;
                default: return !endOfFrame && co.frameStepped < Time.frameCount;
            }
        }
        static readonly HashSet<Coroutine> steppedInEof = new HashSet<Coroutine>();
        static bool WasStepInEof(Coroutine co) => steppedInEof.Contains(co);

        static void StepCoroutines(bool endOfFrame)
        {
            if (endOfFrame) steppedInEof.Clear();
            foreach (var co in routines.ToArray())
            {
                if (co.done || co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) continue;
                if (!Ready(co, endOfFrame)) continue;
                Step(co);
            }
        }

        static void Step(Coroutine co)
        {
            co.frameStepped = Time.frameCount;
            if (inEndOfFrame) steppedInEof.Add(co);
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception ex) { Report(ex); StopCoroutine(co); return; }
                if (co.done) return;   // stopped from inside
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { StopCoroutine(co); return; }
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.wait = y;
                if (y is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
                if (y is Coroutine other && other.done) continue;
                return;
            }
        }

        // ------------------------------------------------------------------ IMGUI
        static void GuiPass()
        {
            CurrentGuiClick = guiClicks.Count > 0 ? guiClicks.Peek() : null;
            foreach (var mb in Behaviours()) if (mb.started && mb.isActiveAndEnabled) Invoke(mb, "OnGUI", null);
            if (GuiClickTaken && guiClicks.Count > 0) guiClicks.Dequeue();
            CurrentGuiClick = null;
        }

        // ------------------------------------------------------------------ Instantiate
        internal static Object Clone(Object original, Transform parent, bool worldStays)
        {
            if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (!(original is GameObject) && !(original is Component))
            {
                var copy = original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var srcRoot = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(GameObject src, GameObject dst)>();
            GameObject Build(GameObject src, Transform p)
            {
                var dst = new GameObject(src.name, true) { tag = src.tag };
                map[src] = dst;
                map[src.transform] = dst.transform;
                dst.selfActive = src.selfActive;
                if (p != null) { dst.transform.parentT = p; p.children.Add(dst.transform); }
                pairs.Add((src, dst));
                foreach (var ch in src.transform.children.ToArray()) if (!ch.destroyed) Build(ch.gameObject, dst.transform);
                return dst;
            }
            var root = Build(srcRoot, null);
            root.name = srcRoot.name + "(Clone)";
            foreach (var (src, dst) in pairs)
                foreach (var c in src.components.Skip(1))
                {
                    if (c.destroyed) continue;
                    var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                    nc.gameObject = dst;
                    dst.components.Add(nc);
                    map[c] = nc;
                }
            foreach (var (src, dst) in pairs)
            {
                CopyFields(src.transform, dst.transform, map, true);
                for (int i = 1; i < src.components.Count; i++)
                    if (map.TryGetValue(src.components[i], out var nc)) CopyFields(src.components[i], nc, map, true);
            }
            foreach (var (_, dst) in pairs) { dst.isAsset = false; objects.Add(dst); }
            if (parent != null)
            {
                if (worldStays) root.transform.SetParent(parent, true);
                else { root.transform.parentT = parent; parent.children.Add(root.transform); }
            }
            if (root.activeInHierarchy) PropagateActive(root, true);
            return (Object)map[original];
        }

        static readonly HashSet<string> engineFields = new HashSet<string> { "<gameObject>k__BackingField", "destroyed", "awoken", "started", "onEnableCalled", "coroutines", "instanceId", "parentT", "children", "components", "isAsset", "selfActive" };

        /// <summary>Copies fields like Unity's serializer would: every state field of the stand-ins, the
        /// serialized fields of game classes; references into the copied hierarchy are remapped.</summary>
        static void CopyFields(object src, object dst, Dictionary<object, object> map, bool remap)
        {
            var stubAsm = typeof(EngineHost).Assembly;
            for (var t = src.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly && t.Assembly != stubAsm) continue;
                    if (engineFields.Contains(f.Name) && t.Assembly == stubAsm) continue;
                    if (t.Assembly != stubAsm && !IsSerialized(f)) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
                }
        }

        /// <summary>A field Unity's serializer keeps: public or [SerializeField], not [NonSerialized],
        /// not static/const/readonly, of a type it can store.</summary>
        internal static bool IsSerialized(FieldInfo f) =>
            !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))
            && !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && CanSerialize(f.FieldType, 0);

        static bool CanSerialize(Type t, int depth)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(Events.UnityEventBase).IsAssignableFrom(t)) return true;
            if (depth > 1) return false;
            if (t.IsArray) return t.GetArrayRank() == 1 && CanSerialize(t.GetElementType(), depth + 1);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return CanSerialize(t.GetGenericArguments()[0], depth + 1);
            if (t.IsValueType) return t.Assembly == typeof(EngineHost).Assembly || t.IsDefined(typeof(SerializableAttribute), false);
            return t.IsClass && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false)
                   && !typeof(IDictionary).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly;
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
            if (map.TryGetValue(v, out var m)) return m;
            if (v is Object) return v;                       // outside the copy: same reference
            if (v.GetType().IsValueType) return v;
            if (depth > 8 || v is Delegate) return v;
            if (v is Array arr)
            {
                var na = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) na.SetValue(CopyValue(arr.GetValue(i), map, depth + 1), i);
                return na;
            }
            var type = v.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(type);
                foreach (var x in (IList)v) nl.Add(CopyValue(x, map, depth + 1));
                return nl;
            }
            if (v is Events.UnityEventBase ev)
            {
                var ne = (Events.UnityEventBase)Activator.CreateInstance(type, true);
                ne.CopyFrom(ev, o => map.TryGetValue(o, out var mo) ? mo : null);
                return ne;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && type.GetConstructor(Type.EmptyTypes) != null && !(v is IDictionary))
            {
                var n = Activator.CreateInstance(type);
                map[v] = n;
                for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsInitOnly && IsSerialized(f)) f.SetValue(n, CopyValue(f.GetValue(v), map, depth + 1));
                return n;
            }
            return v;
        }

        // ------------------------------------------------------------------ inspector auto-fill
        static readonly Type[] artTypes = { typeof(Sprite), typeof(Texture), typeof(Texture2D), typeof(AudioClip) };
        static bool IsArt(Type t) => artTypes.Contains(t);
        static bool IsFillableComponent(Type t) => typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters;

        static void AutoFillFields(Component c, List<Type> chain)
        {
            if (chain.Count >= AutoFillMaxDepth) return;
            chain.Add(c.GetType());
            var stubAsm = typeof(EngineHost).Assembly;
            try
            {
                for (var t = c.GetType(); t != null && t.Assembly != stubAsm; t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsInitOnly || !IsSerialized(f)) continue;
                        var ft = f.FieldType;
                        var cur = f.GetValue(c);
                        if (cur == null && SerializerDefault(ft) is object def) { f.SetValue(c, def); continue; }
                        if (f.IsDefined(typeof(HideInInspector), true)) continue;
                        if (ft.IsArray)
                        {
                            var et = ft.GetElementType();
                            if (!(IsArt(et) || et == typeof(GameObject) || IsFillableComponent(et))) continue;
                            var arr = (Array)cur ?? Array.CreateInstance(et, AutoFillArrayLength);
                            for (int i = 0; i < arr.Length; i++)
                                if (arr.GetValue(i) == null) arr.SetValue(Make(c, et, f.Name + "[" + i + "]", chain), i);
                            f.SetValue(c, arr);
                        }
                        else if (cur == null || (cur is Object o && !Object.IsAlive(o)))
                        {
                            if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) continue;
                            var v = Make(c, ft, f.Name, chain);
                            if (v != null) f.SetValue(c, v);
                        }
                    }
            }
            finally { chain.RemoveAt(chain.Count - 1); }
        }

        /// <summary>What Unity's serializer puts in a null serialized field that is not a link: "" for
        /// a string, an empty list, an empty array (of plain data), a new [Serializable] class.</summary>
        static object SerializerDefault(Type ft)
        {
            if (ft == typeof(string)) return "";
            if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(ft);
            if (ft.IsArray)
            {
                var et = ft.GetElementType();
                return IsArt(et) || et == typeof(GameObject) || IsFillableComponent(et) ? null : Array.CreateInstance(et, 0);
            }
            if (ft.IsClass && !ft.IsAbstract && !typeof(Object).IsAssignableFrom(ft) && !typeof(Delegate).IsAssignableFrom(ft)
                && ft.IsDefined(typeof(SerializableAttribute), false) && !ft.IsGenericType && ft.GetConstructor(Type.EmptyTypes) != null)
                return Activator.CreateInstance(ft);
            return null;
        }

        static object Make(Component owner, Type ft, string fieldName, List<Type> chain)
        {
            if (IsArt(ft))
            {
                if (ft == typeof(Sprite)) return Sprite.Blank(fieldName);
                if (ft == typeof(Texture) || ft == typeof(Texture2D)) return new Texture2D(2, 2) { name = fieldName };
                var a = (Object)Activator.CreateInstance(ft, true); a.name = fieldName; return a;
            }
            if (ft == typeof(GameObject))
            {
                if (fieldName.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0) return NewPrefab(fieldName);
                var g = new GameObject(fieldName, owner.gameObject.isAsset);
                g.transform.SetParent(owner.transform, false);
                return g;
            }
            if (!IsFillableComponent(ft) || chain.Contains(ft)) return null;
            var child = new GameObject(fieldName, owner.gameObject.isAsset);
            child.transform.SetParent(owner.transform, false);
            if (ft == typeof(Transform) || ft == typeof(RectTransform)) return child.transform;
            var comp = (Component)Activator.CreateInstance(ft, true);
            comp.gameObject = child;
            child.components.Add(comp);
            AutoFillFields(comp, chain);
            if (comp is Canvas) { var cs = new UI.CanvasScaler { gameObject = child }; child.components.Add(cs); }
            if (comp is MonoBehaviour mb && child.activeInHierarchy) Wake(mb);
            return comp;
        }
    }
}
