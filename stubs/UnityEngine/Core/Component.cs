// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (headless engine stand-in).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    /// <summary>
    /// A component reaches its object through gameObjectRaw, and every lookup, tag and message call
    /// forwards to that GameObject; switching a Behaviour's enabled flag re-runs Engine.refresh, so
    /// OnEnable and OnDisable follow.
    /// </summary>
    public class Component : Object {
        internal GameObject gameObjectRaw;
        internal bool awoken;

        public GameObject gameObject { get { return gameObjectRaw; } }
        public Transform transform { get { return gameObjectRaw.transform; } }
        public string tag { get { return gameObjectRaw.tag; } set { gameObjectRaw.tag = value; } }
        public override string name { get { return gameObjectRaw != null ? gameObjectRaw.name : base.name; } set { if (gameObjectRaw != null) gameObjectRaw.name = value; else base.name = value; } }
        public bool CompareTag(string tag) { return gameObjectRaw.tag == tag; }

        public Component GetComponent(Type type) { return gameObjectRaw.GetComponent(type); }
        public T GetComponent<T>() { return gameObjectRaw.GetComponent<T>(); }
        public T[] GetComponents<T>() { return gameObjectRaw.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return gameObjectRaw.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObjectRaw.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>(bool includeInactive = false) { return gameObjectRaw.GetComponentInParent<T>(includeInactive); }
        public T[] GetComponentsInParent<T>(bool includeInactive = false) { return gameObjectRaw.GetComponentsInParent<T>(includeInactive); }
        /// <summary>
        /// A method no component has is skipped silently here, while Unity's default
        /// RequireReceiver option logs an error.
        /// </summary>
        public void SendMessage(string methodName, object value = null) { gameObjectRaw.SendMessage(methodName, value); }

        /// Engine hooks: a component of the stand-in that acts when it becomes live, or is copied.
        internal virtual void engineAwake() { }
        internal virtual void copyExtra(Component copy, Dictionary<Object, Object> map) { }
    }

    public class Behaviour : Component {
        internal bool enabledRaw = true;
        internal bool enabledLive;
        public bool enabled {
            get { return enabledRaw; }
            set {
                if (enabledRaw == value) return;
                enabledRaw = value;
                if (gameObjectRaw != null) Engine.refresh(gameObjectRaw);
            }
        }
        public bool isActiveAndEnabled { get { return enabledRaw && gameObjectRaw.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour {
        internal bool started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine) {
            if (!gameObjectRaw.activeInHierarchy) {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            coroutines.Add(co);
            Engine.coroutines.Add(co);
            co.step();
            return co;
        }
        public void StopCoroutine(IEnumerator routine) {
            foreach (Coroutine co in coroutines.ToArray()) if (co.root == routine) co.stop();
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.stop(); }
        public void StopAllCoroutines() { foreach (Coroutine co in coroutines.ToArray()) co.stop(); }
        public void Invoke(string methodName, float time) {
            Engine.coroutines.Add(new Coroutine(this, Engine.delayed(time, () => Engine.message(this, methodName, null))));
        }
    }
}
