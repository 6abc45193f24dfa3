// Stand-in for the Unity engine's PlayerPrefs (kept in the file playerprefs.json of the data folder
// CAPSA_DATA_DIR, beside Application.persistentDataPath, written at each change) and WWW/WWWForm
// (real HTTP through HttpClient on a background task: GET, or a url-encoded POST with a form; a
// file:// address reads the local file).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static JObject values;
        static string File => Path.Combine(Application.devicePath, "playerprefs.json");
        static JObject Values
        {
            get
            {
                if (values == null)
                    values = System.IO.File.Exists(File) ? JObject.Parse(System.IO.File.ReadAllText(File)) : new JObject();
                return values;
            }
        }
        /// <summary>Forgets what is in memory (the next use reads the file again).</summary>
        internal static void Reload() => values = null;

        static void Set(string key, JToken v) { Values[key] = v; Save(); }
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
        public static int GetInt(string key, int defaultValue = 0) =>
            Values[key] is JValue v && v.Type == JTokenType.Integer ? (int)v : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) =>
            Values[key] is JValue v && (v.Type == JTokenType.Float || v.Type == JTokenType.Integer) ? (float)v : defaultValue;
        public static string GetString(string key, string defaultValue = "") =>
            Values[key] is JValue v && v.Type == JTokenType.String ? (string)v : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
        public static void DeleteAll() { Values.RemoveAll(); Save(); }
        public static void Save() => System.IO.File.WriteAllText(File, Values.ToString(Formatting.Indented));
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
        public byte[] data => new FormUrlEncodedContent(fields).ReadAsByteArrayAsync().Result;
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        readonly Task task;
        byte[] body;
        string failure;

        public string url { get; }
        public bool isDone => task.IsCompleted;
        public override bool keepWaiting => !isDone;
        /// <summary>
        /// Progress jumps from 0 to 1, unlike Unity's WWW, which reports values in between during
        /// the download.
        /// </summary>
        public float progress => isDone ? 1f : 0f;
        public string error => isDone ? failure : null;
        public byte[] bytes => isDone ? body ?? new byte[0] : new byte[0];
        public string text => System.Text.Encoding.UTF8.GetString(bytes);
        /// <summary>
        /// The constructor's task never fills this dictionary, so it stays empty, unlike Unity,
        /// which fills it from the response's headers.
        /// </summary>
        public IDictionary<string, string> responseHeaders { get; } = new Dictionary<string, string>();
        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(2, 2);
                if (failure == null) t.LoadImage(bytes);
                return t;
            }
        }

        public WWW(string url) : this(url, (WWWForm)null) { }
        /// <summary>Requests under way: EngineHost.RunUntil holds the frame clock while there are any.</summary>
        internal static int pending;

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            System.Threading.Interlocked.Increment(ref pending);
            task = Task.Run(async () =>
            {
                try
                {
                    if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                    {
                        body = await File.ReadAllBytesAsync(url.Substring(7));
                        return;
                    }
                    HttpResponseMessage r = form == null
                        ? await client.GetAsync(url)
                        : await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
                    body = await r.Content.ReadAsByteArrayAsync();
                    if (!r.IsSuccessStatusCode) failure = (int)r.StatusCode + " " + r.ReasonPhrase;
                }
                catch (Exception e) { failure = e.GetBaseException().Message; }
                finally { System.Threading.Interlocked.Decrement(ref pending); }
            });
        }

        public void LoadImageIntoTexture(Texture2D tex) { if (failure == null) tex.LoadImage(bytes); }
        /// <summary>
        /// An empty body: the background request keeps running, whereas Unity's Dispose aborts a
        /// download that is still under way.
        /// </summary>
        public void Dispose() { }
        public static string EscapeURL(string s) => Uri.EscapeDataString(s ?? "").Replace("%20", "+");
    }
}
