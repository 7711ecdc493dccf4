// Stand-in for SimpleJSON (library not available here): reading only, handed on to
// System.Text.Json. A missing key gives a node that equals null and reads as a null string;
// values read as their text. Parse of empty or malformed text gives null.
using System.Text.Json;

namespace SimpleJSON
{
	public static class JSON
	{
		public static JSONNode Parse(string aJSON)
		{
			if (string.IsNullOrEmpty(aJSON)) return null;
			try {
				using (JsonDocument doc = JsonDocument.Parse(aJSON, new JsonDocumentOptions { AllowTrailingCommas = true }))
					return new JSONNode(doc.RootElement.Clone());
			} catch (JsonException) {
				return null;
			}
		}
	}

	public class JSONNode
	{
		readonly JsonElement _element;
		readonly bool _missing;

		internal JSONNode(JsonElement element) { _element = element; }
		JSONNode() { _missing = true; }

		bool IsNull { get { return _missing || _element.ValueKind == JsonValueKind.Null; } }

		public JSONNode this[string aKey]
		{
			get {
				JsonElement child;
				if (!_missing && _element.ValueKind == JsonValueKind.Object && _element.TryGetProperty(aKey, out child))
					return new JSONNode(child);
				return new JSONNode();
			}
		}

		public static implicit operator string(JSONNode d)
		{
			if (ReferenceEquals(d, null) || d.IsNull) return null;
			return d._element.ValueKind == JsonValueKind.String ? d._element.GetString() : d._element.GetRawText();
		}

		public static bool operator ==(JSONNode a, object b)
		{
			if (ReferenceEquals(a, b)) return true;
			bool aNull = ReferenceEquals(a, null) || a.IsNull;
			bool bNull = ReferenceEquals(b, null) || (b is JSONNode && ((JSONNode)b).IsNull);
			return aNull && bNull;
		}

		public static bool operator !=(JSONNode a, object b) { return !(a == b); }
	}
}
