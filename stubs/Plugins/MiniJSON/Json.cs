// Stand-in for the MiniJSON plug-in: JSON text to and from dictionaries and lists, on System.Text.Json
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace MiniJSON
{
    public static class Json
    {
        static bool lastDecodeSuccessful;

        /// <summary>
        /// Objects become Dictionary&lt;string, object&gt;, arrays List&lt;object&gt;, integers long, other numbers double;
        /// text that is not JSON gives null.
        /// </summary>
        public static object Deserialize(string json)
        {
            lastDecodeSuccessful = false;
            if (json == null)
            {
                return null;
            }
            try
            {
                // JSON nested more than 64 levels deep throws here and so gives null, a limit that
                // MiniJSON's own parser does not have.
                using (JsonDocument doc = JsonDocument.Parse(json))
                {
                    object value = ToObject(doc.RootElement);
                    lastDecodeSuccessful = true;
                    return value;
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }

        /// <summary>Whether the last Deserialize read valid JSON.</summary>
        public static bool LastDecodeSuccessful()
        {
            return lastDecodeSuccessful;
        }

        static object ToObject(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var dict = new Dictionary<string, object>();
                    foreach (JsonProperty p in e.EnumerateObject())
                    {
                        dict[p.Name] = ToObject(p.Value);
                    }
                    return dict;
                case JsonValueKind.Array:
                    var list = new List<object>();
                    foreach (JsonElement item in e.EnumerateArray())
                    {
                        list.Add(ToObject(item));
                    }
                    return list;
                case JsonValueKind.String:
                    return e.GetString();
                case JsonValueKind.Number:
                    long l;
                    return e.TryGetInt64(out l) ? (object)l : e.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Dictionaries become objects, other collections arrays; strings, bools and numbers stay themselves,
        /// anything else is written as its string.
        /// </summary>
        public static string Serialize(object obj)
        {
            using (var stream = new MemoryStream())
            {
                using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                {
                    Write(writer, obj);
                }
                return System.Text.Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        static void Write(Utf8JsonWriter w, object value)
        {
            if (value == null)
            {
                w.WriteNullValue();
            }
            else if (value is string || value is char || value is Enum)
            {
                w.WriteStringValue(value.ToString());
            }
            else if (value is bool)
            {
                w.WriteBooleanValue((bool)value);
            }
            else if (value is IDictionary)
            {
                w.WriteStartObject();
                foreach (DictionaryEntry entry in (IDictionary)value)
                {
                    w.WritePropertyName(entry.Key.ToString());
                    Write(w, entry.Value);
                }
                w.WriteEndObject();
            }
            else if (value is IEnumerable)
            {
                w.WriteStartArray();
                foreach (object item in (IEnumerable)value)
                {
                    Write(w, item);
                }
                w.WriteEndArray();
            }
            else if (value is IConvertible c && c.GetTypeCode() >= TypeCode.SByte && c.GetTypeCode() <= TypeCode.Decimal)
            {
                // Every number goes through decimal, so a float or double that is NaN or infinite
                // throws OverflowException here instead of being written.
                w.WriteNumberValue(Convert.ToDecimal(value));
            }
            else
            {
                w.WriteStringValue(value.ToString());
            }
        }
    }
}
