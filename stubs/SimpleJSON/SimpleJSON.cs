// Stand-in for SimpleJSON (not the library): JSON.Parse, key indexer and AsFloat, handed on to System.Text.Json.
using System.Globalization;
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            using (JsonDocument document = JsonDocument.Parse(aJSON))
            {
                return new JSONNode(document.RootElement.Clone());
            }
        }
    }

    public class JSONNode
    {
        private readonly JsonElement? value; // null for a missing key

        public JSONNode(JsonElement? value)
        {
            this.value = value;
        }

        private bool isNull
        {
            get { return value == null || value.Value.ValueKind == JsonValueKind.Null; }
        }

        // A missing key gives a node that equals null, as in SimpleJSON.
        public JSONNode this[string aKey]
        {
            get
            {
                JsonElement child;
                if (value != null && value.Value.ValueKind == JsonValueKind.Object && value.Value.TryGetProperty(aKey, out child))
                {
                    return new JSONNode(child);
                }
                return new JSONNode(null);
            }
        }

        // 0 when missing or not a number.
        public float AsFloat
        {
            get
            {
                float f = 0;
                if (value == null) return 0;
                if (value.Value.ValueKind == JsonValueKind.Number) return value.Value.GetSingle();
                if (value.Value.ValueKind == JsonValueKind.String) float.TryParse(value.Value.GetString(), NumberStyles.Float, CultureInfo.InvariantCulture, out f);
                return f;
            }
        }

        /// <summary>
        /// Apart from a comparison with null, two nodes are equal only when they are the same
        /// object. Because the indexer makes a new node on each call, node["a"] == node["a"] is
        /// false here, unlike SimpleJSON, which returns the stored child.
        /// </summary>
        public static bool operator ==(JSONNode a, object b)
        {
            if (b == null) return (object)a == null || a.isNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(JSONNode a, object b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return this == obj;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return value == null ? "" : value.Value.GetRawText();
        }
    }
}
