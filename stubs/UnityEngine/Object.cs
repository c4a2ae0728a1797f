// Stand-in for the Unity engine (UnityEngine.Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform, RectTransform, ScriptableObject). Written from the game's calls, not from Unity's source.
// Objects live in EngineHost's scene list; messages and coroutines are driven by EngineHost.Frame().
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum HideFlags { None = 0, HideAndDontSave = 61 }

    public class Object
    {
        static int nextId;
        readonly int instanceId = ++nextId;
        string objName;
        internal bool destroyed;

        public virtual string name { get => objName; set => objName = value; }
        public HideFlags hideFlags { get; set; }
        public int GetInstanceID() => instanceId;
        public override string ToString() => (name ?? "") + " (" + GetType().FullName + ")";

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

        // ---- lifetime ----
        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) { if (IsAlive(obj)) EngineHost.QueueDestroy(obj, t); }
        public static void DestroyImmediate(Object obj) { if (IsAlive(obj)) EngineHost.DestroyNow(obj); }
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) => DestroyImmediate(obj);
        public static void DontDestroyOnLoad(Object target) { }

        // ---- copies ----
        public static T Instantiate<T>(T original) where T : Object => (T)EngineHost.Clone(original, null, false);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)EngineHost.Clone(original, parent, false);
        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object => (T)EngineHost.Clone(original, parent, instantiateInWorldSpace);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var c = EngineHost.Clone(original, null, false);
            var go = c as GameObject ?? (c as Component)?.gameObject;
            if (go != null) { go.transform.position = position; go.transform.rotation = rotation; }
            return (T)c;
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            var c = EngineHost.Clone(original, parent, false);
            var go = c as GameObject ?? (c as Component)?.gameObject;
            if (go != null) { go.transform.position = position; go.transform.rotation = rotation; }
            return (T)c;
        }
        public static Object Instantiate(Object original) => EngineHost.Clone(original, null, false);
        public static Object Instantiate(Object original, Transform parent) => EngineHost.Clone(original, parent, false);

        // ---- queries over live, active objects ----
        public static T FindObjectOfType<T>() where T : Object => (T)EngineHost.FindAll(typeof(T), false).FirstOrDefault();
        public static Object FindObjectOfType(Type type) => EngineHost.FindAll(type, false).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => EngineHost.FindAll(typeof(T), false).Cast<T>().ToArray();
        public static Object[] FindObjectsOfType(Type type) => EngineHost.FindAll(type, false).ToArray();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset;
        bool selfActive = true;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            var tr = new RectTransform();
            tr.gameObject = this;
            components.Add(tr);
            EngineHost.Register(this);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool CompareTag(string t) => tag == t;
        public bool activeSelf => selfActive;
        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || isAsset) return false;
                for (var t = transform; t != null; t = t.parent) if (!t.gameObject.selfActive || t.gameObject.isAsset) return false;
                return true;
            }
        }
        public bool isStatic { get; set; }

        public void SetActive(bool value)
        {
            if (selfActive == value || destroyed) return;
            bool was = activeInHierarchy;
            if (was && !value) EngineHost.PropagateActive(this, false);
            selfActive = value;
            if (!was && activeInHierarchy) EngineHost.PropagateActive(this, true);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type) => EngineHost.AddComponent(this, type, true);

        public T GetComponent<T>() { foreach (var c in components) if (c is T t && !c.destroyed) return t; return default; }
        public Component GetComponent(Type type) { foreach (var c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c; return null; }
        public Component GetComponent(string type) { foreach (var c in components) if (c.GetType().Name == type && !c.destroyed) return c; return null; }
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();
        public Component[] GetComponents(Type type) => components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public Component GetComponentInChildren(Type type) => (Component)Walk(false).SelectMany(g => g.components).FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Walk(includeInactive).SelectMany(g => g.components).Where(c => !c.destroyed).OfType<T>().ToArray();
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent) { var c = t.gameObject.GetComponent<T>(); if (c != null) return c; }
            return default;
        }

        /// <summary>This object and its descendants, depth first; inactive ones only when asked.</summary>
        internal IEnumerable<GameObject> Walk(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var ch in transform.children.ToArray())
                foreach (var g in ch.gameObject.Walk(includeInactive)) yield return g;
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null);
        public void SendMessage(string methodName, object value)
        {
            foreach (var c in components.OfType<MonoBehaviour>().ToArray()) EngineHost.Invoke(c, methodName, value);
        }

        /// <summary>Finds an active object by name, or by a path "a/b/c".</summary>
        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                var parts = name.Trim('/').Split('/');
                foreach (var root in EngineHost.LiveObjects().Where(g => g.transform.parent == null && g.name == parts[0] && g.activeInHierarchy))
                {
                    var t = root.transform.Find(string.Join("/", parts.Skip(1)));
                    if (parts.Length == 1) return root;
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return EngineHost.LiveObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
        public static GameObject FindWithTag(string tag) => EngineHost.LiveObjects().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
        public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => EngineHost.LiveObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject { get => go; internal set => go = value; }
        public Transform transform => go?.transform;
        public override string name { get => go?.name; set { if (go != null) go.name = value; } }
        public string tag { get => go.tag; set => go.tag = value; }
        public bool CompareTag(string t) => go.tag == t;
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public Component GetComponent(string type) => go.GetComponent(type);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
        public void SendMessage(string methodName) => go.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => go.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (this is MonoBehaviour mb && go != null && go.activeInHierarchy && !destroyed) EngineHost.EnabledChanged(mb, value);
            }
        }
        public bool isActiveAndEnabled => isEnabled && go != null && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, onEnableCalled;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public bool useGUILayout { get; set; } = true;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            return EngineHost.StartCoroutine(this, routine, null);
        }
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = EngineHost.FindMethod(GetType(), methodName);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            var args = m.GetParameters().Length == 0 ? null : new[] { value };
            var routine = (IEnumerator)m.Invoke(this, args);
            return EngineHost.StartCoroutine(this, routine, methodName);
        }
        public void StopCoroutine(string methodName)
        {
            foreach (var c in coroutines.ToArray()) if (c.methodName == methodName) EngineHost.StopCoroutine(c);
        }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var c in coroutines.ToArray()) if (c.Contains(routine)) EngineHost.StopCoroutine(c);
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) EngineHost.StopCoroutine(routine); }
        public void StopAllCoroutines() { foreach (var c in coroutines.ToArray()) EngineHost.StopCoroutine(c); }

        public void Invoke(string methodName, float time) => EngineHost.InvokeLater(this, methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => EngineHost.InvokeLater(this, methodName, time, repeatRate);
        public void CancelInvoke() => EngineHost.CancelInvoke(this, null);
        public void CancelInvoke(string methodName) => EngineHost.CancelInvoke(this, methodName);
        public bool IsInvoking(string methodName) => EngineHost.IsInvoking(this, methodName);

        public static void print(object message) => Debug.Log(message);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type t) { var o = (ScriptableObject)Activator.CreateInstance(t, true); o.name = t.Name; return o; }
    }

    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Vector3 localEulerAngles { get; set; }
        public Quaternion localRotation { get => Quaternion.Euler(localEulerAngles); set => localEulerAngles = value.eulerAngles; }

        // World values: the UI here has no rotation in the parents that matters, so the world
        // position is the parent's position plus the parent-scaled local position.
        public Vector3 position
        {
            get
            {
                if (parentT == null) return localPosition;
                var s = parentT.lossyScale; var p = parentT.position;
                return new Vector3(p.x + localPosition.x * s.x, p.y + localPosition.y * s.y, p.z + localPosition.z * s.z);
            }
            set
            {
                if (parentT == null) { localPosition = value; return; }
                var s = parentT.lossyScale; var p = parentT.position;
                localPosition = new Vector3(Div(value.x - p.x, s.x), Div(value.y - p.y, s.y), Div(value.z - p.z, s.z));
            }
        }
        static float Div(float a, float b) => b == 0 ? 0 : a / b;
        public Vector3 lossyScale
        {
            get
            {
                var s = localScale;
                for (var t = parentT; t != null; t = t.parentT) s = new Vector3(s.x * t.localScale.x, s.y * t.localScale.y, s.z * t.localScale.z);
                return s;
            }
        }
        public Vector3 eulerAngles
        {
            get { var e = localEulerAngles; for (var t = parentT; t != null; t = t.parentT) e += t.localEulerAngles; return Wrap(e); }
            set { var e = value; for (var t = parentT; t != null; t = t.parentT) e -= t.localEulerAngles; localEulerAngles = Wrap(e); }
        }
        static Vector3 Wrap(Vector3 e) => new Vector3(W(e.x), W(e.y), W(e.z));
        static float W(float a) { a %= 360f; return a < 0 ? a + 360f : a; }
        public Quaternion rotation { get => Quaternion.Euler(eulerAngles); set => eulerAngles = value.eulerAngles; }

        public Transform parent { get => parentT; set => SetParent(value, true); }
        public Transform root { get { var t = this; while (t.parentT != null) t = t.parentT; return t; } }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, parentT)) return;
            for (var t = p; t != null; t = t.parentT) if (ReferenceEquals(t, this)) throw new InvalidOperationException("cannot parent a transform under itself");
            var wasActive = go.activeInHierarchy;
            Vector3 wp = default, ws = default, we = default;
            if (worldPositionStays) { wp = position; ws = lossyScale; we = eulerAngles; }
            if (wasActive && p != null && !p.go.activeInHierarchy) EngineHost.PropagateActive(go, false);
            parentT?.children.Remove(this);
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
        public void SetAsLastSibling() { if (parentT == null) return; parentT.children.Remove(this); parentT.children.Add(this); }
        public void SetAsFirstSibling() { if (parentT == null) return; parentT.children.Remove(this); parentT.children.Insert(0, this); }
        public int GetSiblingIndex() => parentT == null ? 0 : parentT.children.IndexOf(this);
        public void SetSiblingIndex(int index)
        {
            if (parentT == null) return;
            parentT.children.Remove(this);
            parentT.children.Insert(Math.Max(0, Math.Min(index, parentT.children.Count)), this);
        }
        public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t.parentT) if (ReferenceEquals(t, p)) return true; return false; }

        /// <summary>A direct child by name, or a descendant by path "a/b"; inactive ones too.</summary>
        public Transform Find(string n)
        {
            Transform cur = this;
            foreach (var part in n.Split('/'))
            {
                cur = cur.children.FirstOrDefault(c => c.go.name == part && !c.destroyed);
                if (cur == null) return null;
            }
            return cur;
        }
        public void Translate(Vector3 v) => localPosition += v;
        public void Rotate(Vector3 e) => localEulerAngles = Wrap(localEulerAngles + e);
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        // With the anchors together (the default), the anchored position is the local position.
        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
        public Rect rect => new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y);
        public void SetSizeWithCurrentAnchors(Axis axis, float size) => sizeDelta = axis == Axis.Horizontal ? new Vector2(size, sizeDelta.y) : new Vector2(sizeDelta.x, size);
        public enum Axis { Horizontal, Vertical }
    }
}
