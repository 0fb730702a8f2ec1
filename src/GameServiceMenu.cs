/*
 * Handles the game services menu. Every button first hides the menu; then index 0 opens the
 * leaderboard, 1 opens achievements, 2 signs out or in, and 3 opens the settings popup at its
 * cloud page. Indices 0 to 2 need the network and show a no-internet warning without it. The
 * sign-in button's label is refreshed on Start and each time the object is enabled.
 */
using UnityEngine;
using CalviNor;

public class GameServiceMenu : MonoBehaviour
{
	[SerializeField] private Localize SignOutButtonLabel;
	[SerializeField] private GameObject SignOutButton;
	[SerializeField] private Localize GameServiceMenuTitle;
	[SerializeField] private GameObject CloudSaveButton;
	
	// Use this for initialization
	private void Start ()
	{
		SetLoginButtonText();
	}

	private void OnEnable()
	{
		SetLoginButtonText();
	}

	public void OnClickGameServiceButton(int index)
	{
		MenuController.Instance.HideMenu(false);
		switch (index)
		{
			case 0:
				//login
				if (AppDataManager.IsNetworkReachable)
				{
					GPGSController.Instance.LoginInWithAction(GPGSAction.Leaderboard);	
				}
				else
				{
					PopupManager.Instance.showNoInternetWarning();
				}
				break;
			case 1: //achiemenet
				if (AppDataManager.IsNetworkReachable)
				{
					GPGSController.Instance.LoginInWithAction(GPGSAction.Achievement);	
				}
				else
				{
					PopupManager.Instance.showNoInternetWarning();
				}
				break;
			case 2: //login or logout
			{
				if (AppDataManager.IsNetworkReachable)
				{
					// The toggle reads GPGSController.Authenticated, while the label reads
					// PlayGamesPlatform's own authentication state.
					if (GPGSController.Instance.Authenticated)
					{
						GPGSController.Instance.LogoutGameService();
					}
					else
					{
						GPGSController.Instance.LoginInWithAction(GPGSAction.SignIn);
					}					
				}
				else
				{
					PopupManager.Instance.showNoInternetWarning();
				}
				break;
			}
			case 3:
				// Queues the settings popup, moves it to the cloud page, and registers a back
				// action that returns from there to the game service view.
				PopupManager.Instance.AddPopupToQueueAndShow(new PopupParams
                (PopupManager.Instance.GetPopupPrefab(PopupManager.PopupPrefab.SettingPopup)));
				SettingMenu.instance.ShowCloudPageFromShortCut();
				BackController.AddWithHash(() => { SettingMenu.instance.BackToGameServiceView(); });
				break;
		}	    
	}

	public void SetLoginButtonText()
	{
		// The label offers login when not authenticated and logout otherwise.
		if (!GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated())
		{
			SignOutButtonLabel.LocalizeByKey("txt_login");
		}
		else
		{
			SignOutButtonLabel.LocalizeByKey("txt_logout");
		}
	}
}
