// Stand-in for the game's servers: turns data-file JSON into AMF values and request bodies into JSON for the log.
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace GameServer
{
    public static class JsonData
    {
        private const string REQUEST_PREFIX = "$request.";

        /// <summary>
        /// Objects become ASObject, arrays object[], whole numbers int (long if too big), other
        /// numbers double. A string "$request.key" becomes the request body's value at key.
        /// </summary>
        public static object ToValue(JsonElement element, object request)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    ASObject obj = new ASObject();
                    foreach (JsonProperty property in element.EnumerateObject())
                    {
                        obj[property.Name] = ToValue(property.Value, request);
                    }
                    return obj;
                case JsonValueKind.Array:
                    object[] array = new object[element.GetArrayLength()];
                    int index = 0;
                    foreach (JsonElement item in element.EnumerateArray())
                    {
                        array[index++] = ToValue(item, request);
                    }
                    return array;
                case JsonValueKind.Number:
                    int i;
                    long l;
                    if (element.TryGetInt32(out i))
                    {
                        return i;
                    }
                    if (element.TryGetInt64(out l))
                    {
                        return l;
                    }
                    return element.GetDouble();
                case JsonValueKind.String:
                    string text = element.GetString();
                    if (text.StartsWith(REQUEST_PREFIX, StringComparison.Ordinal))
                    {
                        IDictionary body = request as IDictionary;
                        string key = text.Substring(REQUEST_PREFIX.Length);
                        return body != null && body.Contains(key) ? body[key] : null;
                    }
                    return text;
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }

        public static string ToJson(object value)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                JsonWriterOptions options = new JsonWriterOptions();
                options.Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping;
                using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, options))
                {
                    Write(writer, value);
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        private static void Write(Utf8JsonWriter writer, object value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
            }
            else if (value is string)
            {
                writer.WriteStringValue((string)value);
            }
            else if (value is bool)
            {
                writer.WriteBooleanValue((bool)value);
            }
            else if (value is int || value is uint || value is short || value is ushort || value is byte || value is sbyte || value is long)
            {
                writer.WriteNumberValue(Convert.ToInt64(value));
            }
            else if (value is double || value is float || value is decimal || value is ulong)
            {
                double number = Convert.ToDouble(value);
                if (double.IsFinite(number))
                {
                    writer.WriteNumberValue(number);
                }
                else
                {
                    writer.WriteStringValue(number.ToString());
                }
            }
            else if (value is IDictionary)
            {
                writer.WriteStartObject();
                foreach (DictionaryEntry entry in (IDictionary)value)
                {
                    writer.WritePropertyName(Convert.ToString(entry.Key));
                    Write(writer, entry.Value);
                }
                writer.WriteEndObject();
            }
            else if (value is IEnumerable)
            {
                writer.WriteStartArray();
                foreach (object item in (IEnumerable)value)
                {
                    Write(writer, item);
                }
                writer.WriteEndArray();
            }
            else
            {
                writer.WriteStringValue(value.ToString());
            }
        }
    }
}
