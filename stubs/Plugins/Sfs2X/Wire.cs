// Stand-in part of the SmartFoxServer 2X client: the line-JSON wire format shared with the server
// stand-in (contract 3 in COMMON.md). SFSObject = JSON object key -> [typeCode, value];
// SFSArray = JSON array of [typeCode, value].
using System;
using Newtonsoft.Json.Linq;
using Sfs2X.Entities.Data;

namespace Sfs2X.Core
{
	/// <summary>
	/// Writes SFSObject and SFSArray as JSON, with each value a [typeCode, value] pair, and reads
	/// them back. The SmartFoxServer 2X client instead serializes these objects in its own binary
	/// protocol.
	/// </summary>
	public static class Wire
	{
		public static JObject Write(ISFSObject o)
		{
			var j = new JObject();
			foreach (var kv in ((SFSObject)o).Entries)
				j[kv.Key] = Pair(kv.Value);
			return j;
		}

		public static JArray WriteArray(ISFSArray a)
		{
			var j = new JArray();
			foreach (var w in ((SFSArray)a).Entries)
				j.Add(Pair(w));
			return j;
		}

		public static SFSObject Read(JObject j)
		{
			var o = new SFSObject();
			if (j != null)
				foreach (var p in j.Properties())
					o.Put(p.Name, Value((JArray)p.Value));
			return o;
		}

		public static SFSArray ReadArray(JArray j)
		{
			var a = new SFSArray();
			if (j != null)
				foreach (var t in j)
					a.Add(Value((JArray)t));
			return a;
		}

		static JArray Pair(SFSDataWrapper w)
		{
			JToken v;
			if (w.Data == null)
				v = JValue.CreateNull();
			else if (w.Type == "o")
				v = Write((ISFSObject)w.Data);
			else if (w.Type == "a")
				v = WriteArray((ISFSArray)w.Data);
			else
				v = JToken.FromObject(w.Data);
			return new JArray(w.Type, v);
		}

		static SFSDataWrapper Value(JArray pair)
		{
			var type = (string)pair[0];
			var v = pair[1];
			object data;
			if (v.Type == JTokenType.Null)
				data = null;
			else
				switch (type)
				{
				case "b": data = v.ToObject<bool>(); break;
				case "i": data = v.ToObject<int>(); break;
				case "l": data = v.ToObject<long>(); break;
				case "f": data = v.ToObject<float>(); break;
				case "d": data = v.ToObject<double>(); break;
				case "s": data = v.ToObject<string>(); break;
				case "o": data = Read((JObject)v); break;
				case "a": data = ReadArray((JArray)v); break;
				case "b[]": data = v.ToObject<bool[]>(); break;
				case "i[]": data = v.ToObject<int[]>(); break;
				case "l[]": data = v.ToObject<long[]>(); break;
				case "f[]": data = v.ToObject<float[]>(); break;
				case "d[]": data = v.ToObject<double[]>(); break;
				case "s[]": data = v.ToObject<string[]>(); break;
				default: throw new FormatException("Unknown SFS type code: " + type);
				}
			return new SFSDataWrapper(type, data);
		}
	}
}
