/*
 * Shows or hides a building's chord label from two flags: the static IsPlayingChord, which every
 * BaseBuilding shares, and this instance's IsAvailableForPlayChord. The label, made of baseChord
 * and chordTextObject, is shown only when both flags are true. Each setter updates its own flag
 * and then toggles the label through SetUI. OnEnable reapplies the shared music state to buildings
 * that become active later.
 */
using UnityEngine;

public class BaseBuilding : MonoBehaviour
{

    [SerializeField]
    public GameObject baseChord;

    [SerializeField]
    public GameObject chordTextObject;

    [SerializeField]
    public TextMesh chordText;

	#region ripple attributes.
	[HideInInspector]
    public static bool IsPlayingChord = false;
	[HideInInspector]
    public bool IsAvailableForPlayChord = false;


    public bool IsShowChord
    {
        get
        {
            return IsPlayingChord && IsAvailableForPlayChord;
        }
    }

    /// <summary>
    /// A building enabled while music plays shows its label.
    /// </summary>
    void OnEnable()
    {
        if (IsPlayingChord)
        {
            // SetMusicOn shows the label here only if this building is already available, so the
            // availability flag must be set before the object is enabled.
            SetMusicOn();
        }
    }

    public void SetMusicOn()
    {
        // Returns early when music is already marked as playing and this building's label shows.
        if (IsPlayingChord && baseChord.activeSelf)
        {
            return;
        }
        IsPlayingChord = true;
        if (IsAvailableForPlayChord)
        {
            SetUI(true);
        }
    }

    public void SetMusicOff()
    {
        IsPlayingChord = false;
        if (baseChord.activeSelf)
        {
            SetUI(false);
        }
    }


    public void SetAvailableForPlayChord()
    {
        if (IsAvailableForPlayChord)
        {
            return;
        }
        IsAvailableForPlayChord = true;
        if (IsPlayingChord)
        {
            SetUI(true);
        }
    }

    public void SetUnavailableForPlayChord()
    {
        IsAvailableForPlayChord = false;
        if (baseChord.activeSelf)
        {
            SetUI(false);
        }
    }

    private void SetUI(bool isShow)
    {
        if (isShow)
        {
            baseChord.SetActive(true);
            chordTextObject.SetActive(true);
        }
        else
        {
            // Hides in the reverse order of showing: the text first, then the base object.
            chordTextObject.SetActive(false);
            baseChord.SetActive(false);
        }
    }


	#endregion Unity method
}
