/*
 * Shows an invite-friends or a login icon and label depending on whether leaderboard read
 * permission is granted, and refreshes each time the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using CalviNor;

public class InviteFriendButton : MonoBehaviour
{
    [SerializeField]
    private Image icon;
    [SerializeField]
    private Sprite[] iconSprites;
    [SerializeField]
    private Localize localizeScript;

    // Use this for initialization
    void OnEnable ()
    {
        RefreshButton();
    }

    // refresh button
    public void RefreshButton()
    {
        // if login
        if (LeaderBoard.Instance.IsReadPermissionGranted())
        {
            // iconSprites needs at least two entries: index 0 for the invite state, index 1 for
            // login.
            icon.sprite = iconSprites[0];
            localizeScript.key = "txt_invite_friends";
        }
        else // not logged in
        {
            icon.sprite = iconSprites[1];
            localizeScript.key = "txt_login";
        }

        // resize and translate
        icon.SetNativeSize();
        localizeScript.OnLocalize();
    }
}
