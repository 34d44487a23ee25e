// Stand-ins for UnityEngine.EventSystems and UnityEngine.UI (headless engine stand-in): UI
// components hold their state; nothing is laid out or drawn. The host presses buttons and selects
// objects the way pointer and keyboard input would.
using System;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.EventSystems {
    public class BaseEventData {
        public BaseEventData(EventSystem eventSystem) { currentInputModule = eventSystem; selectedObject = eventSystem != null ? eventSystem.currentSelectedGameObject : null; }
        public EventSystem currentInputModule { get; private set; }
        public GameObject selectedObject { get; set; }
    }
    public class PointerEventData : BaseEventData {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
        public int clickCount { get; set; } = 1;
    }
    public interface IEventSystemHandler { }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public class UIBehaviour : MonoBehaviour {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    /// The current event system; Return submits to the selected object, as the input module does.
    public class EventSystem : UIBehaviour {
        static EventSystem _current;
        public static EventSystem current { get { return _current ? _current : null; } set { _current = value; } }
        public GameObject currentSelectedGameObject { get; private set; }
        public GameObject firstSelectedGameObject;

        void OnEnable() { current = this; }

        public void SetSelectedGameObject(GameObject selected) { SetSelectedGameObject(selected, new BaseEventData(this)); }
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer) {
            if (selected == currentSelectedGameObject) return;
            GameObject old = currentSelectedGameObject;
            currentSelectedGameObject = selected;
            if (old) foreach (var h in old.GetComponents<IDeselectHandler>()) h.OnDeselect(pointer);
            if (selected) foreach (var h in selected.GetComponents<ISelectHandler>()) h.OnSelect(pointer);
        }
        public bool IsPointerOverGameObject() { return false; }
        public bool IsPointerOverGameObject(int pointerId) { return false; }

        void Update() {
            if (Input.GetKeyDown(KeyCode.Return) && currentSelectedGameObject) {
                foreach (var h in currentSelectedGameObject.GetComponents<ISubmitHandler>()) h.OnSubmit(new BaseEventData(this));
            }
        }
    }
}

namespace UnityEngine {
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
    public class Canvas : Behaviour {
        public RenderMode renderMode;
        public Camera worldCamera;
        public int sortingOrder;
        public float scaleFactor = 1;
    }
    public sealed class CanvasGroup : Component {
        public float alpha = 1;
        public bool interactable = true;
        public bool blocksRaycasts = true;
        public bool ignoreParentGroups;
    }
    public static class RectTransformUtility {
        /// A screen point in the rectangle's local space (overlay canvas: screen pixels are world units).
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint) {
            localPoint = rect.InverseTransformPoint(screenPoint);
            return true;
        }
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint) {
            return rect.rect.Contains((Vector2)rect.InverseTransformPoint(screenPoint));
        }
    }
}

namespace UnityEngine.UI {
    using UnityEngine.EventSystems;

    public abstract class Graphic : UIBehaviour {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public Material material;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { color.a = alpha; }
    }
    public abstract class MaskableGraphic : Graphic { public bool maskable = true; }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public class Font : Object { }
    public class Text : MaskableGraphic {
        public string text = "";
        public int fontSize = 14;
        public Font font;
        public TextAnchor alignment;
    }
    public class Image : MaskableGraphic {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public Sprite sprite;
        public Sprite overrideSprite;
        public Type type;
        public float fillAmount = 1;
        public bool preserveAspect;
    }
    public class RawImage : MaskableGraphic {
        public Texture texture;
        public Rect uvRect = new Rect(0, 0, 1, 1);
    }

    public class Selectable : UIBehaviour, ISelectHandler, IDeselectHandler {
        public bool interactable = true;
        public Graphic targetGraphic;
        public bool IsInteractable() { return interactable && !GetComponentsInParent<CanvasGroup>().Any(g => !g.interactable); }
        public virtual void Select() { if (EventSystem.current) EventSystem.current.SetSelectedGameObject(gameObject); }
        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }
    }
    public class Button : Selectable, IPointerClickHandler, ISubmitHandler {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public virtual void OnPointerClick(PointerEventData eventData) { press(); }
        public virtual void OnSubmit(BaseEventData eventData) { press(); }
        void press() { if (IsActive() && IsInteractable()) onClick.Invoke(); }
    }
    public class Toggle : Selectable {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        bool m_IsOn;
        public bool isOn { get { return m_IsOn; } set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); } }
    }
    public class InputField : Selectable {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();
        string m_Text = "";
        public string text { get { return m_Text; } set { if (m_Text == value) return; m_Text = value ?? ""; onValueChanged.Invoke(m_Text); } }
    }
    public class ScrollRect : UIBehaviour {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
        public RectTransform content;
        public bool horizontal = true, vertical = true;
        Vector2 m_Position = Vector2.one;
        public Vector2 normalizedPosition { get { return m_Position; } set { if (m_Position == value) return; m_Position = value; onValueChanged.Invoke(value); } }
        public float verticalNormalizedPosition { get { return m_Position.y; } set { normalizedPosition = new Vector2(m_Position.x, value); } }
        public float horizontalNormalizedPosition { get { return m_Position.x; } set { normalizedPosition = new Vector2(value, m_Position.y); } }
    }
    public abstract class LayoutGroup : UIBehaviour { public RectOffset padding = new RectOffset(); }
    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup { public float spacing; }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class GridLayoutGroup : LayoutGroup { public Vector2 cellSize = new Vector2(100, 100); }
    public class LayoutElement : UIBehaviour {
        public float minWidth = -1, minHeight = -1, preferredWidth = -1, preferredHeight = -1, flexibleWidth = -1, flexibleHeight = -1;
        public bool ignoreLayout;
    }
    [Serializable] public class RectOffset { public int left, right, top, bottom; }
    public class CanvasScaler : UIBehaviour { public Vector2 referenceResolution = new Vector2(800, 600); }
    public class GraphicRaycaster : UIBehaviour { }
}
