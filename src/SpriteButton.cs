using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A sprite that reports when it comes into and goes out of the camera's view.
/// </summary>
public class SpriteButton : MonoBehaviour
{
    [System.Serializable]
    public class VisibleEvent : UnityEvent<bool> { }

    public VisibleEvent OnShowInCamera = new VisibleEvent();

    void OnBecameVisible()
    {
        OnShowInCamera.Invoke(true);
    }

    void OnBecameInvisible()
    {
        OnShowInCamera.Invoke(false);
    }
}
