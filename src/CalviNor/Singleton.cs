using UnityEngine;

namespace CalviNor
{
    /// <summary>
    /// One instance of T for the whole game: Instance finds the one in the scene, or creates a
    /// game object carrying T (kept across scene loads, so the native callbacks that address it by
    /// name still reach it).
    /// </summary>
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = (T)FindObjectOfType(typeof(T));
                    if (instance == null)
                    {
                        GameObject singleton = new GameObject(typeof(T).Name);
                        instance = singleton.AddComponent<T>();
                        DontDestroyOnLoad(singleton);
                    }
                }
                return instance;
            }
        }
    }
}
