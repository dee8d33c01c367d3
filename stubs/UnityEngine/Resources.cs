// Stand-in for the Unity engine: Resources, read from <GAME_DATA>/Resources (text files, .sprites sheets, .prefab.json prefabs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, object> cache = new Dictionary<string, object>();
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        static string root;

        static string Root { get { return root ?? (root = Path.Combine(DataFolder, "Resources")); } }

        /// <summary>The data folder: GAME_DATA, else the nearest data/ holding Resources.</summary>
        public static string DataFolder
        {
            get
            {
                string data = Environment.GetEnvironmentVariable("GAME_DATA");
                if (string.IsNullOrEmpty(data))
                    foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                    {
                        for (var d = new DirectoryInfo(start); d != null && data == null; d = d.Parent)
                            if (Directory.Exists(Path.Combine(d.FullName, "data", "Resources"))) data = Path.Combine(d.FullName, "data");
                        if (data != null) break;
                    }
                return data ?? "data";
            }
        }

        public static T Load<T>(string path) where T : Object
        {
            Type t = typeof(T);
            if (t == typeof(Sprite)) { Sprite[] s = LoadAll<Sprite>(path); return s.Length > 0 ? s[0] as T : null; }
            if (t == typeof(TextAsset)) return LoadText(path) as T;
            if (t == typeof(GameObject)) return LoadPrefab(path) as T;
            if (typeof(Component).IsAssignableFrom(t)) return LoadPrefab(path)?.GetComponent<T>();
            // Any other asset type gives null here, unlike Unity, which loads it from the
            // project's Resources folders.
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            // Only sprites are listed: any other type gives an empty array, unlike Unity, which
            // returns every asset of that type at the path.
            if (typeof(T) != typeof(Sprite)) return new T[0];
            if (!cache.TryGetValue("sprites:" + path, out object sheet))
            {
                string file = Path.Combine(Root, path + ".sprites");
                sheet = File.Exists(file)
                    ? File.ReadAllLines(file).Select(l => l.Trim()).Where(l => l.Length > 0).Select(l => new Sprite { name = l }).ToArray()
                    : new Sprite[0];
                cache["sprites:" + path] = sheet;
            }
            return ((Sprite[])sheet).Cast<T>().ToArray();
        }

        static TextAsset LoadText(string path)
        {
            if (cache.TryGetValue("text:" + path, out object found)) return (TextAsset)found;
            string file = Path.Combine(Root, path + ".txt");
            if (!File.Exists(file))
            {
                string dir = Path.GetDirectoryName(file), name = Path.GetFileName(path);
                file = Directory.Exists(dir)
                    ? Directory.GetFiles(dir, name + ".*").FirstOrDefault(f => !f.EndsWith(".sprites") && !f.EndsWith(".prefab.json"))
                    : null;
            }
            TextAsset asset = file == null ? null : new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            cache["text:" + path] = asset;
            return asset;
        }

        // A prefab is made once, as an asset: no callbacks, and Instantiate copies it.
        static GameObject LoadPrefab(string path)
        {
            if (cache.TryGetValue("prefab:" + path, out object found)) return (GameObject)found;
            string file = Path.Combine(Root, path + ".prefab.json");
            GameObject prefab = null;
            if (File.Exists(file))
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
                    prefab = Build(doc.RootElement, null, Path.GetFileName(path));
            cache["prefab:" + path] = prefab;
            return prefab;
        }

        static GameObject Build(JsonElement e, Transform parent, string defaultName)
        {
            string name = e.TryGetProperty("name", out JsonElement n) ? n.GetString() : defaultName;
            GameObject g = parent is null ? Engine.CreatePrefab(name) : new GameObject(name);
            if (parent is not null) g.transform.SetParentKeepLocal(parent);
            if (e.TryGetProperty("tag", out JsonElement tag)) g.tag = tag.GetString();
            if (e.TryGetProperty("components", out JsonElement comps))
                foreach (JsonElement c in comps.EnumerateArray())
                {
                    Type t = FindType(c.GetString());
                    if (t == null) Debug.LogError("Prefab " + defaultName + ": unknown component " + c.GetString());
                    else g.AddComponent(t);
                }
            if (e.TryGetProperty("children", out JsonElement children))
                foreach (JsonElement c in children.EnumerateArray()) Build(c, g.transform, "GameObject");
            if (e.TryGetProperty("active", out JsonElement active) && active.ValueKind == JsonValueKind.False) g.SetActive(false);
            return g;
        }

        static Type FindType(string name)
        {
            if (types.TryGetValue(name, out Type t)) return t;
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                t = asm.GetType(name);
                if (t != null) break;
                Type[] all;
                try { all = asm.GetTypes(); }
                catch (System.Reflection.ReflectionTypeLoadException ex) { all = ex.Types.Where(x => x != null).ToArray(); }
                t = all.FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x));
                if (t != null) break;
            }
            return types[name] = t;
        }

        internal static void Reset() { cache.Clear(); root = null; }
    }
}
