// Stand-in for the Unity engine's Resources. Data files are read from the output folder's
// Resources/ (src/Resources is copied there): a TextAsset path tries the extensions .json, .txt,
// .bytes and none. Sprites, textures, audio and materials are blanks (see Blanks R3). A prefab is
// loaded once per path (as in Unity, the same asset each time) and never receives messages; only its
// copies (Instantiate) live in the scene:
// - from a file `Resources/<path>.prefab.json` when there is one, in this format (every key optional):
//       { "name": "X", "active": true, "components": ["TypeName", ...], "fields": { "Field": value, ... },
//         "children": [ <same shape>, ... ] }
//   "name" defaults to the file name (children: "Child<i>"); component types are found by name
//   (the game's first, then the engine's); "fields" sets data fields (public or [SerializeField],
//   such as a Slider's m_Value) of the node's components that the scene would have set; a child
//   named after a component's field is what that field points to, children field_0, field_1, ...
//   are the elements of an array or list field (R1 fills the rest); only the structure the code
//   reads is written;
// - else a placeholder object named after the file carrying the game's component of that name when
//   one exists (Popups/X, Prefabs/.../X), else a blank object.
// Blanks (R1) fill every component of a prefab.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly string[] textExtensions = { ".json", ".txt", ".bytes", "" };

        internal static string Folder => Path.Combine(AppContext.BaseDirectory, "Resources");
        internal static void ClearCache() => cache.Clear();

        public static Object Load(string path) => Load(path, null);
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        /// <summary>Untyped loads: a data file gives a TextAsset; Materials/, Images/, Sounds/ give those
        /// assets; anything else a prefab.</summary>
        public static Object Load(string path, Type type)
        {
            if (path == null) return null;
            if (type == null || type == typeof(Object))
            {
                string top = path.Split('/')[0];
                type = File.Exists(Path.Combine(Folder, path + ".prefab.json")) ? typeof(GameObject)
                     : TextFile(path) != null ? typeof(TextAsset)
                     : top == "Materials" ? typeof(Material)
                     : top == "Images" ? typeof(Sprite)
                     : top == "Sounds" ? typeof(AudioClip)
                     : typeof(GameObject);
            }
            string key = type.Name + ":" + path;
            if (cache.TryGetValue(key, out Object hit) && hit != null) return hit;
            Object o;
            string name = Path.GetFileName(path);
            if (type == typeof(TextAsset))
            {
                string file = TextFile(path);
                o = file == null ? null : new TextAsset(File.ReadAllBytes(file)) { name = name };
            }
            else if (type == typeof(GameObject)) o = Prefab(path, name);
            else if (typeof(Component).IsAssignableFrom(type)) o = (Load(path, typeof(GameObject)) as GameObject)?.GetComponent(type);
            else o = Blanks.Asset(type, name);
            if (o != null) cache[key] = o;
            return o;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string name = Path.GetFileName(path);
            return Enumerable.Range(0, Blanks.AssetCount).Select(i => (T)Blanks.Asset(typeof(T), name + "_" + i)).ToArray();
        }

        static string TextFile(string path)
        {
            foreach (string ext in textExtensions)
            {
                string f = Path.Combine(Folder, path + ext);
                if (File.Exists(f)) return f;
            }
            return null;
        }

        static GameObject Prefab(string path, string name)
        {
            string file = Path.Combine(Folder, path + ".prefab.json");
            GameObject g;
            if (File.Exists(file))
                g = Build(JObject.Parse(File.ReadAllText(file)), null, name);
            else
            {
                g = new GameObject(name) { placeholder = true, assetFlag = true };
                Type t = EngineHost.FindComponentType(name);
                if (t != null) Blanks.Fill(g.AddInternal(t));
            }
            g.assetFlag = true;
            return g;
        }

        static GameObject Build(JObject node, Transform parent, string name)
        {
            var g = new GameObject((string)node["name"] ?? name) { placeholder = true, assetFlag = parent == null };
            if (parent != null) { g.transform.SetParent(parent, false); g.blankDepth = parent.go.blankDepth + 1; }
            g.activeFlag = (bool?)node["active"] ?? true;
            var added = new List<Component>();
            foreach (string typeName in node["components"]?.Values<string>() ?? Enumerable.Empty<string>())
            {
                Type t = EngineHost.FindComponentType(typeName);
                if (t == null) Debug.LogError("Prefab " + name + ": no component type " + typeName);
                else added.Add(g.AddInternal(t));
            }
            int i = 0;
            foreach (JObject child in node["children"]?.Children<JObject>() ?? Enumerable.Empty<JObject>())
                Build(child, g.transform, "Child" + i++);
            foreach (Component c in added)
            {
                foreach (JProperty f in node["fields"]?.Children<JProperty>() ?? Enumerable.Empty<JProperty>())
                    if (c.GetType().GetField(f.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) is FieldInfo fi)
                        fi.SetValue(c, f.Value.ToObject(fi.FieldType));
                Blanks.Fill(c);
            }
            return g;
        }
    }
}
