// Unity engine stand-in (core): Resources and TextAsset. Prefabs come from builders the host registers by path, text
// assets from Resources/<path>.json|.txt|.bytes|.xml beside the build; other art is a blank placeholder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly string[] s_TextExtensions = { ".json", ".txt", ".bytes", ".xml" };
        static readonly Dictionary<string, Func<GameObject>> s_PrefabBuilders = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();

        // Stand-in: Load(path) gives what this builds (built on first load; an asset, never awakened).
        public static void RegisterPrefab(string path, Func<GameObject> build)
        {
            s_PrefabBuilders[path] = build;
        }

        static GameObject Prefab(string path)
        {
            Object cached;
            if (s_Assets.TryGetValue("prefab:" + path, out cached)) return (GameObject)cached;
            Func<GameObject> build;
            if (!s_PrefabBuilders.TryGetValue(path, out build)) return null;
            GameObject prefab;
            EngineLoop.s_PrefabDepth++;
            try
            {
                prefab = build();
            }
            finally
            {
                EngineLoop.s_PrefabDepth--;
            }
            EngineLoop.s_Roots.Remove(prefab);
            MarkAsset(prefab);
            s_Assets["prefab:" + path] = prefab;
            return prefab;
        }

        static void MarkAsset(GameObject go)
        {
            go.m_IsAsset = true;
            foreach (Transform child in go.m_Transform.m_Children) MarkAsset(child.m_GameObject);
        }

        static TextAsset Text(string path)
        {
            Object cached;
            if (s_Assets.TryGetValue("text:" + path, out cached)) return (TextAsset)cached;
            foreach (string extension in s_TextExtensions)
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + extension);
                if (!File.Exists(file)) continue;
                TextAsset asset = new TextAsset(File.ReadAllBytes(file));
                asset.name = Path.GetFileName(path);
                s_Assets["text:" + path] = asset;
                return asset;
            }
            return null;
        }

        // A blank one of the art type named after the last path segment (the same one for the same path).
        static Object Placeholder(string path, Type type)
        {
            Object asset;
            if (s_Assets.TryGetValue(type.FullName + ":" + path, out asset)) return asset;
            asset = (Object)Activator.CreateInstance(type, true);
            asset.name = path.Substring(path.LastIndexOf('/') + 1);
            s_Assets[type.FullName + ":" + path] = asset;
            return asset;
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance;
            bool any = type == typeof(Object);
            bool sceneType = type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
            if (any || sceneType)
            {
                GameObject prefab = Prefab(path);
                if (prefab != null) return any || type == typeof(GameObject) ? prefab : (Object)prefab.GetComponent(type);
            }
            if (any || type == typeof(TextAsset)) return Text(path);
            // Art that isn't found still gives a blank object here, where Unity's Resources.Load
            // gives null.
            return sceneType || type.IsAbstract ? null : Placeholder(path, type);
        }

        // The prefabs registered under the folder.
        public static Object[] LoadAll(string path)
        {
            List<Object> result = new List<Object>();
            foreach (string prefabPath in new List<string>(s_PrefabBuilders.Keys))
                if (prefabPath.StartsWith(path + "/", StringComparison.Ordinal)) result.Add(Prefab(prefabPath));
            return result.ToArray();
        }

        public static ResourceRequest LoadAsync(string path)
        {
            // The request is finished before it returns, while Unity's completes over later
            // frames.
            ResourceRequest request = new ResourceRequest();
            request.m_Asset = Load(path);
            request.m_IsDone = true;
            return request;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // This frees nothing and is done at once, while Unity's unloads the assets that
            // nothing references any more.
            AsyncOperation operation = new AsyncOperation();
            operation.m_IsDone = true;
            return operation;
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;

        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }

        public string text { get { return Encoding.UTF8.GetString(m_Bytes).TrimStart('\uFEFF'); } }

        public override string ToString() { return text; }
    }
}
