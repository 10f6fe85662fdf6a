// Stand-in for the React JSON library (not available here), handing on to System.Text.Json: objects decode to
// Hashtable, arrays to ArrayList, numbers to double; text that isn't JSON decodes to null.
using System;
using System.Collections;
using System.Text.Json;

namespace React
{
    public static class JsonSerializer
    {
        public static object Decode(string json)
        {
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(json))
                    return ToObject(doc.RootElement);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static string Encode(object value)
        {
            return System.Text.Json.JsonSerializer.Serialize(value);
        }

        static object ToObject(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var ht = new Hashtable();
                    foreach (JsonProperty p in e.EnumerateObject())
                        ht[p.Name] = ToObject(p.Value);
                    return ht;
                case JsonValueKind.Array:
                    var list = new ArrayList();
                    foreach (JsonElement item in e.EnumerateArray())
                        list.Add(ToObject(item));
                    return list;
                case JsonValueKind.String:
                    return e.GetString();
                case JsonValueKind.Number:
                    return e.GetDouble();
                case JsonValueKind.True:
                case JsonValueKind.False:
                    return e.GetBoolean();
                default:
                    return null;
            }
        }
    }
}
