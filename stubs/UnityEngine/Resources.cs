// Stand-in for UnityEngine.Resources, the asset types it returns (TextAsset, Sprite, AudioClip,
// prefabs in the text format of DESIGN.md), PlayerPrefs (a JSON file) and WWW (a plain HTTP GET).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class TextAsset : Object { public string text; }
    public class Sprite : Object { }
    public class AudioClip : Object { }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly string Root = Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>The asset at path, or null when there is no such file.</summary>
        public static T Load<T>(string path) where T : Object
        {
            Type t = typeof(T);
            // Only one fixed extension per type is tried, while Unity finds a resource by its path
            // alone, whatever its file format.
            string ext = t == typeof(TextAsset) ? ".txt" : t == typeof(Sprite) ? ".png" : t == typeof(AudioClip) ? ".wav" : ".prefab";
            string key = path + ext;
            if (!cache.TryGetValue(key, out var asset))
            {
                string file = Path.Combine(Root, key);
                if (!File.Exists(file)) return null;
                string name = Path.GetFileName(path);
                // Sprites and audio clips come out as empty named objects with no image or sound
                // data, unlike Unity's.
                if (ext == ".txt") asset = new TextAsset { name = name, text = File.ReadAllText(file) };
                else if (ext == ".png") asset = new Sprite { name = name };
                else if (ext == ".wav") asset = new AudioClip { name = name };
                else asset = Prefab.Parse(name, File.ReadAllLines(file));
                cache[key] = asset;
            }
            if (asset is GameObject go && t != typeof(GameObject)) return go.GetComponent(t) as T;
            return asset as T;
        }
    }

    /// <summary>Reads the prefab text format: one object a line, two spaces of indent a level.</summary>
    static class Prefab
    {
        internal static GameObject Parse(string name, string[] lines)
        {
            var stack = new List<GameObject>();
            GameObject root = null;
            foreach (var raw in lines)
            {
                if (raw.Trim().Length == 0 || raw.TrimStart().StartsWith("#")) continue;
                int depth = (raw.Length - raw.TrimStart(' ').Length) / 2;
                string line = raw.Trim();
                int sep = line.IndexOf(" :");
                string objName = sep < 0 ? line.TrimEnd(':') : line.Substring(0, sep);
                var go = new GameObject(objName, true);
                if (depth == 0) root = go;
                else go.transform.SetParent(stack[depth - 1].transform, false);
                if (stack.Count > depth) stack.RemoveRange(depth, stack.Count - depth);
                stack.Add(go);
                if (sep >= 0)
                    foreach (var item in line.Substring(sep + 2).Split(' ', StringSplitOptions.RemoveEmptyEntries))
                        Apply(go, item);
            }
            root.name = name;
            return root;
        }

        static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);
        static Vector3 V(string s, float z)
        {
            var p = s.Split(',');
            return new Vector3(F(p[0]), F(p[1]), p.Length > 2 ? F(p[2]) : z);
        }

        static void Apply(GameObject go, string item)
        {
            int eq = item.IndexOf('='), br = item.IndexOf('(');
            if (eq > 0 && (br < 0 || eq < br))
            {
                string k = item.Substring(0, eq), v = item.Substring(eq + 1);
                var t = go.transform;
                switch (k)
                {
                    case "tag": go.tag = v; break;
                    case "active": go.SetActiveRaw(v != "0"); break;
                    case "pos": t.localPosition = V(v, 0); break;
                    case "scale": t.localScale = V(v, 1); break;
                    case "rot": t.localRotation = Quaternion.Euler(0, 0, F(v)); break;
                    case "size":
                        if (!(t is RectTransform)) go.AddComponentRaw(typeof(RectTransform));
                        ((RectTransform)go.transform).sizeDelta = V(v, 0);
                        break;
                    default: throw new FormatException("prefab item " + item);
                }
                return;
            }
            string typeName = br < 0 ? item : item.Substring(0, br);
            var type = FindType(typeName) ?? throw new FormatException("prefab component " + typeName);
            var c = type == typeof(RectTransform) && go.transform is RectTransform ? go.transform : go.AddComponentRaw(type);
            if (br < 0) return;
            foreach (var arg in item.Substring(br + 1).TrimEnd(')').Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                int e = arg.IndexOf('=');
                Set(c, arg.Substring(0, e), arg.Substring(e + 1));
            }
        }

        static readonly Dictionary<string, string> Aliases = new Dictionary<string, string>
            { ["r"] = "radius", ["trigger"] = "isTrigger" };
        /// <summary>Collider shorthands that set one axis of a Vector2 member.</summary>
        static readonly Dictionary<string, (string member, int axis)> Axes = new Dictionary<string, (string, int)>
            { ["x"] = ("offset", 0), ["y"] = ("offset", 1), ["w"] = ("size", 0), ["h"] = ("size", 1) };

        static void Set(Component c, string key, string value)
        {
            if (Axes.TryGetValue(key, out var a))
            {
                var field = c.GetType().GetField(a.member);
                var v2 = (Vector2)field.GetValue(c);
                if (a.axis == 0) v2.x = F(value); else v2.y = F(value);
                field.SetValue(c, v2);
                return;
            }
            if (Aliases.TryGetValue(key, out var full)) key = full;
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase;
            var f = c.GetType().GetField(key, all);
            var p = f == null ? c.GetType().GetProperty(key, all) : null;
            var type = f?.FieldType ?? p?.PropertyType ?? throw new FormatException("prefab argument " + key + " of " + c.GetType().Name);
            object v;
            if (type == typeof(float)) v = F(value);
            else if (type == typeof(int)) v = int.Parse(value);
            else if (type == typeof(bool)) v = value == "1" || value == "true";
            else if (type == typeof(string)) v = value;
            else throw new FormatException("prefab argument type " + type.Name);
            if (f != null) f.SetValue(c, v); else p.SetValue(c, v);
        }

        static Type FindType(string name) =>
            AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch { return new Type[0]; } })
                .FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
    }

    /// <summary>Saved keys in a JSON file: env PLAYERPREFS_FILE, else playerprefs.json here.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> values;
        static string FilePath => Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.json";

        static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, JsonElement>();
                return values;
            }
        }
        static void Put(string key, object v)
        {
            Values[key] = JsonSerializer.SerializeToElement(v);
            // Every set writes the whole file at once, while Unity keeps changes in memory until
            // PlayerPrefs.Save or the application quits.
            Save();
        }
        static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Values, new JsonSerializerOptions { WriteIndented = true, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void SetInt(string key, int v) => Put(key, v);
        public static void SetString(string key, string v) => Put(key, v);
        public static int GetInt(string key, int d = 0) => Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32() : d;
        public static string GetString(string key, string d = "") => Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : d;
        public static void DeleteAll() { values = new Dictionary<string, JsonElement>(); Save(); }
        /// <summary>Forgets what was read, so the next access reads the file again (a new launch).</summary>
        public static void Reload() => values = null;
    }

    /// <summary>A plain HTTP GET, finished when constructed.</summary>
    public class WWW
    {
        public string text, error;
        public WWW(string url)
        {
            try { text = new System.Net.Http.HttpClient().GetStringAsync(url).GetAwaiter().GetResult(); }
            catch (Exception e) { error = e.Message; }
        }
    }
}
