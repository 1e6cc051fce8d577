// Stand-in for LitJson: Json.Deserialize (MiniJSON's), JSON text to Dictionary<string, object>, List<object>, string, long, double, bool or null.
using System.Collections.Generic;
using System.Text.Json;

namespace LitJson
{
    public static class Json
    {
        // Like MiniJSON, text that is not JSON gives null.
        public static object Deserialize(string json)
        {
            if (json == null)
                return null;
            try
            {
                // JsonDocument.Parse throws on any text after the first JSON value, so such input
                // gives null in this stub, while MiniJSON returns that first value and ignores the
                // rest.
                using (JsonDocument doc = JsonDocument.Parse(json))
                    return ToValue(doc.RootElement);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        private static object ToValue(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    Dictionary<string, object> dict = new Dictionary<string, object>();
                    foreach (JsonProperty p in e.EnumerateObject())
                        dict[p.Name] = ToValue(p.Value);
                    return dict;
                case JsonValueKind.Array:
                    List<object> list = new List<object>();
                    foreach (JsonElement item in e.EnumerateArray())
                        list.Add(ToValue(item));
                    return list;
                case JsonValueKind.String:
                    return e.GetString();
                case JsonValueKind.Number:
                    long l;
                    if (e.TryGetInt64(out l))
                        return l;
                    return e.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }
    }
}
