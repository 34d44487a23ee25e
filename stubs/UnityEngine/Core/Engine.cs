// The headless engine stand-in's player loop: object registry, lifecycle messages, coroutines,
// end-of-frame destroys and scene loads. Driven by EngineHost.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    /// <summary>
    /// A frame advances time and input, sends Start to live behaviours not yet started, hands
    /// trigger contacts to Physics, then sends Update, resumes coroutines, sends LateUpdate,
    /// resumes end-of-frame coroutines, runs due destroys and finally any pending scene load;
    /// refresh turns activity changes into Awake, OnEnable and OnDisable and is held back while
    /// withoutActivation builds a scene.
    /// </summary>
    static class Engine {
        internal const string dontDestroySceneName = "DontDestroyOnLoad";
        internal static bool buildingPrefab;
        internal static string activeSceneName = "";
        internal static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();
        static readonly HashSet<(int, int)> touching = new HashSet<(int, int)>();
        static int deferDepth;
        internal static string pendingScene;
        internal static AsyncOperation pendingOperation;

        internal static void register(GameObject go) { if (!go.isPrefab) objects.Add(go); }
        internal static IEnumerable<GameObject> sceneObjects() {
            return objects.Where(go => !go.destroyed && !go.prefabRoot).ToArray();
        }

        internal static T withoutActivation<T>(Func<T> f) {
            deferDepth++;
            try { return f(); } finally { deferDepth--; }
        }

        /// Brings every component below `go` to the state its activity asks for: Awake once, then
        /// OnEnable / OnDisable on each change; coroutines end when their object goes inactive.
        internal static void refresh(GameObject go) {
            if (deferDepth > 0 || go.destroyed || go.prefabRoot) return;
            foreach (Component c in go.components.ToArray()) {
                if (c.destroyed) continue;
                bool active = go.activeInHierarchy;
                if (active && !c.awoken) {
                    c.awoken = true;
                    c.engineAwake();
                    if (c is MonoBehaviour awaking) message(awaking, "Awake", null);
                }
                if (c is Behaviour b && !c.destroyed) {
                    bool live = b.awoken && go.activeInHierarchy && b.enabledRaw;
                    if (live != b.enabledLive) {
                        b.enabledLive = live;
                        if (b is MonoBehaviour mb) message(mb, live ? "OnEnable" : "OnDisable", null);
                    }
                }
                if (!go.activeInHierarchy && c is MonoBehaviour stopped) stopped.StopAllCoroutines();
            }
            foreach (Transform child in go.transform.children.ToArray()) refresh(child.gameObject);
        }

        static MethodInfo findMethod(Type type, string name) {
            lock (methodCache) {
                if (methodCache.TryGetValue((type, name), out MethodInfo m)) return m;
                for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
                }
                return methodCache[(type, name)] = m;
            }
        }

        internal static void message(MonoBehaviour mb, string name, object arg) {
            MethodInfo m = findMethod(mb.GetType(), name);
            if (m == null || mb.destroyed) return;
            try {
                object result = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (result is IEnumerator routine && mb.gameObject.activeInHierarchy) mb.StartCoroutine(routine);
            } catch (TargetInvocationException e) {
                Debug.LogException(e.InnerException);
            }
        }

        internal static IEnumerator delayed(float time, Action action) {
            yield return new WaitForSeconds(time);
            action();
        }

        static IEnumerable<MonoBehaviour> liveBehaviours() {
            return sceneObjects().SelectMany(go => go.components.OfType<MonoBehaviour>()).ToArray();
        }

        static void each(string name) {
            foreach (MonoBehaviour mb in liveBehaviours()) {
                if (mb.enabledLive && !mb.destroyed) message(mb, name, null);
            }
        }

        internal static void frame(float dt) {
            Time.advance(dt);
            Input.beginFrame();
            foreach (MonoBehaviour mb in liveBehaviours()) {
                if (mb.enabledLive && !mb.started && !mb.destroyed) { mb.started = true; message(mb, "Start", null); }
            }
            Physics.sendTriggers(touching);
            each("Update");
            runCoroutines(false);
            each("LateUpdate");
            runCoroutines(true);
            foreach (var entry in destroyQueue.ToArray()) {
                if (entry.at <= Time.time) { destroyQueue.Remove(entry); destroyNow(entry.obj); }
            }
            if (pendingScene != null && (pendingOperation == null || pendingOperation.allowSceneActivation)) {
                string name = pendingScene;
                AsyncOperation op = pendingOperation;
                pendingScene = null; pendingOperation = null;
                loadScene(name);
                if (op != null) op.done();
            }
        }

        static void runCoroutines(bool endOfFrame) {
            foreach (Coroutine co in coroutines.ToArray()) {
                if (!co.finished && co.ready(endOfFrame)) co.step();
            }
            coroutines.RemoveAll(co => co.finished);
        }

        internal static void queueDestroy(Object obj, float t) { destroyQueue.Add((obj, Time.time + t)); }

        internal static void destroyNow(Object obj) {
            if (obj.destroyed) return;
            if (obj is GameObject go) {
                foreach (Transform child in go.transform.children.ToArray()) destroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray()) destroyComponent(c);
                go.destroyed = true;
                Transform p = go.transform.parent;
                if (p != null) p.children.Remove(go.transform);
                objects.Remove(go);
            } else if (obj is Component c) {
                if (c is Transform) { Debug.LogError("Destroying the transform component is not permitted."); return; }
                destroyComponent(c);
                c.gameObject.components.Remove(c);
            } else {
                obj.destroyed = true;
            }
        }

        static void destroyComponent(Component c) {
            if (c is Behaviour b && b.enabledLive) {
                b.enabledLive = false;
                if (b is MonoBehaviour mb) message(mb, "OnDisable", null);
            }
            if (c is MonoBehaviour m) {
                m.StopAllCoroutines();
                if (m.awoken) message(m, "OnDestroy", null);
            }
            c.destroyed = true;
        }

        internal static void loadScene(string name) {
            foreach (GameObject go in sceneObjects()) {
                if (go.transform.parent == null && go.sceneName != dontDestroySceneName) destroyNow(go);
            }
            activeSceneName = name;
            EngineHost.write("[Scene] " + name);
            // The old scene has already been destroyed when a missing builder is found, whereas
            // Unity's LoadScene with an unknown name logs this error and keeps the current scene.
            if (!sceneBuilders.TryGetValue(name, out Action builder)) {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            withoutActivation(() => { builder(); return 0; });
            foreach (GameObject go in sceneObjects()) if (go.transform.parent == null) refresh(go);
        }

        internal static void quit() {
            each("OnApplicationQuit");
            EngineHost.quitRequested = true;
        }

        internal static void reset() {
            foreach (GameObject go in sceneObjects()) if (go.transform.parent == null) destroyNow(go);
            objects.Clear(); coroutines.Clear(); destroyQueue.Clear(); touching.Clear(); sceneBuilders.Clear();
            pendingScene = null; pendingOperation = null; activeSceneName = ""; buildingPrefab = false;
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public class AsyncOperation : YieldInstruction {
        public bool isDone { get; private set; }
        /// <summary>
        /// Reads 0.9 from the start until done, whereas Unity's value rises as loading goes on.
        /// </summary>
        public float progress { get { return isDone ? 1 : 0.9f; } }
        public bool allowSceneActivation = true;
        internal void done() { isDone = true; }
    }

    public sealed class Coroutine : YieldInstruction {
        readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waiting;
        float resumeAt;
        int waitFrame;
        internal bool finished;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) {
            this.owner = owner;
            root = routine;
            stack.Push(routine);
        }

        internal bool ready(bool endOfFrame) {
            if (owner.destroyed || !owner.gameObject.activeInHierarchy) { stop(); return false; }
            switch (waiting) {
                case WaitForEndOfFrame _: return endOfFrame;
                case Coroutine other: return !endOfFrame && other.finished;
                case AsyncOperation op: return !endOfFrame && op.isDone;
                case WaitForSeconds _: return !endOfFrame && Time.frameCount > waitFrame && Time.time >= resumeAt;
                default: return !endOfFrame && Time.frameCount > waitFrame;
            }
        }

        internal void step() {
            while (!finished) {
                if (owner.destroyed || !owner.gameObject.activeInHierarchy) { stop(); return; }
                IEnumerator top = stack.Peek();
                bool moved;
                try {
                    moved = top.MoveNext();
                } catch (Exception e) {
                    Debug.LogException(e);
                    stop();
                    return;
                }
                if (finished) return;
                if (!moved) {
                    stack.Pop();
                    if (stack.Count == 0) { stop(); return; }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested) { stack.Push(nested); continue; }
                waiting = current;
                waitFrame = Time.frameCount;
                if (current is WaitForSeconds w) resumeAt = Time.time + w.seconds;
                return;
            }
        }

        internal void stop() {
            finished = true;
            owner.coroutines.Remove(this);
        }
    }
}
