// Small working replacement for SimpleJSON over System.Text.Json.Nodes: reads, builds, parses and writes JSON; a missing key reads as an empty node.
using System.Globalization;
using System.Text.Json.Nodes;

namespace SimpleJSON
{
	public abstract class JSONNode
	{
		internal JsonNode node;

		public static JSONNode Parse(string aJSON)
		{
			return Wrap(JsonNode.Parse(aJSON));
		}

		internal static JSONNode Wrap(JsonNode n)
		{
			if (n is JsonObject) return new JSONObject((JsonObject)n);
			if (n is JsonArray) return new JSONArray((JsonArray)n);
			if (n == null) return new JSONNull();
			if (n.GetValueKind() == System.Text.Json.JsonValueKind.Number) return new JSONNumber(n);
			return new JSONString(n);
		}

		// A node can sit in one tree only: one already placed elsewhere is copied.
		static JsonNode Attach(JSONNode item)
		{
			if (ReferenceEquals(item, null) || item.node == null) return null;
			return item.node.Parent == null ? item.node : item.node.DeepClone();
		}

		public JSONNode this[int aIndex]
		{
			get
			{
				JsonArray a = node as JsonArray;
				return a != null && aIndex >= 0 && aIndex < a.Count ? Wrap(a[aIndex]) : new JSONNull();
			}
		}

		public JSONNode this[string aKey]
		{
			get
			{
				JsonObject o = node as JsonObject;
				JsonNode n;
				return o != null && o.TryGetPropertyValue(aKey, out n) ? Wrap(n) : new JSONNull();
			}
		}

		public int Count
		{
			get
			{
				if (node is JsonArray) return ((JsonArray)node).Count;
				if (node is JsonObject) return ((JsonObject)node).Count;
				return 0;
			}
		}

		// Text of a string, number or boolean; empty for objects, arrays and missing nodes.
		public string Value
		{
			get
			{
				if (!(node is JsonValue)) return string.Empty;
				if (node.GetValueKind() == System.Text.Json.JsonValueKind.String) return node.GetValue<string>();
				return node.ToJsonString();
			}
		}

		public float AsFloat
		{
			get { return (float)AsDouble; }
		}

		public int AsInt
		{
			get { return (int)AsDouble; }
		}

		double AsDouble
		{
			get
			{
				double d;
				return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0.0;
			}
		}

		// Arrays append; objects take the item under its key.
		public void Add(JSONNode aItem)
		{
			Add(string.Empty, aItem);
		}

		public void Add(string aKey, JSONNode aItem)
		{
			if (node is JsonArray) ((JsonArray)node).Add(Attach(aItem));
			else if (node is JsonObject) ((JsonObject)node)[aKey] = Attach(aItem);
		}

		public override string ToString()
		{
			return node == null ? "null" : node.ToJsonString();
		}

		public static implicit operator JSONNode(string s)
		{
			return new JSONString(s);
		}

		public static implicit operator string(JSONNode d)
		{
			return ReferenceEquals(d, null) ? null : d.Value;
		}

		// A missing node equals null; a string node equals its text; otherwise the same JSON node.
		public static bool operator ==(JSONNode a, object b)
		{
			bool aNull = ReferenceEquals(a, null) || a is JSONNull;
			bool bNull = b == null || b is JSONNull;
			if (aNull || bNull) return aNull && bNull;
			if (b is string) return a is JSONString && a.Value == (string)b;
			return b is JSONNode && ReferenceEquals(a.node, ((JSONNode)b).node);
		}

		public static bool operator !=(JSONNode a, object b)
		{
			return !(a == b);
		}
	}

	public class JSONObject : JSONNode
	{
		public JSONObject() { node = new JsonObject(); }
		internal JSONObject(JsonObject o) { node = o; }
	}

	public class JSONArray : JSONNode
	{
		public JSONArray() { node = new JsonArray(); }
		internal JSONArray(JsonArray a) { node = a; }
	}

	public class JSONString : JSONNode
	{
		public JSONString(string aData) { node = JsonValue.Create(aData); }
		internal JSONString(JsonNode n) { node = n; }
	}

	public class JSONNumber : JSONNode
	{
		public JSONNumber(double aData) { node = JsonValue.Create(aData); }
		internal JSONNumber(JsonNode n) { node = n; }
	}

	// A missing key, an index past the end, or a JSON null.
	class JSONNull : JSONNode
	{
	}
}
