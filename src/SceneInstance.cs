using UnityEngine;

/// <summary>
/// The one instance of T in the current scene. Derived classes set instance in Awake; before that
/// (or for a type that does not derive from this) Instance looks it up in the scene.
/// </summary>
public class SceneInstance<T> : MonoBehaviour where T : MonoBehaviour
{
    protected static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
                instance = (T)FindObjectOfType(typeof(T));
            return instance;
        }
    }
}
