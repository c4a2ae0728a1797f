// Stand-in for the Unity engine (UnityEngine.Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform, RectTransform, ScriptableObject). Written from the game's calls, not from Unity's source.
// Objects live in EngineHost's scene list; messages and coroutines are driven by EngineHost.Frame().
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum HideFlags { None = 0, HideAndDontSave = 61 }

    public class Object
    {
        static int nextId;
        int instanceId = ++nextId;
        string objName;
        internal bool destroyed;

        public virtual string name { get => objName; set => objName = value; }
        public HideFlags hideFlags { get; set; }
        public int GetInstanceID() => instanceId;
        public override string ToString() => (name ?? "") + " (" + GetType().FullName + ")";
        /// <summary>A field-by-field copy with its own instance id (Instantiate of art and plain objects).</summary>
        internal Object ShallowCopy() { var c = (Object)MemberwiseClone(); c.instanceId = ++nextId; return c; }

        // A destroyed object compares equal to null, as in Unity.
        internal static bool IsAlive(Object o) => !(o is null) && !o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = !IsAlive(a), bn = !IsAlive(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => IsAlive(o);
        public override bool Equals(object o) => o is Object u ? this == u : (o is null && !IsAlive(this));
        public override int GetHashCode() => instanceId;

        /// <summary>Destroyed at the end of the current frame (after `t` seconds of scaled time).</summary>
        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) { if (IsAlive(obj)) EngineHost.QueueDestroy(obj, t); }
        public static void DestroyImmediate(Object obj) { if (IsAlive(obj)) EngineHost.DestroyNow(obj); }
        /// <summary>Keeps the object through scene loads (for a root object, as in Unity).</summary>
        public static void DontDestroyOnLoad(Object target) { var go = target as GameObject ?? (target as Component)?.gameObject; if (!(go is null)) go.dontDestroyOnLoad = true; }

        /// <summary>A copy of the object with its whole hierarchy; links inside the copy point into the copy.</summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)EngineHost.Clone(original, parent, false);
        public static Object Instantiate(Object original) => EngineHost.Clone(original, null, false);

        // Queries over live objects that are active in the hierarchy.
        public static T FindObjectOfType<T>() where T : Object => (T)EngineHost.FindAll(typeof(T)).FirstOrDefault();
        public static Object FindObjectOfType(Type type) => EngineHost.FindAll(type).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => EngineHost.FindAll(typeof(T)).Cast<T>().ToArray();
        public static Object[] FindObjectsOfType(Type type) => EngineHost.FindAll(type).ToArray();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset, dontDestroyOnLoad;
        internal bool selfActive = true;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            var tr = new RectTransform();
            tr.gameObject = this;
            components.Add(tr);
            EngineHost.Register(this);
        }

        /// <summary>Every object here is a UI object: its transform is a RectTransform.</summary>
        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public string tag { get; set; } = "Untagged";
        public bool activeSelf => selfActive;
        public bool activeInHierarchy
        {
            get
            {
                if (destroyed) return false;
                for (var t = transform; !(t is null); t = t.parentT) if (!t.gameObject.selfActive || t.gameObject.isAsset) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (selfActive == value || destroyed) return;
            bool was = activeInHierarchy;
            if (was && !value) EngineHost.PropagateActive(this, false);
            selfActive = value;
            if (!was && activeInHierarchy) EngineHost.PropagateActive(this, true);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type) => EngineHost.AddComponent(this, type);

        public T GetComponent<T>() { foreach (var c in components) if (c is T t && !c.destroyed) return t; return default; }
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();
        /// <summary>Searches this object and its descendants; inactive ones only when asked.</summary>
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Walk(includeInactive).SelectMany(g => g.components).Where(c => !c.destroyed).OfType<T>().ToArray();

        /// <summary>This object and its descendants, depth first; inactive ones only when asked.</summary>
        internal IEnumerable<GameObject> Walk(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var ch in transform.children.ToArray())
                foreach (var g in ch.gameObject.Walk(includeInactive)) yield return g;
        }

        /// <summary>The first active object with this name.</summary>
        public static GameObject Find(string name) => EngineHost.LiveObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject?.transform;
        public override string name { get => gameObject?.name; set { if (!(gameObject is null)) gameObject.name = value; } }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        /// <summary>Switching a MonoBehaviour on an active object sends OnEnable / OnDisable.</summary>
        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (this is MonoBehaviour mb && !destroyed && gameObject.activeInHierarchy) EngineHost.EnabledChanged(mb, value);
            }
        }
        public bool isActiveAndEnabled => isEnabled && !(gameObject is null) && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, onEnableCalled;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            return EngineHost.StartCoroutine(this, routine, null);
        }
        /// <summary>By method name; private methods are found too (and one argument is passed on).</summary>
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = EngineHost.FindMethod(GetType(), methodName);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            return EngineHost.StartCoroutine(this, routine, methodName);
        }
        /// <summary>Stops the coroutines started by this name (with StartCoroutine(string)).</summary>
        public void StopCoroutine(string methodName)
        {
            foreach (var c in coroutines.ToArray()) if (c.methodName == methodName) EngineHost.StopCoroutine(c);
        }
        public void StopAllCoroutines() { foreach (var c in coroutines.ToArray()) EngineHost.StopCoroutine(c); }
    }

    public class ScriptableObject : Object { }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Vector3 localEulerAngles { get; set; }

        // World values: the parents' scales and positions compose (rotation of parents is not applied;
        // the game's UI rotates only leaves).
        public Vector3 position
        {
            get
            {
                if (parentT is null) return localPosition;
                var s = parentT.lossyScale; var p = parentT.position;
                return new Vector3(p.x + localPosition.x * s.x, p.y + localPosition.y * s.y, p.z + localPosition.z * s.z);
            }
            set
            {
                if (parentT is null) { localPosition = value; return; }
                var s = parentT.lossyScale; var p = parentT.position;
                localPosition = new Vector3(Div(value.x - p.x, s.x), Div(value.y - p.y, s.y), Div(value.z - p.z, s.z));
            }
        }
        static float Div(float a, float b) => b == 0 ? 0 : a / b;
        internal Vector3 lossyScale
        {
            get
            {
                var s = localScale;
                for (var t = parentT; !(t is null); t = t.parentT) s = new Vector3(s.x * t.localScale.x, s.y * t.localScale.y, s.z * t.localScale.z);
                return s;
            }
        }
        /// <summary>The parents' angles added to the local ones, each wrapped to [0, 360).</summary>
        public Vector3 eulerAngles
        {
            get { var e = localEulerAngles; for (var t = parentT; !(t is null); t = t.parentT) e += t.localEulerAngles; return Wrap(e); }
            set { var e = value; for (var t = parentT; !(t is null); t = t.parentT) e -= t.localEulerAngles; localEulerAngles = Wrap(e); }
        }
        static Vector3 Wrap(Vector3 e) => new Vector3(W(e.x), W(e.y), W(e.z));
        static float W(float a) { a %= 360f; return a < 0 ? a + 360f : a; }

        public Transform parent { get => parentT; set => SetParent(value, true); }
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        /// <summary>Moves this object under `p` (last child); with worldPositionStays the world position and
        /// scale are kept. Becoming active or inactive through the new parent sends the messages.</summary>
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, parentT)) return;
            for (var t = p; !(t is null); t = t.parentT) if (ReferenceEquals(t, this)) throw new InvalidOperationException("cannot parent a transform under itself");
            var go = gameObject;
            var wasActive = go.activeInHierarchy;
            Vector3 wp = default, ws = default, we = default;
            if (worldPositionStays) { wp = position; ws = lossyScale; we = eulerAngles; }
            if (wasActive && !(p is null) && !p.gameObject.activeInHierarchy) EngineHost.PropagateActive(go, false);
            parentT?.children.RemoveAll(x => ReferenceEquals(x, this));
            parentT = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = wp;
                var ps = p?.lossyScale ?? Vector3.one;
                localScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
                eulerAngles = we;
            }
            if (!wasActive && go.activeInHierarchy) EngineHost.PropagateActive(go, true);
        }
        public void SetAsLastSibling() { if (parentT is null) return; parentT.children.RemoveAll(x => ReferenceEquals(x, this)); parentT.children.Add(this); }
        public void SetAsFirstSibling() { if (parentT is null) return; parentT.children.RemoveAll(x => ReferenceEquals(x, this)); parentT.children.Insert(0, this); }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        /// <summary>The anchors are together (Unity's default), so this is the local position's x and y.</summary>
        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
    }
}
