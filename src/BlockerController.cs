using UnityEngine;

/// <summary>
/// A full-screen blocker that takes every touch while enabled.
/// </summary>
public class BlockerController : MonoBehaviour
{
    public static BlockerController Instance;

    [SerializeField]
    private GameObject blocker;

    void Awake()
    {
        Instance = this;
    }

    public void Enable(bool enable)
    {
        blocker.SetActive(enable);
    }
}
