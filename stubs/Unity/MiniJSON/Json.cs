// Stand-in for MiniJSON: Json.Deserialize gives objects as Dictionary<string,object>, arrays as
// List<object>, numbers as long or double, strings, bools and null. System.Text.Json parses.
using System.Collections.Generic;
using System.Text.Json;

namespace MiniJSON
{
    public static class Json
    {
        public static object Deserialize(string json)
        {
            if (json == null) { return null; }
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(json)) { return Value(doc.RootElement); }
            }
            catch (JsonException) { return null; }
        }

        static object Value(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var d = new Dictionary<string, object>();
                    foreach (JsonProperty p in e.EnumerateObject()) { d[p.Name] = Value(p.Value); }
                    return d;
                case JsonValueKind.Array:
                    var l = new List<object>();
                    foreach (JsonElement x in e.EnumerateArray()) { l.Add(Value(x)); }
                    return l;
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number: return e.TryGetInt64(out long n) ? (object)n : e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }
    }
}
