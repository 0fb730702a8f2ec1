using UnityEngine;
using UnityEngine.UI;
using CalviNor;

/// <summary>
/// The settings popup: sound, music and notification switches, the support pages, the guide and
/// the cloud save page.
/// </summary>
public class SettingMenu : SimplePopup
{
	/// <summary>
	/// Set in Awake; the settings popup on screen.
	/// </summary>
	public static SettingMenu instance;

	[SerializeField]
	private Text sfxStatus;
	[SerializeField]
	private Text musicStatus;
	[SerializeField]
	private Text notificationStatus;

	[SerializeField]
	private GameObject settingView;
	[SerializeField]
	private GameObject guideView;
	[SerializeField]
	private GameObject cloudView;

	[SerializeField]
	private Text lastCloudUpdate;

	[SerializeField]
	private GeneralGlow glow;

	protected override void Awake()
	{
		instance = this;
		base.Awake();
	}

	public override void Init(PopupParams parameters)
	{
		base.Init(parameters);
		RefreshSwitches();
	}

	/// <summary>
	/// The shortcuts may pick the page before the popup shows, so the page goes back to the
	/// settings when the popup hides rather than when it shows.
	/// </summary>
	public override void PopupDidHide()
	{
		base.PopupDidHide();
		ShowView(settingView);
	}

	#region Switches
	public void SwitchSfx()
	{
		GameSave.Sfx = GameSave.Sfx == 1 ? 0 : 1;
		RefreshSwitches();
	}

	/// <summary>
	/// The music player and the looping music pause while music is off and resume when it is back on.
	/// </summary>
	public void SwitchMusic()
	{
		GameSave.Music = GameSave.Music == 1 ? 0 : 1;
		if (GameSave.Music == 1)
		{
			PGMusic.MusicPlayerNew.Instance.resumeAudio();
		}
		else
		{
			PGMusic.MusicPlayerNew.Instance.pauseAudio();
		}
		SoundManager.Instance.FollowMusicSetting();
		RefreshSwitches();
	}

	/// <summary>
	/// NotifyUser reads the value when the game pauses or quits.
	/// </summary>
	public void SwitchNotification()
	{
		GameSave.Noticfication = GameSave.Noticfication == 1 ? 0 : 1;
		RefreshSwitches();
	}

	private void RefreshSwitches()
	{
		sfxStatus.text = Localization.Get(GameSave.Sfx == 1 ? "txt_on" : "txt_off");
		musicStatus.text = Localization.Get(GameSave.Music == 1 ? "txt_on" : "txt_off");
		notificationStatus.text = Localization.Get(GameSave.Noticfication == 1 ? "txt_on" : "txt_off");
	}
	#endregion

	#region Pages
	public void ShowPrivacyPolicy()
	{
		PluginWrapper.Instance.ShowPrivacyPolicy();
	}

	public void ShowMoreApps()
	{
		PluginWrapper.Instance.ShowMoreApps();
	}

	public void ShowRateApp()
	{
		PluginWrapper.Instance.ShowRateApp();
	}

	public void ShowFacebookPage()
	{
		GameSave.FacebookPageWent = true;
		PluginWrapper.Instance.ShowFacebookPage();
	}
	#endregion

	#region Views
	public void ShowGuideFromShortCut()
	{
		ShowView(guideView);
	}

	public void ShowCloudPageFromShortCut()
	{
		RefreshLastCloudUpdate();
		ShowView(cloudView);
	}

	public void RefreshLastCloudUpdate()
	{
		lastCloudUpdate.text = GameSave.LastCloudUpdate;
	}

	/// <summary>
	/// Back from the cloud page opened by the game-service menu: the popup closes and the menu
	/// behind it shows again.
	/// </summary>
	public void BackToGameServiceView()
	{
		CloseThisPopup();
	}

	public void BackToSettingView()
	{
		ShowView(settingView);
	}

	private void ShowView(GameObject view)
	{
		settingView.SetActive(view == settingView);
		guideView.SetActive(view == guideView);
		cloudView.SetActive(view == cloudView);
	}
	#endregion

	#region Cloud
	public void SaveToCloud()
	{
		CloudAction(GPGSAction.SaveGame);
	}

	public void LoadFromCloud()
	{
		CloudAction(GPGSAction.LoadSave);
	}

	private void CloudAction(GPGSAction action)
	{
		if (AppDataManager.IsNetworkReachable)
		{
			GPGSController.Instance.LoginInWithAction(action);
		}
		else
		{
			PopupManager.Instance.showNoInternetWarning();
		}
	}
	#endregion

	#region SettingEventListener
	public void SetDownButton(NowButton nowbutton)
	{
		glow.SetDownButton(nowbutton);
	}

	public void ButtonGlow(NowButton nowbutton, int objectIndex, bool status)
	{
		glow.ButtonGlow(nowbutton, objectIndex, status);
	}

	public void SetUpButton(NowButton nowbutton)
	{
		glow.SetUpButton(nowbutton);
	}

	/// <summary>
	/// The click comes after the release, so the button is the one released last.
	/// </summary>
	public void ClickSupportButton(NowButton nowbutton)
	{
		if (MainUIController.Instance.CheckPreButton(nowbutton))
		{
			PluginWrapper.Instance.ShowCustomerSupport();
		}
	}
	#endregion
}
