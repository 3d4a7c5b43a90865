// Stand-in for the SimpleJSON script: JSON.Parse and JSONNode (lookup by key and index, Value, As*, Count,
// ToString). Replacement that hands parsing and writing on to System.Text.Json.Nodes. A missing key or index
// gives an empty node whose Value is "".
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string json) => JSONNode.Parse(json);
    }

    public sealed class JSONNode
    {
        readonly JsonNode node;

        JSONNode(JsonNode node) => this.node = node;

        public static JSONNode Parse(string json)
        {
            try { return new JSONNode(JsonNode.Parse(json)); }
            catch (JsonException) { return null; }
        }

        public JSONNode this[string key] => new JSONNode(node is JsonObject o && o.TryGetPropertyValue(key, out var v) ? v : null);
        public JSONNode this[int index] => new JSONNode(node is JsonArray a && index >= 0 && index < a.Count ? a[index] : null);
        public int Count => node is JsonObject o ? o.Count : node is JsonArray a ? a.Count : 0;

        public string Value => node switch
        {
            null => string.Empty,
            JsonValue v when v.GetValueKind() == JsonValueKind.String => v.GetValue<string>(),
            _ => node.ToJsonString(),
        };

        public int AsInt => (int)AsDouble;
        public long AsLong => long.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out long l) ? l : (long)AsDouble;
        public float AsFloat => (float)AsDouble;
        public bool AsBool => bool.TryParse(Value, out bool b) ? b : Value.Length > 0 && Value != "0" && Value != "null";
        double AsDouble => double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? d : 0;

        public override string ToString() => node == null ? "null" : node.ToJsonString();
    }
}
