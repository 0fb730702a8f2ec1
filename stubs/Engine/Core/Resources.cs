// Unity engine stand-in (core): Resources and TextAsset. Prefabs come from builders the host registers by path;
// text assets from Resources/<path>.json|.txt|.bytes|.xml beside the build; other art is a blank placeholder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly string[] s_TextExtensions = { ".json", ".txt", ".bytes", ".xml", ".csv" };
        static readonly Dictionary<string, Func<GameObject>> s_PrefabBuilders = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();

        /// <summary>Stand-in: Load(path) gives the object this builds (built once, on first load; an asset, never awakened).</summary>
        public static void RegisterPrefab(string path, Func<GameObject> build)
        {
            path = Normalize(path);
            s_PrefabBuilders[path] = build;
            s_Prefabs.Remove(path);
        }

        static string Normalize(string path)
        {
            return path.Replace('\\', '/').Trim('/');
        }

        static GameObject Prefab(string path)
        {
            GameObject prefab;
            if (s_Prefabs.TryGetValue(path, out prefab) && prefab != null) return prefab;
            Func<GameObject> build;
            if (!s_PrefabBuilders.TryGetValue(path, out build)) return null;
            EngineLoop.s_PrefabDepth++;
            try
            {
                prefab = build();
            }
            finally
            {
                EngineLoop.s_PrefabDepth--;
            }
            if (prefab == null) return null;
            if (prefab.m_Transform.m_Parent == null) EngineLoop.s_Roots.Remove(prefab);
            MarkAsset(prefab);
            s_Prefabs[path] = prefab;
            return prefab;
        }

        static void MarkAsset(GameObject go)
        {
            go.m_IsAsset = true;
            foreach (Transform child in go.m_Transform.m_Children) MarkAsset(child.m_GameObject);
        }

        static string TextFile(string path)
        {
            string baseDir = Path.Combine(AppContext.BaseDirectory, "Resources");
            foreach (string extension in s_TextExtensions)
            {
                string file = Path.Combine(baseDir, path + extension);
                if (File.Exists(file)) return file;
            }
            return null;
        }

        static TextAsset Text(string path)
        {
            Object cached;
            if (s_Assets.TryGetValue("TextAsset:" + path, out cached)) return (TextAsset)cached;
            string file = TextFile(path);
            if (file == null) return null;
            TextAsset asset = new TextAsset(File.ReadAllBytes(file));
            asset.name = Path.GetFileName(path);
            s_Assets["TextAsset:" + path] = asset;
            return asset;
        }

        /// <summary>A blank stand-in of the art type, named after the last path segment (the same one for the same path).</summary>
        static Object Placeholder(string path, Type type)
        {
            string key = type.FullName + ":" + path;
            Object cached;
            if (s_Assets.TryGetValue(key, out cached)) return cached;
            Object asset;
            try
            {
                asset = (Object)Activator.CreateInstance(type, true);
            }
            catch (Exception)
            {
                return null;
            }
            int slash = path.LastIndexOf('/');
            asset.name = slash < 0 ? path : path.Substring(slash + 1);
            s_Assets[key] = asset;
            return asset;
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            path = Normalize(path);
            Type type = systemTypeInstance ?? typeof(Object);
            bool wantsObject = type == typeof(Object);
            if (wantsObject || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject prefab = Prefab(path);
                if (prefab != null)
                    return type == typeof(GameObject) || wantsObject ? (Object)prefab : prefab.GetComponent(type);
            }
            if (wantsObject || type == typeof(TextAsset))
            {
                TextAsset text = Text(path);
                if (text != null || !wantsObject) return text;
            }
            if (wantsObject || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
                return null;
            return Placeholder(path, type);
        }

        /// <summary>The prefabs registered under the folder and the text assets in it.</summary>
        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            Object[] all = LoadAll(path, typeof(T));
            T[] result = new T[all.Length];
            for (int i = 0; i < all.Length; i++) result[i] = (T)all[i];
            return result;
        }

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            path = Normalize(path);
            string prefix = path.Length == 0 ? "" : path + "/";
            List<Object> result = new List<Object>();
            List<string> prefabPaths = new List<string>(s_PrefabBuilders.Keys);
            prefabPaths.Sort(StringComparer.Ordinal);
            foreach (string prefabPath in prefabPaths)
            {
                if (!prefabPath.StartsWith(prefix, StringComparison.Ordinal)) continue;
                Object found = Load(prefabPath, systemTypeInstance);
                if (found != null) result.Add(found);
            }
            if (systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(TextAsset))
            {
                string dir = Path.Combine(AppContext.BaseDirectory, "Resources", path);
                if (Directory.Exists(dir))
                {
                    string[] files = Directory.GetFiles(dir, "*", SearchOption.AllDirectories);
                    Array.Sort(files, StringComparer.Ordinal);
                    foreach (string file in files)
                    {
                        if (Array.IndexOf(s_TextExtensions, Path.GetExtension(file)) < 0) continue;
                        string relative = Path.GetRelativePath(Path.Combine(AppContext.BaseDirectory, "Resources"), file).Replace('\\', '/');
                        TextAsset text = Text(relative.Substring(0, relative.Length - Path.GetExtension(file).Length));
                        if (text != null) result.Add(text);
                    }
                }
            }
            return result.ToArray();
        }

        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }

        public static ResourceRequest LoadAsync(string path, Type type)
        {
            ResourceRequest request = new ResourceRequest();
            request.m_Asset = Load(path, type);
            request.SetDone();
            return request;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation operation = new AsyncOperation();
            operation.SetDone();
            return operation;
        }

        public static void UnloadAsset(Object assetToUnload) { }

        /// <summary>Every live object of the type in the scene, inactive ones included, and the built prefabs.</summary>
        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            List<Object> result = new List<Object>();
            foreach (GameObject root in EngineLoop.s_Roots.ToArray()) Collect(root, type, result);
            foreach (GameObject prefab in s_Prefabs.Values) if (prefab != null) Collect(prefab, type, result);
            return result.ToArray();
        }

        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            Object[] all = FindObjectsOfTypeAll(typeof(T));
            T[] result = new T[all.Length];
            for (int i = 0; i < all.Length; i++) result[i] = (T)all[i];
            return result;
        }

        static void Collect(GameObject go, Type type, List<Object> result)
        {
            if (type.IsInstanceOfType(go)) result.Add(go);
            foreach (Component component in go.m_Components)
                if (!component.m_Destroyed && type.IsInstanceOfType(component)) result.Add(component);
            foreach (Transform child in go.m_Transform.m_Children) Collect(child.m_GameObject, type, result);
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;
        string m_Text;

        public TextAsset() : this("") { }

        public TextAsset(string text)
        {
            m_Text = text ?? "";
            m_Bytes = Encoding.UTF8.GetBytes(m_Text);
        }

        internal TextAsset(byte[] bytes)
        {
            m_Bytes = bytes;
        }

        public string text
        {
            get
            {
                if (m_Text == null)
                {
                    m_Text = Encoding.UTF8.GetString(m_Bytes);
                    if (m_Text.Length > 0 && m_Text[0] == '\uFEFF') m_Text = m_Text.Substring(1);
                }
                return m_Text;
            }
        }

        public byte[] bytes { get { return m_Bytes; } }

        public override string ToString() { return text; }
    }
}
