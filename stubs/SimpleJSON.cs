// Stand-in for the SimpleJSON library, written from the game's calls only (OGGeoip.cs):
// JSONNode.Parse, the string indexer (chained, e.g. body["country"]["names"]["zh-CN"]), the implicit
// conversion to string, and comparison with null. The parsing is handed to Newtonsoft.Json.
// Parse gives null for empty text or the JSON literal null, and throws on malformed text.
// A key that is not there (or whose value is null) gives a node that equals null, can be indexed
// further, and converts to a null string; strings convert to their text, numbers to their
// invariant-culture text, booleans to "true"/"false", objects and arrays to compact JSON.
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
    public class JSONNode
    {
        readonly JToken token;   // null when the key was not there

        JSONNode(JToken token) { this.token = token; }

        bool IsMissing => token == null || token.Type == JTokenType.Null;

        public static JSONNode Parse(string aJSON)
        {
            if (string.IsNullOrWhiteSpace(aJSON)) return null;
            using (JsonTextReader reader = new JsonTextReader(new StringReader(aJSON)) { DateParseHandling = DateParseHandling.None })
            {
                JToken parsed = JToken.ReadFrom(reader);
                if (reader.Read()) throw new JsonReaderException("Additional text after the JSON value.");
                return parsed.Type == JTokenType.Null ? null : new JSONNode(parsed);
            }
        }

        public JSONNode this[string aKey] => new JSONNode((token as JObject)?[aKey]);

        public static implicit operator string(JSONNode d)
        {
            if (d is null || d.IsMissing) return null;
            switch (d.token.Type)
            {
                case JTokenType.Object:
                case JTokenType.Array: return d.token.ToString(Formatting.None);
                case JTokenType.Boolean: return (bool)d.token ? "true" : "false";
                default: return ((JValue)d.token).ToString(CultureInfo.InvariantCulture);
            }
        }

        public static bool operator ==(JSONNode a, object b)
        {
            if (ReferenceEquals(a, b)) return true;
            bool aNull = a is null || a.IsMissing;
            bool bNull = b is null || (b is JSONNode n && n.IsMissing);
            return aNull && bNull;
        }

        public static bool operator !=(JSONNode a, object b) => !(a == b);

        public override bool Equals(object obj) => this == obj;

        public override int GetHashCode() => IsMissing ? 0 : token.GetHashCode();
    }
}
