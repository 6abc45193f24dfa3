// Stand-in for Facebook.MiniJSON (the small JSON parser shipped with the Facebook SDK): parsing is
// done by Newtonsoft.Json and the result is given in MiniJSON's shapes: Dictionary<string, object>,
// List<object>, long, double, string, bool or null.
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Facebook.MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string json)
		{
			if (json == null)
				return null;
			try
			{
				using (var r = new JsonTextReader(new System.IO.StringReader(json)) { DateParseHandling = DateParseHandling.None })
					return Plain(JToken.ReadFrom(r));
			}
			catch (JsonReaderException)
			{
				return null;
			}
		}

		static object Plain(JToken t)
		{
			switch (t.Type)
			{
			case JTokenType.Object:
				var d = new Dictionary<string, object>();
				foreach (var p in ((JObject)t).Properties())
					d[p.Name] = Plain(p.Value);
				return d;
			case JTokenType.Array:
				var l = new List<object>();
				foreach (var e in t)
					l.Add(Plain(e));
				return l;
			case JTokenType.Integer: return t.ToObject<long>();
			case JTokenType.Float: return t.ToObject<double>();
			case JTokenType.Boolean: return t.ToObject<bool>();
			case JTokenType.Null:
			case JTokenType.Undefined: return null;
			default: return t.ToObject<string>();
			}
		}

		public static string Serialize(object obj)
		{
			return JsonConvert.SerializeObject(obj, Formatting.None);
		}
	}
}
