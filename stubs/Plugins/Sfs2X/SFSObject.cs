// Stand-in for the SmartFoxServer 2X client's data classes (Sfs2X.Entities.Data): SFSObject and
// SFSArray keep real typed values (each with the wire type code of contract 3 in COMMON.md).
// Getters of a missing key answer the type's default; numbers convert between int/long/float/double.
using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Sfs2X.Entities.Data
{
	/// <summary>
	/// ISFSObject here covers only bool, int, long, float, double, UTF string, their arrays and
	/// nested objects and arrays; the client's byte, short, text, byte-array, null and class
	/// entries have no Put or Get here.
	/// </summary>
	public interface ISFSObject
	{
		bool ContainsKey(string key);
		int Size();
		string[] GetKeys();
		bool GetBool(string key);
		int GetInt(string key);
		long GetLong(string key);
		float GetFloat(string key);
		double GetDouble(string key);
		string GetUtfString(string key);
		bool[] GetBoolArray(string key);
		int[] GetIntArray(string key);
		long[] GetLongArray(string key);
		float[] GetFloatArray(string key);
		double[] GetDoubleArray(string key);
		string[] GetUtfStringArray(string key);
		ISFSObject GetSFSObject(string key);
		ISFSArray GetSFSArray(string key);
		void PutBool(string key, bool val);
		void PutInt(string key, int val);
		void PutLong(string key, long val);
		void PutFloat(string key, float val);
		void PutDouble(string key, double val);
		void PutUtfString(string key, string val);
		void PutBoolArray(string key, bool[] val);
		void PutIntArray(string key, int[] val);
		void PutLongArray(string key, long[] val);
		void PutFloatArray(string key, float[] val);
		void PutDoubleArray(string key, double[] val);
		void PutUtfStringArray(string key, string[] val);
		void PutSFSObject(string key, ISFSObject val);
		void PutSFSArray(string key, ISFSArray val);
		bool RemoveElement(string key);
		string ToJson();
	}

	/// <summary>
	/// The array lacks the client's per-index array getters, GetElementAt, RemoveElementAt and
	/// Contains, and adds only the same few types.
	/// </summary>
	public interface ISFSArray
	{
		int Size();
		bool GetBool(int index);
		int GetInt(int index);
		long GetLong(int index);
		float GetFloat(int index);
		double GetDouble(int index);
		string GetUtfString(int index);
		ISFSObject GetSFSObject(int index);
		ISFSArray GetSFSArray(int index);
		void AddBool(bool val);
		void AddInt(int val);
		void AddLong(long val);
		void AddFloat(float val);
		void AddDouble(double val);
		void AddUtfString(string val);
		void AddSFSObject(ISFSObject val);
		void AddSFSArray(ISFSArray val);
		string ToJson();
	}

	/// <summary>One typed value: the wire type code and the .NET value.</summary>
	public class SFSDataWrapper
	{
		public string Type;
		public object Data;

		public SFSDataWrapper(string type, object data)
		{
			Type = type;
			Data = data;
		}

		internal static T To<T>(SFSDataWrapper w)
		{
			if (w == null || w.Data == null)
				return default(T);
			if (w.Data is T t)
				return t;
			return (T)Convert.ChangeType(w.Data, typeof(T), CultureInfo.InvariantCulture);
		}

		internal static JToken Plain(SFSDataWrapper w)
		{
			if (w.Data is SFSObject o)
				return o.ToJObject();
			if (w.Data is SFSArray a)
				return a.ToJArray();
			return w.Data == null ? JValue.CreateNull() : JToken.FromObject(w.Data);
		}
	}

	public class SFSObject : ISFSObject
	{
		readonly Dictionary<string, SFSDataWrapper> data = new Dictionary<string, SFSDataWrapper>();

		/// <summary>
		/// NewInstance is the only factory: the client's NewFromJsonData and NewFromBinaryData are
		/// absent, as is ToBinary.
		/// </summary>
		public static SFSObject NewInstance()
		{
			return new SFSObject();
		}

		public SFSDataWrapper GetData(string key)
		{
			SFSDataWrapper w;
			return data.TryGetValue(key, out w) ? w : null;
		}

		public void Put(string key, SFSDataWrapper w)
		{
			data[key] = w;
		}

		public bool ContainsKey(string key) { return data.ContainsKey(key); }
		public int Size() { return data.Count; }
		public string[] GetKeys() { return new List<string>(data.Keys).ToArray(); }
		public bool RemoveElement(string key) { return data.Remove(key); }

		public bool GetBool(string key) { return SFSDataWrapper.To<bool>(GetData(key)); }
		public int GetInt(string key) { return SFSDataWrapper.To<int>(GetData(key)); }
		public long GetLong(string key) { return SFSDataWrapper.To<long>(GetData(key)); }
		public float GetFloat(string key) { return SFSDataWrapper.To<float>(GetData(key)); }
		public double GetDouble(string key) { return SFSDataWrapper.To<double>(GetData(key)); }
		public string GetUtfString(string key) { return GetData(key)?.Data?.ToString(); }
		public bool[] GetBoolArray(string key) { return GetData(key)?.Data as bool[]; }
		public int[] GetIntArray(string key) { return GetData(key)?.Data as int[]; }
		public long[] GetLongArray(string key) { return GetData(key)?.Data as long[]; }
		public float[] GetFloatArray(string key) { return GetData(key)?.Data as float[]; }
		public double[] GetDoubleArray(string key) { return GetData(key)?.Data as double[]; }
		public string[] GetUtfStringArray(string key) { return GetData(key)?.Data as string[]; }
		public ISFSObject GetSFSObject(string key) { return GetData(key)?.Data as ISFSObject; }
		public ISFSArray GetSFSArray(string key) { return GetData(key)?.Data as ISFSArray; }

		public void PutBool(string key, bool val) { Put(key, new SFSDataWrapper("b", val)); }
		public void PutInt(string key, int val) { Put(key, new SFSDataWrapper("i", val)); }
		public void PutLong(string key, long val) { Put(key, new SFSDataWrapper("l", val)); }
		public void PutFloat(string key, float val) { Put(key, new SFSDataWrapper("f", val)); }
		public void PutDouble(string key, double val) { Put(key, new SFSDataWrapper("d", val)); }
		public void PutUtfString(string key, string val) { Put(key, new SFSDataWrapper("s", val)); }
		public void PutBoolArray(string key, bool[] val) { Put(key, new SFSDataWrapper("b[]", val)); }
		public void PutIntArray(string key, int[] val) { Put(key, new SFSDataWrapper("i[]", val)); }
		public void PutLongArray(string key, long[] val) { Put(key, new SFSDataWrapper("l[]", val)); }
		public void PutFloatArray(string key, float[] val) { Put(key, new SFSDataWrapper("f[]", val)); }
		public void PutDoubleArray(string key, double[] val) { Put(key, new SFSDataWrapper("d[]", val)); }
		public void PutUtfStringArray(string key, string[] val) { Put(key, new SFSDataWrapper("s[]", val)); }
		public void PutSFSObject(string key, ISFSObject val) { Put(key, new SFSDataWrapper("o", val)); }
		public void PutSFSArray(string key, ISFSArray val) { Put(key, new SFSDataWrapper("a", val)); }

		internal IEnumerable<KeyValuePair<string, SFSDataWrapper>> Entries { get { return data; } }

		internal JObject ToJObject()
		{
			var j = new JObject();
			foreach (var kv in data)
				j[kv.Key] = SFSDataWrapper.Plain(kv.Value);
			return j;
		}

		/// <summary>Plain JSON of the values (no type codes), as the real client writes it.</summary>
		public string ToJson()
		{
			return ToJObject().ToString(Formatting.None);
		}

		public override string ToString()
		{
			return ToJson();
		}
	}

	public class SFSArray : ISFSArray
	{
		readonly List<SFSDataWrapper> data = new List<SFSDataWrapper>();

		public static SFSArray NewInstance()
		{
			return new SFSArray();
		}

		public SFSDataWrapper GetWrappedElementAt(int index) { return data[index]; }
		public void Add(SFSDataWrapper w) { data.Add(w); }

		public int Size() { return data.Count; }
		public bool GetBool(int index) { return SFSDataWrapper.To<bool>(data[index]); }
		public int GetInt(int index) { return SFSDataWrapper.To<int>(data[index]); }
		public long GetLong(int index) { return SFSDataWrapper.To<long>(data[index]); }
		public float GetFloat(int index) { return SFSDataWrapper.To<float>(data[index]); }
		public double GetDouble(int index) { return SFSDataWrapper.To<double>(data[index]); }
		public string GetUtfString(int index) { return data[index].Data?.ToString(); }
		public ISFSObject GetSFSObject(int index) { return data[index].Data as ISFSObject; }
		public ISFSArray GetSFSArray(int index) { return data[index].Data as ISFSArray; }

		public void AddBool(bool val) { Add(new SFSDataWrapper("b", val)); }
		public void AddInt(int val) { Add(new SFSDataWrapper("i", val)); }
		public void AddLong(long val) { Add(new SFSDataWrapper("l", val)); }
		public void AddFloat(float val) { Add(new SFSDataWrapper("f", val)); }
		public void AddDouble(double val) { Add(new SFSDataWrapper("d", val)); }
		public void AddUtfString(string val) { Add(new SFSDataWrapper("s", val)); }
		public void AddSFSObject(ISFSObject val) { Add(new SFSDataWrapper("o", val)); }
		public void AddSFSArray(ISFSArray val) { Add(new SFSDataWrapper("a", val)); }

		internal IEnumerable<SFSDataWrapper> Entries { get { return data; } }

		internal JArray ToJArray()
		{
			var j = new JArray();
			foreach (var w in data)
				j.Add(SFSDataWrapper.Plain(w));
			return j;
		}

		public string ToJson()
		{
			return ToJArray().ToString(Formatting.None);
		}

		public override string ToString()
		{
			return ToJson();
		}
	}
}
