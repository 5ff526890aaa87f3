// Stand-in for Unity's Resources: text and bytes from the game's Resources folder, prefabs from the start's registry,
// blank placeholders for art and sound that have no file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset() : this("") { }
        public TextAsset(string text) { data = System.Text.Encoding.UTF8.GetBytes(text); }
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text { get { return System.Text.Encoding.UTF8.GetString(data).TrimStart('\uFEFF'); } }
        public byte[] bytes { get { return data; } }
        public override string ToString() { return text; }
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Func<Object>> registry = new Dictionary<string, Func<Object>>();
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        static readonly string[] textExtensions = { ".txt", ".bytes", ".json", ".csv", ".xml", ".tsv", ".html", ".htm", ".yaml" };

        // The folder that holds the game's Resources (the start's output copies src/Assets/Resources there). Not Unity API.
        public static string Root { get { return root; } set { root = value; loaded.Clear(); } }
        static string root = Path.Combine(AppContext.BaseDirectory, "Resources");

        // A new play loads its assets afresh: what the last play changed in a data asset is not carried over. Not Unity API.
        internal static void ResetLoaded() { loaded.Clear(); }

        // The start registers the prefabs and assets that the game loads by name. Not Unity API.
        public static void Register(string path, Func<Object> factory)
        {
            registry[path] = factory;
            loaded.Remove(path);
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (!loaded.TryGetValue(path, out Object asset) || asset == null)
            {
                asset = Find(path, systemTypeInstance);
                if (asset != null) { asset.name = Path.GetFileName(path); loaded[path] = asset; }
            }
            if (asset is Texture2D tex && systemTypeInstance == typeof(Sprite))
                return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
        }

        static Object Find(string path, Type type)
        {
            if (registry.TryGetValue(path, out Func<Object> factory))
            {
                bool building = Engine.BuildingPrefab;
                Engine.BuildingPrefab = true;
                try { return factory(); }
                finally { Engine.BuildingPrefab = building; }
            }
            string file = Directory.Exists(Path.GetDirectoryName(Path.Combine(Root, path)))
                ? Directory.GetFiles(Path.GetDirectoryName(Path.Combine(Root, path)), Path.GetFileName(path) + ".*")
                    .FirstOrDefault(f => !f.EndsWith(".cs") && !f.EndsWith(".meta")) : null;
            if (file != null)
            {
                string ext = Path.GetExtension(file).ToLowerInvariant();
                // a data asset (ScriptableObject) kept as JSON: a new instance with the file's fields
                if (ext == ".json" && typeof(ScriptableObject).IsAssignableFrom(type))
                {
                    Object data = (Object)Activator.CreateInstance(type, true);
                    Newtonsoft.Json.JsonConvert.PopulateObject(File.ReadAllText(file), data);
                    return data;
                }
                if (textExtensions.Contains(ext)) return new TextAsset(File.ReadAllBytes(file));
                if (ext == ".png" || ext == ".jpg") return new Texture2D(2, 2);
            }
            // If no file or registry entry matches, a blank placeholder is returned for these
            // asset types, while Unity returns null for a path with nothing under it.
            if (type == typeof(Sprite)) return Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
            if (type == typeof(Texture2D) || type == typeof(Texture)) return new Texture2D(2, 2);
            if (type == typeof(AudioClip)) return new AudioClip();
            if (type == typeof(Material)) return new Material((Shader)null);
            return null;
        }

        // the engine's own assets (its fonts): blank placeholders
        public static T GetBuiltinResource<T>(string path) where T : Object { return (T)Activator.CreateInstance(typeof(T), true); }

        /// <summary>
        /// The load runs at once and the request comes back already finished, while in Unity the
        /// request completes over later frames.
        /// </summary>
        public static ResourceRequest LoadAsync(string path)
        {
            ResourceRequest request = new ResourceRequest { asset = Load(path) };
            request.Finish();
            return request;
        }

        /// <summary>
        /// This only drops the asset from this stub's cache, so the next Load reads the asset
        /// afresh. Unity frees the asset's memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (var pair in loaded.Where(p => p.Value == assetToUnload).ToList()) loaded.Remove(pair.Key);
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation op = new AsyncOperation();
            op.Finish();
            return op;
        }

        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            List<Object> found = Engine.FindObjects(type, true).ToList();
            Array result = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
            return (Object[])result;
        }
    }
}
