// Stand-in for Unity's engine: Resources.Load (prefab files, text assets, blank asset placeholders) and TextAsset.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine.UI;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset(string text) => this.text = text;
        public string text { get; }
        public override string ToString() => text;
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new();

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        /// <summary>
        /// Looks for a loose file under the data folder with each extension in turn and caches what
        /// it builds, so a later load gives the same object; Unity's Resources.Load reads assets
        /// packed into the build instead.
        /// </summary>
        public static Object Load(string path, Type type)
        {
            var f = Application.dataPath + "/Resources/" + path;
            foreach (var ext in new[] { ".prefab", ".json", ".txt", ".csv" })
            {
                bool prefab = ext == ".prefab";
                if (!type.IsAssignableFrom(prefab ? typeof(GameObject) : typeof(TextAsset)) || !File.Exists(f + ext)) continue;
                if (!cache.TryGetValue(f + ext, out var o))
                    cache[f + ext] = o = prefab ? Prefab.Build(f + ext) : new TextAsset(File.ReadAllText(f + ext)) { name = Path.GetFileName(path) };
                return o;
            }
            // An asset type with no file: a blank placeholder of that name, the same one each time.
            if (type.IsAbstract || type == typeof(Object) || type == typeof(GameObject) || type == typeof(TextAsset) || typeof(Component).IsAssignableFrom(type))
                return null;
            var key = type.FullName + ":" + path;
            if (!cache.TryGetValue(key, out var p))
            {
                cache[key] = p = (Object)Activator.CreateInstance(type, true);
                p.name = path.Split('/').Last();
            }
            return p;
        }
    }

    // A prefab file: JSON, one entry per object path (the first is the root), each naming its components and their members.
    static class Prefab
    {
        /// <summary>
        /// Prefab objects are built from a JSON file on disk, which has no equivalent in Unity,
        /// where prefabs are serialized assets.
        /// </summary>
        public static GameObject Build(string file)
        {
            var json = JObject.Parse(File.ReadAllText(file));
            var objs = new Dictionary<string, GameObject>();
            GameObject root = null;
            foreach (var p in json.Properties())
            {
                var v = (JObject)p.Value;
                int cut = p.Name.LastIndexOf('/');
                var go = new GameObject(root == null ? p.Name : p.Name[(cut + 1)..], v.ContainsKey("RectTransform"), true);
                if (root == null) root = go;
                else if (cut > 0 && objs.TryGetValue(p.Name[..cut], out var parent)) go.transform.SetParent(parent.transform, false);
                else throw new InvalidDataException($"{file}: no parent entry for {p.Name}");
                if (v["active"] is JValue { Type: JTokenType.Boolean } a && !(bool)a) go._active = false;
                objs[p.Name] = go;
            }
            var parts = json.Properties().SelectMany(p => ((JObject)p.Value).Properties().Where(c => c.Name != "active")
                .Select(c => (go: objs[p.Name], c, type: EngineHost.ComponentType(c.Name) ?? throw new InvalidDataException($"{file}: no component class {c.Name}"))))
                .ToList();
            foreach (var (go, _, type) in parts)
                if (go.comps.All(x => x.GetType() != type)) go.AddComponent(type);
            foreach (var (go, c, type) in parts)
            {
                var comp = go.comps.FirstOrDefault(x => x.GetType() == type) ?? go.GetComponent(type);
                // "value" last, so that a slider's range is set before its value
                foreach (var m in ((JObject)c.Value).Properties().OrderBy(m => m.Name == "value"))
                    Set(comp, m.Name, m.Value, objs, file);
            }
            return root;
        }

        static void Set(object target, string name, JToken v, Dictionary<string, GameObject> objs, string file)
        {
            var type = target.GetType();
            for (var t = type; t != null; t = t.BaseType)
                if (t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly) is { } f)
                {
                    f.SetValue(target, Convert(v, f.FieldType, objs, file));
                    return;
                }
            var p = type.GetProperty(name, BindingFlags.Instance | BindingFlags.Public);
            if (p?.SetMethod is not { IsPublic: true }) throw new InvalidDataException($"{file}: {type.Name} has no member {name}");
            p.SetValue(target, Convert(v, p.PropertyType, objs, file));
        }

        static object Convert(JToken v, Type t, Dictionary<string, GameObject> objs, string file)
        {
            if (v.Type == JTokenType.Null) return null;
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                if (!objs.TryGetValue((string)v, out var go)) throw new InvalidDataException($"{file}: no object {v}");
                if (t == typeof(GameObject)) return go;
                return (typeof(Transform).IsAssignableFrom(t) ? (t.IsInstanceOfType(go.transform) ? go.transform : null) : go.GetComponent(t))
                    ?? throw new InvalidDataException($"{file}: {v} has no {t.Name}");
            }
            if (typeof(Object).IsAssignableFrom(t)) return Resources.Load((string)v, t);
            if (t == typeof(Dropdown.OptionData) && v.Type == JTokenType.String) return new Dropdown.OptionData((string)v);
            if (v is JArray a)
            {
                float F(int i) => i < a.Count ? (float)a[i] : 1;
                if (t == typeof(Vector2)) return new Vector2(F(0), F(1));
                if (t == typeof(Vector3)) return new Vector3(F(0), F(1), F(2));
                if (t == typeof(Color)) return new Color(F(0), F(1), F(2), F(3));
                if (t == typeof(Quaternion)) return a.Count == 3 ? Quaternion.Euler(F(0), F(1), F(2)) : new Quaternion(F(0), F(1), F(2), F(3));
                var e = t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
                if (e != null)
                {
                    var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(e));
                    foreach (var x in a) list.Add(Convert(x, e, objs, file));
                    if (!t.IsArray) return list;
                    var arr = Array.CreateInstance(e, list.Count);
                    list.CopyTo(arr, 0);
                    return arr;
                }
            }
            return v.ToObject(t);
        }
    }
}
