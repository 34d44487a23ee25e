// Stand-in for UnityEngine.GameObject (headless engine stand-in).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    /// <summary>
    /// Every object registers with Engine when constructed, and AddComponent and SetActive both go
    /// through Engine.refresh to bring components to their lifecycle state.
    /// </summary>
    public sealed class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfRaw = true;
        internal bool isPrefab;
        internal string sceneName;
        Transform _transform;

        /// <summary>
        /// Any string is accepted here; Unity rejects tags that are not defined in the tag manager.
        /// </summary>
        public string tag = "Untagged";
        public int layer;
        public bool isStatic;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components) {
            this.name = name;
            isPrefab = Engine.buildingPrefab;
            sceneName = Engine.activeSceneName;
            _transform = new Transform();
            attach(_transform);
            Engine.register(this);
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform { get { return _transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfRaw; } }
        public bool activeInHierarchy {
            get {
                if (destroyed || !activeSelfRaw) return false;
                Transform p = _transform.parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }
        public SceneManagement.Scene scene {
            get {
                GameObject root = _transform.root.gameObject;
                return new SceneManagement.Scene(root.isPrefab ? null : root.sceneName);
            }
        }
        internal bool prefabRoot { get { return _transform.root.gameObject.isPrefab; } }

        public void SetActive(bool value) {
            if (activeSelfRaw == value) return;
            activeSelfRaw = value;
            Engine.refresh(this);
        }

        public bool CompareTag(string tag) { return this.tag == tag; }

        void attach(Component c) {
            c.gameObjectRaw = this;
            c.name = name;
            components.Add(c);
        }

        internal Component addComponentRaw(Type type, bool enabled) {
            if (type == typeof(RectTransform) || type == typeof(Transform)) {
                if (type == typeof(RectTransform) && !(_transform is RectTransform)) {
                    var rt = new RectTransform();
                    _transform.moveTo(rt);
                    rt.gameObjectRaw = this;
                    rt.name = name;
                    components[components.IndexOf(_transform)] = rt;
                    _transform = rt;
                }
                return _transform;
            }
            if (typeof(EventSystems.UIBehaviour).IsAssignableFrom(type) || type == typeof(Canvas)) addComponentRaw(typeof(RectTransform), true);
            var c = (Component)Activator.CreateInstance(type, true);
            if (c is Behaviour b) b.enabledRaw = enabled;
            attach(c);
            return c;
        }

        public Component AddComponent(Type componentType) {
            foreach (var req in componentType.GetCustomAttributes(typeof(RequireComponent), true).Cast<RequireComponent>()) {
                foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 }) {
                    if (t != null && GetComponent(t) == null) AddComponent(t.IsAbstract ? typeof(BoxCollider) : t);
                }
            }
            Component c = addComponentRaw(componentType, true);
            Engine.refresh(this);
            return c;
        }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component GetComponent(Type type) {
            foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }
        public T GetComponent<T>() {
            foreach (Component c in components) if (c is T t && !c.destroyed) return t;
            return default(T);
        }
        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
            var result = new List<T>();
            collect(this, includeInactive, result);
            return result.ToArray();
        }
        static void collect<T>(GameObject go, bool includeInactive, List<T> result) {
            if (go.destroyed || (!includeInactive && !go.activeInHierarchy)) return;
            result.AddRange(go.GetComponents<T>());
            foreach (Transform child in go._transform.children.ToArray()) collect(child.gameObject, includeInactive, result);
        }
        public T GetComponentInParent<T>(bool includeInactive = false) { return GetComponentsInParent<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInParent<T>(bool includeInactive = false) {
            var result = new List<T>();
            for (Transform t = _transform; t != null; t = t.parent) {
                if (includeInactive || t.gameObject.activeInHierarchy) result.AddRange(t.gameObject.GetComponents<T>());
            }
            return result.ToArray();
        }

        public void SendMessage(string methodName, object value = null) {
            foreach (Component c in components.ToArray()) if (c is MonoBehaviour mb) Engine.message(mb, methodName, value);
        }

        public static GameObject Find(string name) {
            // Only an exact name matches here; in Unity a name containing '/' is followed as a
            // path through the hierarchy.
            return Engine.sceneObjects().FirstOrDefault(go => go.name == name && go.activeInHierarchy);
        }
        public static GameObject[] FindGameObjectsWithTag(string tag) {
            // A tag that is not defined gives an empty array here, unlike Unity, which throws.
            return Engine.sceneObjects().Where(go => go.tag == tag && go.activeInHierarchy).ToArray();
        }
    }
}
