// Stand-in for UnityEngine.Object (headless engine stand-in): identity, destroy, instantiate, find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
    public class Object {
        internal bool destroyed;
        string _name;
        static int nextId;
        readonly int instanceId = ++nextId;

        public virtual string name { get { return _name; } set { _name = value; } }
        public int GetInstanceID() { return instanceId; }
        public override int GetHashCode() { return instanceId; }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && !this; }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        static bool isNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b) {
            if (ReferenceEquals(a, b)) return true;
            if (isNull(a) && isNull(b)) return true;
            return false;
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !isNull(o); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) {
            if (isNull(obj)) return;
            Engine.queueDestroy(obj, t);
        }
        public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
        /// <summary>
        /// allowDestroyingAssets is ignored here, while Unity refuses to destroy assets unless it
        /// is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) {
            if (isNull(obj)) return;
            Engine.destroyNow(obj);
        }
        public static void DontDestroyOnLoad(Object target) {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.sceneName = Engine.dontDestroySceneName;
        }

        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
        public static Object[] FindObjectsOfType(Type type) {
            var result = new List<Object>();
            foreach (GameObject go in Engine.sceneObjects()) {
                if (!go.activeInHierarchy) continue;
                if (type.IsAssignableFrom(typeof(GameObject))) result.Add(go);
                foreach (Component c in go.components) if (type.IsInstanceOfType(c)) result.Add(c);
            }
            return result.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.clone(original, null, false, null, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return Instantiate(original, parent, false); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object {
            return (T)Cloner.clone(original, parent, worldPositionStays, null, null);
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
            return (T)Cloner.clone(original, null, false, position, rotation);
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object {
            return (T)Cloner.clone(original, parent, false, position, rotation);
        }
        public static Object Instantiate(Object original) { return Cloner.clone(original, null, false, null, null); }
        public static Object Instantiate(Object original, Transform parent) { return Cloner.clone(original, parent, false, null, null); }
        public static Object Instantiate(Object original, Transform parent, bool worldPositionStays) {
            return Cloner.clone(original, parent, worldPositionStays, null, null);
        }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
            return Cloner.clone(original, null, false, position, rotation);
        }
    }

    public class ScriptableObject : Object {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type) {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            return so;
        }
    }

    /// Unity's serialization rules, as Instantiate copies fields: public or [SerializeField],
    /// not [NonSerialized], of a type the engine serializes.
    static class Serialization {
        static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();

        public static FieldInfo[] serializedFields(Type type) {
            lock (cache) {
                if (cache.TryGetValue(type, out FieldInfo[] fields)) return fields;
                var list = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType) {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                        // Backing fields are always skipped here, unlike Unity, which serializes
                        // them when marked [field: SerializeField].
                        if (f.IsNotSerialized || f.IsInitOnly || f.IsDefined(typeof(CompilerGeneratedAttribute))) continue;
                        if (!f.IsPublic && !f.IsDefined(typeof(SerializeField))) continue;
                        if (!isSerializableType(f.FieldType)) continue;
                        list.Add(f);
                    }
                }
                return cache[type] = list.ToArray();
            }
        }

        public static bool isSerializableType(Type t) {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            // Jagged arrays and nested lists pass this check, unlike Unity, which does not
            // serialize nested collections.
            if (t.IsArray) return t.GetArrayRank() == 1 && isSerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return isSerializableType(t.GetGenericArguments()[0]);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Nullable<>)) return false;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract) return false;
            if (t.Namespace == "UnityEngine" && t.IsValueType) return true;
            return t.IsSerializable;
        }
    }

    static class Cloner {
        public static Object clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation) {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject so) {
                var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                copy.name = so.name + "(Clone)";
                copyFields(so, copy, new Dictionary<Object, Object>());
                return copy;
            }
            if (!(original is GameObject) && !(original is Component)) {
                // Only a fresh instance with the new name is returned here. Unity's Instantiate
                // copies the object's data.
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject root = Engine.withoutActivation(() => copyTree(source, map));
            root.name = source.name + "(Clone)";
            foreach (var pair in map) {
                if (pair.Key is Component c && !(c is Transform)) copyFields(c, (Component)pair.Value, map);
            }
            Transform rt = root.transform;
            if (parent != null) {
                rt.SetParent(parent, false);
                if (worldPositionStays) {
                    rt.position = source.transform.position;
                    rt.rotation = source.transform.rotation;
                }
            }
            if (position != null) rt.position = position.Value;
            if (rotation != null) rt.rotation = rotation.Value;
            Engine.refresh(root);
            return map[original];
        }

        static GameObject copyTree(GameObject source, Dictionary<Object, Object> map) {
            var go = new GameObject(source.name);
            go.tag = source.tag;
            go.layer = source.layer;
            go.isStatic = source.isStatic;
            go.activeSelfRaw = source.activeSelf;
            map[source] = go;
            Transform st = source.transform;
            if (st is RectTransform srt) {
                go.AddComponent<RectTransform>();
                var drt = (RectTransform)go.transform;
                drt.anchorMin = srt.anchorMin; drt.anchorMax = srt.anchorMax; drt.pivot = srt.pivot;
                drt.anchoredPosition3D = srt.anchoredPosition3D; drt.sizeDelta = srt.sizeDelta;
            }
            go.transform.localPosition = st.localPosition;
            go.transform.localRotation = st.localRotation;
            go.transform.localScale = st.localScale;
            map[st] = go.transform;
            foreach (Component c in source.components) {
                if (c is Transform) continue;
                Component copy = go.addComponentRaw(c.GetType(), c is Behaviour b ? b.enabledRaw : true);
                map[c] = copy;
            }
            foreach (Transform child in st.children.ToArray()) {
                if (child.gameObject.destroyed) continue;
                GameObject cc = copyTree(child.gameObject, map);
                cc.transform.SetParent(go.transform, false);
            }
            return go;
        }

        public static void copyFields(object from, object to, Dictionary<Object, Object> map) {
            foreach (FieldInfo f in Serialization.serializedFields(from.GetType())) {
                f.SetValue(to, copyValue(f.GetValue(from), map, 0));
            }
            if (from is Component fc && to is Component tc) fc.copyExtra(tc, map);
        }

        public static object copyValue(object value, Dictionary<Object, Object> map, int depth) {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string || depth > 10) return value;
            if (value is Array array) {
                var copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(copyValue(array.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (value is IList list && t.IsGenericType) {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (object item in list) copy.Add(copyValue(item, map, depth + 1));
                return copy;
            }
            if (value is Events.UnityEventBase ev) return ev.cloneWith(map);
            if (!Serialization.isSerializableType(t)) return value;
            object result = t.IsValueType ? Activator.CreateInstance(t) : RuntimeHelpers.GetUninitializedObject(t);
            if (!t.IsValueType) {
                ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (ctor != null) result = ctor.Invoke(null);
            }
            // Private fields without [SerializeField] are copied here too. Unity carries over only
            // public or [SerializeField] fields of a nested class.
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
                if (f.IsNotSerialized) continue;
                f.SetValue(result, copyValue(f.GetValue(value), map, depth + 1));
            }
            return result;
        }
    }
}
