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

        void OnEnable() { current = this; }

        public void SetSelectedGameObject(GameObject selected) { SetSelectedGameObject(selected, new BaseEventData(this)); }
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer) {
            if (selected == currentSelectedGameObject) return;
            GameObject old = currentSelectedGameObject;
            currentSelectedGameObject = selected;
            if (old) foreach (var h in old.GetComponents<IDeselectHandler>()) h.OnDeselect(pointer);
            if (selected) foreach (var h in selected.GetComponents<ISelectHandler>()) h.OnSelect(pointer);
        }
        /// <summary>
        /// Always false in this stub, with or without a pointer id, unlike Unity, which answers
        /// true while the pointer is over a UI object the event system can hit.
        /// </summary>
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
    public class Canvas : Behaviour {
    }
    public sealed class CanvasGroup : Component {
        public float alpha = 1;
        public bool interactable = true;
    }
    public static class RectTransformUtility {
        /// A screen point in the rectangle's local space (overlay canvas: screen pixels are world units).
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint) {
            // The camera is ignored and the result is always true, unlike Unity, which projects
            // through the camera and returns false when the screen point cannot be brought onto
            // the rectangle's plane.
            localPoint = rect.InverseTransformPoint(screenPoint);
            return true;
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
    }
    public class Text : Graphic {
        public string text = "";
    }
    public class Image : Graphic {
        public Sprite sprite;
    }
    public class RawImage : Graphic {
        public Texture texture;
    }

    public class Selectable : UIBehaviour, ISelectHandler, IDeselectHandler {
        public bool interactable = true;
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
    public class InputField : Selectable {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();
        string m_Text = "";
        public string text { get { return m_Text; } set { if (m_Text == value) return; m_Text = value ?? ""; onValueChanged.Invoke(m_Text); } }
    }
    public abstract class LayoutGroup : UIBehaviour { }
    public class VerticalLayoutGroup : LayoutGroup { }
    public class LayoutElement : UIBehaviour {
        public float preferredWidth = -1, preferredHeight = -1;
    }
    public class ScrollRect : UIBehaviour {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
        public RectTransform content;
        /// <summary>
        /// The position is only a stored value that starts at (1, 1) and is never worked out from
        /// the content's size or place, unlike Unity, which derives it from the content and the
        /// viewport.
        /// </summary>
        Vector2 m_Position = Vector2.one;
        public Vector2 normalizedPosition { get { return m_Position; } set { if (m_Position == value) return; m_Position = value; onValueChanged.Invoke(value); } }
        public float verticalNormalizedPosition { get { return m_Position.y; } set { normalizedPosition = new Vector2(m_Position.x, value); } }
    }
}
