// Stand-in for the MiniJSON helper (global MiniJson and UnityEngine.Purchasing.MiniJSON.Json) over System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

public static class MiniJson
{
    /// <summary>Objects become Dictionary&lt;string, object&gt;, arrays List&lt;object&gt;, numbers long or double; null on bad input.</summary>
    public static object Deserialize(string json)
    {
        if (json == null) return null;
        try
        {
            using (JsonDocument doc = JsonDocument.Parse(json))
                return Read(doc.RootElement);
        }
        catch (JsonException) { return null; }
    }

    static object Read(JsonElement e)
    {
        switch (e.ValueKind)
        {
            case JsonValueKind.Object:
                var dict = new Dictionary<string, object>();
                foreach (JsonProperty p in e.EnumerateObject()) dict[p.Name] = Read(p.Value);
                return dict;
            case JsonValueKind.Array:
                var list = new List<object>();
                foreach (JsonElement item in e.EnumerateArray()) list.Add(Read(item));
                return list;
            case JsonValueKind.String: return e.GetString();
            case JsonValueKind.Number: return e.TryGetInt64(out long l) ? (object)l : e.GetDouble();
            case JsonValueKind.True: return true;
            case JsonValueKind.False: return false;
            default: return null;
        }
    }

    public static string Serialize(object obj)
    {
        var stream = new MemoryStream();
        using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
            Write(w, obj);
        return System.Text.Encoding.UTF8.GetString(stream.ToArray());
    }

    static void Write(Utf8JsonWriter w, object v)
    {
        switch (v)
        {
            case null: w.WriteNullValue(); break;
            case string s: w.WriteStringValue(s); break;
            case bool b: w.WriteBooleanValue(b); break;
            case IDictionary d:
                w.WriteStartObject();
                foreach (DictionaryEntry entry in d) { w.WritePropertyName(entry.Key.ToString()); Write(w, entry.Value); }
                w.WriteEndObject();
                break;
            case IList list:
                w.WriteStartArray();
                foreach (object item in list) Write(w, item);
                w.WriteEndArray();
                break;
            case char c: w.WriteStringValue(c.ToString()); break;
            case float f: w.WriteRawValue(f.ToString("R", CultureInfo.InvariantCulture)); break;
            case double d: w.WriteRawValue(d.ToString("R", CultureInfo.InvariantCulture)); break;
            case decimal m: w.WriteNumberValue(m); break;
            case Enum en: w.WriteNumberValue(Convert.ToInt64(en)); break;
            case IConvertible n when v.GetType().IsPrimitive: w.WriteRawValue(n.ToString(CultureInfo.InvariantCulture)); break;
            default: w.WriteStringValue(v.ToString()); break;
        }
    }
}

namespace UnityEngine.Purchasing.MiniJSON
{
    public static class Json
    {
        public static object Deserialize(string json) { return MiniJson.Deserialize(json); }
        public static string Serialize(object obj) { return MiniJson.Serialize(obj); }
    }
}
