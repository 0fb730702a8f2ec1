using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The off-screen warning of the UFO at the screen's edge; the UFO turns it (its x scale) to the
/// side it comes from.
/// </summary>
public class WarningController : MonoBehaviour
{
    public static WarningController Instance;

    [SerializeField]
    private GameObject warning;
    [SerializeField]
    private Image icon;
    [SerializeField]
    private Sprite[] sprites;

    bool isPlaying;

    public bool IsPlaying
    {
        get { return isPlaying; }
    }

    void Awake()
    {
        Instance = this;
    }

    public void Play()
    {
        isPlaying = true;
        warning.SetActive(true);
    }

    public void Stop()
    {
        isPlaying = false;
        warning.SetActive(false);
    }

    /// <summary>
    /// The look for the UFO's type (0 reward, 1 video offer).
    /// </summary>
    public void SetUI(int type)
    {
        if (type < sprites.Length)
            icon.sprite = sprites[type];
    }
}
