// Stand-in for UnityEngine.JsonUtility (headless engine stand-in), built on Newtonsoft.Json with Unity's field rules.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine;
public static class JsonUtility {
    static readonly JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings {
        ContractResolver = new UnityContractResolver(), ReferenceLoopHandling = ReferenceLoopHandling.Serialize,
        MetadataPropertyHandling = MetadataPropertyHandling.Ignore, DateParseHandling = DateParseHandling.None, CheckAdditionalContent = true,
    });
    const int MaxDepth = 10;
    [ThreadStatic] static int depth;
    [ThreadStatic] static bool writing;
    public static string ToJson(object obj, bool prettyPrint = false) {
        if (obj == null) return "";
        Type t = obj.GetType();
        if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsArray || IsList(t)) return "{}";
        StringWriter sw = new StringWriter();
        bool wasWriting = writing;
        writing = true;
        try { serializer.Serialize(new JsonTextWriter(sw) { Formatting = prettyPrint ? Formatting.Indented : Formatting.None, Indentation = 4 }, obj); } finally { writing = wasWriting; }
        return sw.ToString();
    }
    public static T FromJson<T>(string json) => string.IsNullOrEmpty(json) ? default(T) : (T)FromJson(json, typeof(T));
    public static object FromJson(string json, Type type) {
        if (type == null) throw new ArgumentNullException(nameof(type));
        if (string.IsNullOrEmpty(json)) return null;
        if (IsUnityObject(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
        return Parse(() => serializer.Deserialize(new JsonTextReader(new StringReader(json)), type) ?? throw new ArgumentException("JSON parse error: The document root must be an object."));
    }
    static object Parse(Func<object> f) {
        try { return f(); } catch (Exception e) when (e is JsonException || e is FormatException || e is InvalidCastException || e is OverflowException) {
            throw new ArgumentException("JSON parse error: " + e.Message, e);
        }
    }
    static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
    // UnityEngine.Object and its subclasses, detected by name.
    static bool IsUnityObject(Type t) => t != null && (t.FullName == "UnityEngine.Object" || IsUnityObject(t.BaseType));
    // What Unity's serializer accepts as a field type (the engine's structs are [Serializable] here).
    static bool IsSerializableType(Type t, bool allowCollection) {
        if (t.IsPrimitive) return t != typeof(IntPtr) && t != typeof(UIntPtr);
        if (t == typeof(string) || t.IsEnum) return true;
        if (t.IsArray) return allowCollection && t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), false);
        if (IsList(t)) return allowCollection && IsSerializableType(t.GetGenericArguments()[0], false);
        if (IsUnityObject(t) || t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t)) return false;
        return !(t.Namespace + ".").StartsWith("System.", StringComparison.Ordinal) && t.IsDefined(typeof(SerializableAttribute), false);
    }
    static object CreateDefault(Type t) {
        if (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null) return Activator.CreateInstance(t, true);
        return RuntimeHelpers.GetUninitializedObject(t);
    }
    sealed class UnityContractResolver : DefaultContractResolver {
        public UnityContractResolver() { IgnoreSerializableInterface = true; }
        // Public and [SerializeField] fields only, base class first; the engine's own UnityEngine.Object hierarchy contributes nothing.
        protected override List<MemberInfo> GetSerializableMembers(Type objectType) {
            List<Type> chain = new List<Type>();
            for (Type t = objectType; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType) if (t.Namespace != "UnityEngine" || !IsUnityObject(t)) chain.Insert(0, t);
            List<MemberInfo> members = new List<MemberInfo>();
            HashSet<string> names = new HashSet<string>();
            foreach (Type t in chain) {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false))) continue;
                    if (IsSerializableType(f.FieldType, true) && names.Add(f.Name)) members.Add(f);
                }
            }
            return members;
        }
        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization) {
            FieldInfo f = (FieldInfo)member;
            Type ft = f.FieldType;
            bool collection = ft.IsArray || IsList(ft);
            return new JsonProperty {
                PropertyName = f.Name, UnderlyingName = f.Name, PropertyType = ft, DeclaringType = f.DeclaringType, ValueProvider = new FieldProvider(f), Readable = true, Writable = true,
                NullValueHandling = NullValueHandling.Ignore, // a JSON null leaves the field as it is
                ObjectCreationHandling = collection ? ObjectCreationHandling.Replace : (ObjectCreationHandling?)null,
                Converter = collection || ft.IsPrimitive || ft.IsEnum || ft == typeof(string) ? null : NestedConverter.Instance,
            };
        }
        // No serialization callbacks or extension data, like Unity.
        protected override JsonObjectContract CreateObjectContract(Type objectType) {
            JsonObjectContract c = base.CreateObjectContract(objectType);
            c.OnSerializingCallbacks.Clear(); c.OnSerializedCallbacks.Clear(); c.OnDeserializingCallbacks.Clear(); c.OnDeserializedCallbacks.Clear(); c.OnErrorCallbacks.Clear();
            c.ExtensionDataGetter = null;
            c.ExtensionDataSetter = null;
            if (!objectType.IsValueType) c.DefaultCreator = () => CreateDefault(objectType);
            c.DefaultCreatorNonPublic = false;
            return c;
        }
    }
    // Reads and writes a field; in ToJson, nulls become what Unity emits ("" / [] / a default instance).
    sealed class FieldProvider : IValueProvider {
        readonly FieldInfo field;
        public FieldProvider(FieldInfo field) { this.field = field; }
        public void SetValue(object target, object value) => field.SetValue(target, value);
        public object GetValue(object target) {
            object v = field.GetValue(target);
            if (v != null || !writing) return v;
            Type t = field.FieldType;
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            return IsList(t) ? Activator.CreateInstance(t) : depth < MaxDepth - 1 ? CreateDefault(t) : null;
        }
    }
    // Nested struct/class fields: populated in place (missing keys keep their values) and depth-limited.
    sealed class NestedConverter : JsonConverter {
        public static readonly NestedConverter Instance = new NestedConverter();
        public override bool CanConvert(Type objectType) => true;
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer s) {
            if (value == null || depth >= MaxDepth) { writer.WriteNull(); return; }
            depth++;
            try { s.Serialize(writer, value); } finally { depth--; }
        }
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer s) {
            object target = existingValue ?? CreateDefault(objectType);
            if (reader.TokenType != JsonToken.Null) s.Populate(reader, target);
            return target;
        }
    }
}
