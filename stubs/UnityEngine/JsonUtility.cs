// Stand-in for the Unity engine: JsonUtility over System.Text.Json (serialized fields only, as Unity does).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json)) return default(T);
            using (JsonDocument doc = JsonDocument.Parse(json))
                return (T)ReadObject(doc.RootElement, typeof(T));
        }

        public static string ToJson(object obj)
        {
            if (obj == null) return "";
            var stream = new MemoryStream();
            using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                WriteObject(w, obj);
            return System.Text.Encoding.UTF8.GetString(stream.ToArray());
        }

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType) chain.Insert(0, t);
            foreach (Type t in chain)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Object.IsSerialized(f)) yield return f;
        }

        static object Create(Type type)
        {
            return type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) is ConstructorInfo c
                ? c.Invoke(null)
                : RuntimeHelpers.GetUninitializedObject(type);
        }

        static object ReadObject(JsonElement e, Type type)
        {
            // An instance is made for any type here, whereas Unity's FromJson throws for
            // MonoBehaviour and ScriptableObject types, which it fills only through
            // FromJsonOverwrite.
            object obj = Create(type);
            if (e.ValueKind == JsonValueKind.Object)
                foreach (FieldInfo f in Fields(type))
                    if (e.TryGetProperty(f.Name, out JsonElement v) && TryRead(v, f.FieldType, out object value))
                        f.SetValue(obj, value);
            (obj as ISerializationCallbackReceiver)?.OnAfterDeserialize();
            return obj;
        }

        static bool TryRead(JsonElement e, Type t, out object value)
        {
            value = null;
            CultureInfo inv = CultureInfo.InvariantCulture;
            string s = e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            if (t == typeof(string))
            {
                if (e.ValueKind == JsonValueKind.Object || e.ValueKind == JsonValueKind.Array) return false;
                value = e.ValueKind == JsonValueKind.Null ? "" : s;
                return true;
            }
            if (t == typeof(bool))
            {
                if (e.ValueKind == JsonValueKind.True || e.ValueKind == JsonValueKind.False) { value = e.GetBoolean(); return true; }
                return false;
            }
            if (t.IsEnum)
            {
                if (!long.TryParse(s, NumberStyles.Integer, inv, out long n)) return false;
                value = Enum.ToObject(t, n);
                return true;
            }
            if (t.IsPrimitive)
            {
                if (!double.TryParse(s, NumberStyles.Float, inv, out double d)) return false;
                try { value = Convert.ChangeType(t == typeof(float) || t == typeof(double) ? d : Math.Truncate(d), t, inv); }
                catch (OverflowException) { return false; }
                return true;
            }
            if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
            {
                if (e.ValueKind != JsonValueKind.Array) return false;
                Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                if (!(et.IsValueType || et == typeof(string) || Object.IsSerializableClass(et))) return false;
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(et));
                foreach (JsonElement item in e.EnumerateArray())
                    list.Add(TryRead(item, et, out object v) ? v : (et.IsValueType ? Activator.CreateInstance(et) : null));
                if (t.IsArray)
                {
                    Array arr = Array.CreateInstance(et, list.Count);
                    list.CopyTo(arr, 0);
                    value = arr;
                }
                else value = list;
                return true;
            }
            if (e.ValueKind == JsonValueKind.Object && (Object.IsSerializableClass(t) || (t.IsValueType && !t.IsPrimitive)))
            {
                value = ReadObject(e, t);
                return true;
            }
            return false;
        }

        static void WriteObject(Utf8JsonWriter w, object obj)
        {
            (obj as ISerializationCallbackReceiver)?.OnBeforeSerialize();
            w.WriteStartObject();
            foreach (FieldInfo f in Fields(obj.GetType()))
            {
                object v = f.GetValue(obj);
                if (v == null && !(f.FieldType == typeof(string) || f.FieldType.IsArray || typeof(IList).IsAssignableFrom(f.FieldType))
                    && !Object.IsSerializableClass(f.FieldType)) continue;
                w.WritePropertyName(f.Name);
                WriteValue(w, v, f.FieldType);
            }
            w.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter w, object v, Type t)
        {
            switch (v)
            {
                case null:
                    if (t == typeof(string)) w.WriteStringValue("");
                    else if (t.IsArray || typeof(IList).IsAssignableFrom(t)) { w.WriteStartArray(); w.WriteEndArray(); }
                    else { w.WriteStartObject(); w.WriteEndObject(); }
                    break;
                case string s: w.WriteStringValue(s); break;
                case bool b: w.WriteBooleanValue(b); break;
                case Enum en: w.WriteNumberValue(Convert.ToInt64(en, CultureInfo.InvariantCulture)); break;
                case float f: w.WriteRawValue(f.ToString("R", CultureInfo.InvariantCulture)); break;
                case double d: w.WriteRawValue(d.ToString("R", CultureInfo.InvariantCulture)); break;
                case IConvertible c when v.GetType().IsPrimitive: w.WriteRawValue(c.ToString(CultureInfo.InvariantCulture)); break;
                case IList list:
                    w.WriteStartArray();
                    Type et = t.IsArray ? t.GetElementType() : t.IsGenericType ? t.GetGenericArguments()[0] : typeof(object);
                    foreach (object item in list) WriteValue(w, item, et);
                    w.WriteEndArray();
                    break;
                default: WriteObject(w, v); break;
            }
        }
    }
}
