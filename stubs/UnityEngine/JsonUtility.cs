// Stand-in for UnityEngine.JsonUtility (headless engine stand-in), built on Newtonsoft.Json with Unity's field rules.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine {
    public static class JsonUtility {
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings {
            ContractResolver = new UnityContractResolver(),
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            MissingMemberHandling = MissingMemberHandling.Ignore,
            ReferenceLoopHandling = ReferenceLoopHandling.Serialize,
            MetadataPropertyHandling = MetadataPropertyHandling.Ignore,
            TypeNameHandling = TypeNameHandling.None,
            DateParseHandling = DateParseHandling.None,
            FloatParseHandling = FloatParseHandling.Double,
            CheckAdditionalContent = true,
            Culture = CultureInfo.InvariantCulture,
        };

        static readonly JsonSerializer serializer = JsonSerializer.Create(settings);

        public static string ToJson(object obj) { return ToJson(obj, false); }

        public static string ToJson(object obj, bool prettyPrint) {
            if (obj == null) return "";
            Type t = obj.GetType();
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsArray || IsList(t)) return "{}";
            StringWriter sw = new StringWriter(CultureInfo.InvariantCulture);
            using (JsonTextWriter writer = new JsonTextWriter(sw)) {
                writer.Formatting = prettyPrint ? Formatting.Indented : Formatting.None;
                writer.Indentation = 4;
                writer.IndentChar = ' ';
                bool wasWriting = writing;
                writing = true;
                try {
                    serializer.Serialize(writer, obj);
                } finally {
                    writing = wasWriting;
                }
            }
            return sw.ToString();
        }

        public static T FromJson<T>(string json) {
            if (string.IsNullOrEmpty(json)) return default(T);
            return (T)FromJson(json, typeof(T));
        }

        public static object FromJson(string json, Type type) {
            if (type == null) throw new ArgumentNullException(nameof(type));
            if (string.IsNullOrEmpty(json)) return null;
            if (IsUnityObject(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            try {
                using (JsonTextReader reader = new JsonTextReader(new StringReader(json))) {
                    object result = serializer.Deserialize(reader, type);
                    if (result == null) throw new ArgumentException("JSON parse error: The document root must be an object.");
                    return result;
                }
            } catch (Exception e) when (IsParseError(e)) {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite) {
            if (string.IsNullOrEmpty(json)) return;
            if (objectToOverwrite == null) throw new ArgumentNullException(nameof(objectToOverwrite));
            try {
                using (JsonTextReader reader = new JsonTextReader(new StringReader(json))) {
                    serializer.Populate(reader, objectToOverwrite);
                    while (reader.Read()) {
                        if (reader.TokenType != JsonToken.Comment) throw new JsonReaderException("Additional text found after the root object.");
                    }
                }
            } catch (Exception e) when (IsParseError(e)) {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
        }

        static bool IsParseError(Exception e) {
            return e is JsonException || e is FormatException || e is InvalidCastException || e is OverflowException;
        }

        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        // UnityEngine.Object and its subclasses, detected by name.
        static bool IsUnityObject(Type t) {
            for (; t != null; t = t.BaseType) {
                if (t.FullName == "UnityEngine.Object") return true;
            }
            return false;
        }

        static readonly HashSet<Type> builtInStructs = new HashSet<Type> {
            typeof(Vector2), typeof(Vector3), typeof(Vector4), typeof(Quaternion), typeof(Color), typeof(Color32), typeof(Rect)
        };

        // What Unity's serializer accepts as a field type.
        static bool IsSerializableType(Type t, bool allowCollection) {
            if (t.IsPrimitive) return t != typeof(IntPtr) && t != typeof(UIntPtr);
            if (t == typeof(string) || t.IsEnum) return true;
            if (t.IsArray) return allowCollection && t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), false);
            if (IsList(t)) return allowCollection && IsSerializableType(t.GetGenericArguments()[0], false);
            if (builtInStructs.Contains(t)) return true;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Nullable<>)) return false;
            if (IsUnityObject(t) || t.IsAbstract || t.IsInterface || t.IsPointer || t.IsByRef || t.ContainsGenericParameters) return false;
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.Namespace != null && (t.Namespace == "System" || t.Namespace.StartsWith("System.", StringComparison.Ordinal))) return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        static bool IsSerializedField(FieldInfo f) {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral) return false;
            if (f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) return false;
            return IsSerializableType(f.FieldType, true);
        }

        static object CreateDefault(Type t) {
            if (t.IsValueType) return Activator.CreateInstance(t);
            if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null) {
                return Activator.CreateInstance(t, true);
            }
            return RuntimeHelpers.GetUninitializedObject(t);
        }

        const int MaxDepth = 10;
        [ThreadStatic] static int depth;
        [ThreadStatic] static bool writing;

        sealed class UnityContractResolver : DefaultContractResolver {
            public UnityContractResolver() {
                IgnoreSerializableAttribute = true;
                IgnoreSerializableInterface = true;
                IgnoreIsSpecifiedMembers = true;
                IgnoreShouldSerializeMembers = true;
            }

            // Fields only, base class first; the engine's own UnityEngine.Object hierarchy contributes nothing.
            protected override List<MemberInfo> GetSerializableMembers(Type objectType) {
                List<Type> chain = new List<Type>();
                for (Type t = objectType; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType) {
                    if (t.Namespace == "UnityEngine" && IsUnityObject(t)) continue;
                    chain.Add(t);
                }
                chain.Reverse();
                List<MemberInfo> members = new List<MemberInfo>();
                HashSet<string> names = new HashSet<string>();
                BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                foreach (Type t in chain) {
                    foreach (FieldInfo f in t.GetFields(flags)) {
                        if (IsSerializedField(f) && names.Add(f.Name)) members.Add(f);
                    }
                }
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization) {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                FieldInfo f = (FieldInfo)member;
                Type ft = f.FieldType;
                p.PropertyName = f.Name;
                p.Readable = true;
                p.Writable = true;
                p.Ignored = false;
                p.ShouldSerialize = null;
                p.ShouldDeserialize = null;
                p.DefaultValueHandling = DefaultValueHandling.Include;
                p.NullValueHandling = NullValueHandling.Ignore; // a JSON null leaves the field as it is
                p.ValueProvider = new FieldProvider(f);
                if (ft.IsArray || IsList(ft)) {
                    p.ObjectCreationHandling = ObjectCreationHandling.Replace;
                } else if (!ft.IsPrimitive && !ft.IsEnum && ft != typeof(string)) {
                    p.Converter = NestedConverter.Instance;
                }
                return p;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType) {
                JsonObjectContract c = base.CreateObjectContract(objectType);
                c.OnSerializingCallbacks.Clear();
                c.OnSerializedCallbacks.Clear();
                c.OnDeserializingCallbacks.Clear();
                c.OnDeserializedCallbacks.Clear();
                c.OnErrorCallbacks.Clear();
                c.ExtensionDataGetter = null;
                c.ExtensionDataSetter = null;
                if (!objectType.IsValueType && (c.DefaultCreator == null || c.DefaultCreatorNonPublic)) {
                    c.DefaultCreator = () => CreateDefault(objectType);
                    c.DefaultCreatorNonPublic = false;
                }
                // Unity's ISerializationCallbackReceiver, found by name.
                foreach (Type i in objectType.GetInterfaces()) {
                    if (i.FullName != "UnityEngine.ISerializationCallbackReceiver") continue;
                    MethodInfo before = i.GetMethod("OnBeforeSerialize");
                    MethodInfo after = i.GetMethod("OnAfterDeserialize");
                    if (before != null) c.OnSerializingCallbacks.Add((o, ctx) => before.Invoke(o, null));
                    if (after != null) c.OnDeserializedCallbacks.Add((o, ctx) => after.Invoke(o, null));
                }
                return c;
            }
        }

        // Reads and writes a field; in ToJson, nulls become what Unity emits ("" / [] / a default instance).
        sealed class FieldProvider : IValueProvider {
            readonly FieldInfo field;

            public FieldProvider(FieldInfo field) { this.field = field; }

            public void SetValue(object target, object value) { field.SetValue(target, value); }

            public object GetValue(object target) {
                object v = field.GetValue(target);
                if (v != null || !writing) return v;
                Type t = field.FieldType;
                if (t == typeof(string)) return "";
                if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
                if (IsList(t)) return Activator.CreateInstance(t);
                return depth < MaxDepth - 1 ? CreateDefault(t) : null;
            }
        }

        // Nested struct/class fields: populated in place (missing keys keep their values) and depth-limited.
        sealed class NestedConverter : JsonConverter {
            public static readonly NestedConverter Instance = new NestedConverter();

            public override bool CanConvert(Type objectType) { return true; }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer s) {
                if (value == null || depth >= MaxDepth) {
                    writer.WriteNull();
                    return;
                }
                depth++;
                try {
                    s.Serialize(writer, value);
                } finally {
                    depth--;
                }
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer s) {
                object target = existingValue ?? CreateDefault(objectType);
                if (reader.TokenType == JsonToken.Null) return target;
                s.Populate(reader, target);
                return target;
            }
        }
    }
}
