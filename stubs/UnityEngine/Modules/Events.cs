// Stand-in for UnityEngine.Events (headless engine stand-in): runtime listeners, and persistent
// ones (what a scene wires in the inspector) that copies of an object keep, pointed at the copy.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events {
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase {
        internal List<(Object target, string method, object argument)> persistent = new List<(Object, string, object)>();
        protected readonly List<Delegate> listeners = new List<Delegate>();

        public void RemoveAllListeners() { listeners.Clear(); }
        internal void addPersistent(Object target, string method, object argument) { persistent.Add((target, method, argument)); }

        internal UnityEventBase cloneWith(Dictionary<Object, Object> map) {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            copy.persistent = persistent.Select(p => (map.TryGetValue(p.target, out Object t) ? t : p.target, p.method, p.argument)).ToList();
            return copy;
        }

        protected void invoke(object[] args) {
            try { invokeAll(args); } catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }

        void invokeAll(object[] args) {
            foreach (var p in persistent.ToArray()) {
                if (!p.target) continue;
                // Only the method name and parameter count are matched, and the first public
                // instance method that fits is called; parameter types are not checked, unlike
                // Unity, which looks up a persistent call's method by its argument types too.
                MethodInfo m = p.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                    .FirstOrDefault(x => x.Name == p.method && x.GetParameters().Length == (p.argument != null ? 1 : args.Length));
                if (m == null) { Debug.LogError("No method " + p.method + " on " + p.target); continue; }
                m.Invoke(p.target, p.argument != null ? new[] { p.argument } : args);
            }
            foreach (Delegate d in listeners.ToArray()) d.DynamicInvoke(args);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase {
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }
        public void Invoke() { invoke(new object[0]); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase {
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }
        public void Invoke(T0 arg0) { invoke(new object[] { arg0 }); }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase {
        public void AddListener(UnityAction<T0, T1> call) { listeners.Add(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { listeners.Remove(call); }
        public void Invoke(T0 arg0, T1 arg1) { invoke(new object[] { arg0, arg1 }); }
    }
}
