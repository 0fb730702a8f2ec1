// Unity engine stand-in (core): SceneManager and Scene. Scenes are builders the host registers by name; a load
// happens at the start of the next frame: the old scene's roots (not DontDestroyOnLoad ones) are destroyed, the
// builder runs, then Awake/OnEnable for the new active objects (Start before their first Update).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        readonly string m_Name;
        readonly int m_BuildIndex;

        internal Scene(string name, int buildIndex)
        {
            m_Name = name;
            m_BuildIndex = buildIndex;
        }

        public string name { get { return m_Name; } }
        public int buildIndex { get { return m_BuildIndex; } }
        public string path { get { return m_Name == null ? null : "Assets/Scenes/" + m_Name + ".unity"; } }
        public bool isLoaded { get { return m_Name != null; } }
        public int rootCount { get { return EngineLoop.s_Roots.Count; } }

        public bool IsValid() { return m_Name != null; }

        public GameObject[] GetRootGameObjects() { return EngineLoop.s_Roots.ToArray(); }

        public static bool operator ==(Scene a, Scene b) { return a.m_Name == b.m_Name; }
        public static bool operator !=(Scene a, Scene b) { return a.m_Name != b.m_Name; }
        public override bool Equals(object other) { return other is Scene && this == (Scene)other; }
        public override int GetHashCode() { return m_Name == null ? 0 : m_Name.GetHashCode(); }
    }

    public static class SceneManager
    {
        static readonly List<string> s_SceneNames = new List<string>();
        static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
        static Scene s_Active;
        static string s_PendingName;
        static LoadSceneMode s_PendingMode;
        static AsyncOperation s_PendingOperation;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>Stand-in: the builder that makes the scene's objects (build index = registration order).</summary>
        public static void RegisterScene(string name, Action build)
        {
            if (!s_Builders.ContainsKey(name)) s_SceneNames.Add(name);
            s_Builders[name] = build;
        }

        public static int sceneCount { get { return s_Active.IsValid() ? 1 : 0; } }

        public static int sceneCountInBuildSettings { get { return s_SceneNames.Count; } }

        public static Scene GetActiveScene() { return s_Active; }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }

        public static void LoadScene(int sceneBuildIndex) { LoadScene(NameOf(sceneBuildIndex), LoadSceneMode.Single); }

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { LoadScene(NameOf(sceneBuildIndex), mode); }

        public static void LoadScene(string sceneName, LoadSceneMode mode) { Request(sceneName, mode); }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return Request(sceneName, LoadSceneMode.Single); }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Request(sceneName, mode); }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return Request(NameOf(sceneBuildIndex), LoadSceneMode.Single); }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) { return Request(NameOf(sceneBuildIndex), mode); }

        static string NameOf(int buildIndex)
        {
            return buildIndex >= 0 && buildIndex < s_SceneNames.Count ? s_SceneNames[buildIndex] : "#" + buildIndex;
        }

        static AsyncOperation Request(string sceneName, LoadSceneMode mode)
        {
            if (!s_Builders.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            AsyncOperation operation = new AsyncOperation();
            operation.m_Progress = 0.9f;
            s_PendingName = sceneName;
            s_PendingMode = mode;
            s_PendingOperation = operation;
            return operation;
        }

        /// <summary>Called at the start of each frame: carries out a requested load (once its activation is allowed).</summary>
        internal static void LoadPendingScene()
        {
            if (s_PendingName == null || !s_PendingOperation.allowSceneActivation) return;
            string name = s_PendingName;
            LoadSceneMode mode = s_PendingMode;
            AsyncOperation operation = s_PendingOperation;
            s_PendingName = null;
            s_PendingOperation = null;

            if (mode == LoadSceneMode.Single)
            {
                List<GameObject> unloaded = new List<GameObject>();
                foreach (GameObject root in EngineLoop.s_Roots)
                    if (!root.m_DontDestroyOnLoad) unloaded.Add(root);
                EngineLoop.DestroyTogether(unloaded.ToArray());
            }
            s_Active = new Scene(name, s_SceneNames.IndexOf(name));
            Time.LevelLoaded();
            EngineLoop.BeginBuild();
            try
            {
                s_Builders[name]();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                EngineLoop.EndBuild();
            }
            EngineLoop.ActivateScene();
            operation.SetDone();
            if (sceneLoaded != null) sceneLoaded(s_Active, mode);
        }
    }
}
