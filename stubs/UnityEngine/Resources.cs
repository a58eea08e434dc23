// Stand-in for UnityEngine.Resources: GameObject prefabs come from builders the host registers under
// their Resources path; a TextAsset is read from the files under
// src/Resources/ (copied next to the program) at each load, so a file written since reads as it now
// is (as the editor reimports a changed asset); any other asset type is a blank placeholder named
// after its path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Func<Object>> s_Builders = new Dictionary<string, Func<Object>>();
        static readonly Dictionary<(string, Type), Object> s_Loaded = new Dictionary<(string, Type), Object>();
        static readonly string[] s_TextExtensions = { ".txt", ".json", ".xml", ".csv", ".bytes", ".html", ".htm", ".yaml" };

        /// <summary>The folder the TextAssets are read from.</summary>
        public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");

        static Resources()
        {
            EngineLoop.OnReset += () => s_Loaded.Clear();
        }

        /// <summary>The host's prefabs: built once, on first load, as assets outside every scene.</summary>
        public static void RegisterPrefab(string path, Func<GameObject> build)
        {
            s_Builders[path] = () => EngineLoop.BuildAsset(build);
            s_Loaded.Keys.Where(k => k.Item1 == path).ToList().ForEach(k => s_Loaded.Remove(k));
        }

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (s_Loaded.TryGetValue((path, systemTypeInstance), out Object cached) && cached && !(cached is TextAsset)) return cached;
            Object asset = Find(path, systemTypeInstance);
            if (asset != null) s_Loaded[(path, systemTypeInstance)] = asset;
            return asset;
        }

        static Object Find(string path, Type type)
        {
            if (s_Builders.TryGetValue(path, out Func<Object> build))
            {
                Object built = s_Loaded.Where(k => k.Key.Item1 == path).Select(k => k.Value).FirstOrDefault(v => v) ?? build();
                if (type.IsInstanceOfType(built)) return built;
                if (built is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
                return null;
            }
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                foreach (string ext in s_TextExtensions)
                {
                    string file = Path.Combine(root, path + ext);
                    // Each call builds a new TextAsset, so two loads of one path give different
                    // objects; Unity returns the same loaded asset object each time until it is
                    // unloaded.
                    if (File.Exists(file)) return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
                }
                if (type == typeof(TextAsset)) return null;
            }
            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
                return null;
            // Unity's Resources.Load gives null when nothing is stored at the path; here any other
            // concrete type gets a new blank object for every path, whether a matching asset
            // exists or not.
            Object blank = type == typeof(ScriptableObject) || type.IsSubclassOf(typeof(ScriptableObject))
                ? ScriptableObject.CreateInstance(type)
                : (Object)Activator.CreateInstance(type, true);
            blank.name = Path.GetFileName(path);
            return blank;
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));

        public static ResourceRequest LoadAsync(string path, Type type)
        {
            ResourceRequest request = new ResourceRequest { m_Asset = Load(path, type) };
            EngineLoop.CompleteNextFrame(request);
            return request;
        }

        /// <summary>
        /// This stub does nothing; Unity frees the asset. Here s_Loaded keeps the object, so a
        /// later Load of a prefab or blank asset still returns that same object.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object m_Asset;
        public Object asset => m_Asset;
    }

    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;

        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Bytes = System.Text.Encoding.UTF8.GetBytes(text); }
        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }

        public string text => System.Text.Encoding.UTF8.GetString(m_Bytes);
        public override string ToString() => text;
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            type.GetMethod("Awake", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null)?.Invoke(so, null);
            type.GetMethod("OnEnable", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null)?.Invoke(so, null);
            return so;
        }
    }
}
