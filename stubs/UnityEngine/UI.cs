// Stand-in for the Unity engine's UI (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems,
// and the empty UnityEngine.Purchasing). Plain state holders; Button.onClick really calls its listeners.
// Written from the game's calls, not from Unity's source.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        /// <summary>Takes other's listeners; a listener that is a method of an object `remap` maps (a
        /// component of a copied hierarchy) is pointed at the mapped object, as Instantiate does for
        /// inspector-wired listeners.</summary>
        internal abstract void CopyFrom(UnityEventBase other, Func<object, object> remap);
        internal static T Retarget<T>(T d, Func<object, object> remap) where T : Delegate
        {
            var t = d.Target == null ? null : remap(d.Target);
            return t == null || ReferenceEquals(t, d.Target) ? d : (T)Delegate.CreateDelegate(typeof(T), t, d.Method);
        }
        public abstract int GetListenerCount();
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke() { foreach (var l in listeners.ToArray()) l(); }
        public override int GetListenerCount() => listeners.Count;
        internal override void CopyFrom(UnityEventBase other, Func<object, object> remap) { listeners.Clear(); listeners.AddRange(((UnityEvent)other).listeners.Select(l => Retarget(l, remap))); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke(T0 arg) { foreach (var l in listeners.ToArray()) l(arg); }
        public override int GetListenerCount() => listeners.Count;
        internal override void CopyFrom(UnityEventBase other, Func<object, object> remap) { listeners.Clear(); listeners.AddRange(((UnityEvent<T0>)other).listeners.Select(l => Retarget(l, remap))); }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current => Object.FindObjectOfType<EventSystem>();
        public GameObject currentSelectedGameObject { get; private set; }
        public void SetSelectedGameObject(GameObject go) => currentSelectedGameObject = go;
        public bool IsPointerOverGameObject() => false;
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
        public bool used { get; private set; }
        public void Use() => used = true;
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
        public bool isValid => gameObject != null;
    }

    public enum PointerInputButton { Left, Right, Middle }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public RaycastResult pointerCurrentRaycast { get; set; }
        public RaycastResult pointerPressRaycast { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject pointerEnter { get; set; }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public int pointerId { get; set; }
        public int clickCount { get; set; }
        public PointerInputButton button { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        public virtual Material material { get; set; }
        public RectTransform rectTransform => (RectTransform)transform;
        public Canvas canvas => GetComponentInParent<Canvas>();
        public virtual void SetNativeSize() { }
        public void SetAllDirty() { }
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { var c = color; c.a = alpha; color = c; }
    }

    public abstract class MaskableGraphic : Graphic { public bool maskable { get; set; } = true; }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }
        public Sprite sprite { get; set; }
        public Sprite overrideSprite { get => overrideValue ?? sprite; set => overrideValue = value; }
        Sprite overrideValue;
        public Type type { get; set; }
        public FillMethod fillMethod { get; set; } = FillMethod.Radial360;
        float fill = 1f;
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
        public bool fillClockwise { get; set; } = true;
        public int fillOrigin { get; set; }
        public bool preserveAspect { get; set; }
        /// <summary>Sizes the rect to the sprite's pixel size.</summary>
        public override void SetNativeSize()
        {
            var s = overrideSprite;
            if (s != null) rectTransform.sizeDelta = new Vector2(s.rect.width, s.rect.height);
        }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
        public Rect uvRect { get; set; } = new Rect(0, 0, 1, 1);
        public override void SetNativeSize() { if (texture != null) rectTransform.sizeDelta = new Vector2(texture.width, texture.height); }
    }

    public enum HorizontalWrapMode { Wrap, Overflow }
    public enum VerticalWrapMode { Truncate, Overflow }

    public class Text : MaskableGraphic
    {
        string value = "";
        public virtual string text { get => value; set => this.value = value ?? ""; }
        public int fontSize { get; set; } = 14;
        public Font font { get; set; }
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public bool supportRichText { get; set; } = true;
        public bool resizeTextForBestFit { get; set; }
        public float lineSpacing { get; set; } = 1f;
        public HorizontalWrapMode horizontalOverflow { get; set; }
        public VerticalWrapMode verticalOverflow { get; set; }
    }

    public class Shadow : UIBehaviour { public Color effectColor { get; set; } = new Color(0, 0, 0, 0.5f); public Vector2 effectDistance { get; set; } = new Vector2(1, -1); }
    public class Outline : Shadow { }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
        public Graphic targetGraphic { get; set; }
        public Image image { get => targetGraphic as Image; set => targetGraphic = value; }
        public bool IsInteractable() => interactable && isActiveAndEnabled;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
        /// <summary>A click reaches the listeners only while the button is active and interactable.</summary>
        public virtual void OnPointerClick(PointerEventData eventData) { if (IsInteractable()) onClick.Invoke(); }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
        bool on;
        public bool isOn { get => on; set { if (on == value) return; on = value; onValueChanged.Invoke(value); } }
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }
        public class SubmitEvent : UnityEvent<string> { }
        string value = "";
        public string text { get => value; set { var v = value ?? ""; if (this.value == v) return; this.value = v; onValueChanged.Invoke(v); } }
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public Text textComponent { get; set; }
        public Graphic placeholder { get; set; }
        public int characterLimit { get; set; }
    }

    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }
        public class ScrollRectEvent : UnityEvent<Vector2> { }
        public RectTransform content;
        public RectTransform viewport;
        public bool horizontal = true;
        public bool vertical = true;
        public MovementType movementType = MovementType.Elastic;
        public bool inertia = true;
        public float decelerationRate = 0.135f;
        public float elasticity = 0.1f;
        public float scrollSensitivity = 1f;
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();
        public Vector2 velocity { get; set; }
        public bool Dragging { get; private set; }
        public Vector2 normalizedPosition { get; set; }
        public float horizontalNormalizedPosition { get => normalizedPosition.x; set => normalizedPosition = new Vector2(value, normalizedPosition.y); }
        public float verticalNormalizedPosition { get => normalizedPosition.y; set => normalizedPosition = new Vector2(normalizedPosition.x, value); }

        public virtual void OnBeginDrag(PointerEventData eventData) { Dragging = true; velocity = Vector2.zero; }
        /// <summary>Moves the content by the drag delta along the allowed axes.</summary>
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (content == null) return;
            var d = new Vector3(horizontal ? eventData.delta.x : 0, vertical ? eventData.delta.y : 0, 0);
            content.localPosition += d;
            velocity = new Vector2(d.x, d.y) / Mathf.Max(Time.deltaTime, 1e-4f);
            onValueChanged.Invoke(normalizedPosition);
        }
        public virtual void OnEndDrag(PointerEventData eventData) { Dragging = false; }
        public virtual void StopMovement() { velocity = Vector2.zero; }
    }

    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
        public enum ScreenMatchMode { MatchWidthOrHeight, Expand, Shrink }
        public ScaleMode uiScaleMode { get; set; } = ScaleMode.ScaleWithScreenSize;
        public Vector2 referenceResolution { get; set; } = new Vector2(800, 600);
        public ScreenMatchMode screenMatchMode { get; set; }
        public float matchWidthOrHeight { get; set; }
    }

    public class GraphicRaycaster : UIBehaviour { }
}

namespace UnityEngine.Purchasing
{
    // Imported by the game without using any of its types; this placeholder lets the `using` compile.
    internal static class PurchasingPlaceholder { }
}
