using UnityEngine;
using CalviNor;

/// <summary>
/// The casino page of the main menu: it opens the jukebox popup, the free one when the free spin's
/// hour has run out (GameSave.GameTimeCountDown is 0), else the standard one, or the premium one.
/// </summary>
public class CasinoView : MonoBehaviour
{
    public const int FreeJukeBox = 0;
    public const int StandardJukeBox = 1;
    public const int PremiumJukeBox = 2;

    /// <summary>
    /// The jukebox that the next JukeBox popup shows (JukeBox.Init reads it).
    /// </summary>
    public static int ActiveJukeBoxIndex;

    [SerializeField]
    private GameObject jukeBoxPopup;

    public void OpenJukeBox()
    {
        ActiveJukeBoxIndex = GameSave.GameTimeCountDown == 0 ? FreeJukeBox : StandardJukeBox;
        ShowJukeBox();
    }

    public void OpenPremiumJukeBox()
    {
        ActiveJukeBoxIndex = PremiumJukeBox;
        ShowJukeBox();
    }

    void ShowJukeBox()
    {
        Debug.Log("Open jukebox " + ActiveJukeBoxIndex);
        PopupManager.Instance.showPopup(new PopupParams(jukeBoxPopup));
    }
}
