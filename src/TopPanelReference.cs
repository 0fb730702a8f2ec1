using UnityEngine;

/// <summary>
/// Marks the top panel of the main interface (its UITweenPosition shows and hides it).
/// </summary>
public class TopPanelReference : MonoBehaviour
{
    public static TopPanelReference instance;

    void Awake()
    {
        instance = this;
    }
}
