// Stand-in for the SimpleJSON library (SimpleJSON): JSON.Parse and the JSONNode members the game reads, carried by Newtonsoft.Json (JToken) underneath.
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
	public static class JSON
	{
		// Null for null input or text that is not JSON.
		public static JSONNode Parse(string text)
		{
			if (text == null)
			{
				return null;
			}
			try
			{
				JsonTextReader reader = new JsonTextReader(new StringReader(text));
				reader.DateParseHandling = DateParseHandling.None;
				return new JSONNode(JToken.ReadFrom(reader));
			}
			catch (JsonReaderException)
			{
				return null;
			}
		}
	}

	// A value in the parsed text; a missing member is a node with no value, which equals null and
	// reads as a null string.
	public class JSONNode
	{
		JToken token;

		internal JSONNode(JToken token)
		{
			this.token = token;
		}

		bool IsNull
		{
			get { return token == null || token.Type == JTokenType.Null; }
		}

		public JSONNode this[string key]
		{
			get
			{
				JObject obj = token as JObject;
				return new JSONNode(obj == null ? null : obj[key]);
			}
		}

		public static implicit operator string(JSONNode node)
		{
			if ((object)node == null || node.IsNull)
			{
				return null;
			}
			JValue value = node.token as JValue;
			if (value != null)
			{
				return value.Type == JTokenType.Boolean ? ((bool)value ? "true" : "false") : System.Convert.ToString(value.Value, System.Globalization.CultureInfo.InvariantCulture);
			}
			return node.token.ToString(Formatting.None);
		}

		public static bool operator ==(JSONNode a, object b)
		{
			if (b == null)
			{
				return (object)a == null || a.IsNull;
			}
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
			return token == null ? 0 : token.GetHashCode();
		}
	}
}
