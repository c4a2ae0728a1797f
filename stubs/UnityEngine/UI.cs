// Stand-in for the Unity engine's UI (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems,
// and the empty UnityEngine.Purchasing). Plain state holders; Button.onClick really calls its listeners.
// Written from the game's calls, not from Unity's source.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public abstract class UnityEventBase
    {
        /// <summary>Takes other's listeners; a listener that is a method of an object `remap` maps (a
        /// component of a copied hierarchy) is pointed at the mapped object, as Instantiate does for
        /// inspector-wired listeners.</summary>
        internal abstract void CopyFrom(UnityEventBase other, Func<object, object> remap);
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() { foreach (var l in listeners.ToArray()) l(); }
        internal override void CopyFrom(UnityEventBase other, Func<object, object> remap)
        {
            listeners.Clear();
            foreach (var l in ((UnityEvent)other).listeners)
            {
                var t = l.Target == null ? null : remap(l.Target);
                listeners.Add(t == null ? l : (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), t, l.Method));
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    /// <summary>Present in the scene so that pointer presses are delivered (see EngineHost.Click).</summary>
    public class EventSystem : UIBehaviour { }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
        /// <summary>The object the press landed on.</summary>
        public RaycastResult pointerCurrentRaycast { get; set; }
    }

    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public abstract class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform => (RectTransform)transform;
        public virtual void SetNativeSize() { }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
        /// <summary>Sizes the rect to the sprite's pixel size.</summary>
        public override void SetNativeSize()
        {
            if (sprite != null) rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }

    public class Text : Graphic
    {
        string value = "";
        public string text { get => value; set => this.value = value ?? ""; }
        public int fontSize { get; set; } = 14;
    }

    public class Button : UIBehaviour
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
        /// <summary>A press reaches the listeners only while this is true (see EngineHost.Click).</summary>
        public bool interactable { get; set; } = true;
    }

    public class InputField : UIBehaviour
    {
        string value = "";
        public string text { get => value; set => this.value = value ?? ""; }
    }

    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
        public Vector2 velocity { get; set; }
        public virtual void OnBeginDrag(PointerEventData eventData) { velocity = Vector2.zero; }
        public virtual void OnEndDrag(PointerEventData eventData) { }
        public void StopMovement() { velocity = Vector2.zero; }
    }

    public class CanvasScaler : UIBehaviour
    {
        public Vector2 referenceResolution { get; set; } = new Vector2(800, 600);
        public float matchWidthOrHeight { get; set; }
    }
}

namespace UnityEngine.Purchasing
{
    // Imported by the game without using any of its types; this placeholder lets the `using` compile.
    internal static class PurchasingPlaceholder { }
}
