// Unity engine stand-in (core): SceneManager. Scenes are builders the host registers by name; a load happens at the
// start of the next frame: the old roots (not DontDestroyOnLoad ones) go, the builder runs, then Awake/OnEnable.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
        static string s_PendingName;
        static AsyncOperation s_PendingOperation;

        // Stand-in: the builder that makes the scene's objects.
        public static void RegisterScene(string name, Action build) { s_Builders[name] = build; }

        public static void LoadScene(string sceneName) { LoadSceneAsync(sceneName, LoadSceneMode.Single); }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (!s_Builders.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            s_PendingName = sceneName;
            s_PendingOperation = new AsyncOperation();
            return s_PendingOperation;
        }

        internal static void LoadPendingScene()
        {
            if (s_PendingName == null) return;
            Action build = s_Builders[s_PendingName];
            AsyncOperation operation = s_PendingOperation;
            List<GameObject> unloaded = new List<GameObject>();
            foreach (GameObject root in EngineLoop.s_Roots)
                if (!root.m_DontDestroyOnLoad) unloaded.Add(root);
            EngineLoop.DestroyTogether(unloaded.ToArray());
            s_PendingName = null;
            EngineLoop.BeginBuild();
            try
            {
                build();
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
            operation.m_IsDone = true;
        }
    }
}
