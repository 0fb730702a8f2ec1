/*
 * Drives the start of a session. It picks which tutorial to run and, on game start, decides
 * whether to resume a boss fight result, resume a running tap effect or show the normal menus. It
 * also shows and hides the main UI pieces. Awake publishes the component through the static
 * Instance field so other scripts can call it. StartTutorial subscribes to TutorialManager's
 * finish event, and OnDisable removes both possible handlers. The top panel tween is looked up
 * lazily from TopPanelReference when it was not assigned in the inspector.
 */
using UnityEngine;
using CalviNor;
using CalviNor.UIAnimation;

public class GameStartController : MonoBehaviour {
	public static GameStartController Instance;

    [SerializeField]
    private UITweenPosition topMenuUI;
    [SerializeField]
    private ImageDissolve musicPlayerButtonAnimation;
    [SerializeField]
    private ImageDissolve socialSharingButtonAnimation;

	void Awake()
	{
		Instance = this;
	}

    #region Start Game
	public void StartTutorial() {
		// A reset game runs the reset tutorial, whose finish handler clears the reset flag.
		// Otherwise the full tutorial runs, and when it finishes the music player button is
		// revealed.
		if (!GameSave.IsResetGame) {
			Singleton<TutorialManager>.Instance.StartTutorial("GameSetting/TutorialSteps", 0);
			TutorialManager.OnTutorialDidFinish += OnTutorialDidFinish;
		}
		else {
			Singleton<TutorialManager>.Instance.StartTutorial("GameSetting/Tutorial_Reset", 0);
			TutorialManager.OnTutorialDidFinish += OnResetGameDidFinish;
		}
	}
	
    /// <summary>
    /// Both handlers are removed because StartTutorial may have added either one. Removing a
    /// handler that was never added does nothing for C# events.
    /// </summary>
    void OnDisable() {
        TutorialManager.OnTutorialDidFinish -= OnTutorialDidFinish;
        TutorialManager.OnTutorialDidFinish -= OnResetGameDidFinish;
    }

	public void StartGame() {
        // This is set before the early tutorial return, so it is true even while a tutorial is
        // running.
        GameController.IsGameStart = true;

        LeaderBoard.Instance.Init();

        if (GameSave.IsTutorial)
		{
            return;
		}

		// The checks run in priority order, and only the first match acts. For example, with
		// HighestInvestmentLevel 6 and the pattern tutorial not done, the pattern tutorial starts
		// and the boss tutorial waits for a later start. The boss check uses equality, so a level
		// above 6 never starts it here.
		if (!GameSave.HaveDonePatternTutorial && GameSave.HighestInvestmentLevel >= GameSetting.PatternUnlockCondition)
		{
            Singleton<TutorialManager>.Instance.StartTutorial("GameSetting/TutorialTapWithPatterns", 0);
		}
        else if (!GameSave.IsBossFightUnlocked && GameSave.HighestInvestmentLevel == GameSetting.BossFightUnlockCondition)
        {
            Singleton<TutorialManager>.Instance.StartTutorial("GameSetting/TutorialBossFight", 0);
        }
		else if (GameSave.UnclaimedBossFightReward != 0)
		{
            // A nonzero stored reward resumes the boss fight result with the menus kept hidden.
            HideMainUI();

            ResumeBossFightResult();
		}
		else if (GameSave.TapEffectPeriod > 0)
        {
            // A running tap effect also keeps the menus hidden. Only the final branch shows them,
            // and both of these branches resume the effect.
            HideMainUI();

            BonusEffectController.ResumeEffect();
        }
        else
        {
			ShowMainUI();

			BonusEffectController.ResumeEffect();
        }
	}

    public void ResumeBossFightResult()
    {
        // The sign chooses the outcome. A positive value leads to BossDefeated and a negative one
        // to BossSurvived. Zero is only possible on a direct call, since StartGame checks for
        // nonzero first, and it counts as defeated.
        if (GameSave.UnclaimedBossFightReward >= 0)
        {
            SceneInstance<BossFightController>.Instance.BossDefeated();
        }
        else
        {
            SceneInstance<BossFightController>.Instance.BossSurvived();
        }
    }
    #endregion

    public void ShowXMasGift() {
        PopupParams popupParams = new PopupParams(PopupManager.Instance.GetPopupPrefab(PopupManager.PopupPrefab.SimplePopup));
        popupParams.title = "txt_notice";
        popupParams.description = "txt_xmas_gift";
        // This runs on dismissal: it grants 100 premium currency tagged as a gift and then clears
        // IsXMasGift.
        popupParams.simpleDismissAction = () => {
             ActionController.Instance.GainPremiumCurrency(100, ActionSource.Gift);
             GameSave.IsXMasGift = false;
        };
        popupParams.dismissText = "txt_ok";
        PopupManager.Instance.AddPopupToQueueAndShow(popupParams);
    }

	public void ShowMainUI() {
        if (topMenuUI == null) {
            topMenuUI = TopPanelReference.instance.gameObject.GetComponent<UITweenPosition>();
        }
        // The callback runs only after the tween completes, so TapEffectController reads its
        // reference point after the panel has moved.
        topMenuUI.Play(() => {
            TapEffectController.Instance.GetRefPoint(true);
        });

		MenuController.Instance.ShowMainMenu();

        ShowMusicPlayerButton();
        SceneInstance<RightButtons>.Instance.UGUIAnimation.PlayForward();

        // A missing SocialNetworkWrapper is treated the same as not ready, so the sharing button
        // is hidden.
        if (SocialNetworkWrapper.Instance != null && SocialNetworkWrapper.Instance.ReadyToShare) {
            ToggleSocialSharingButton(true);
        }
        else {
            ToggleSocialSharingButton(false);
        }
	}

    public void HideMainUI() {
        if (topMenuUI == null) {
            topMenuUI = TopPanelReference.instance.gameObject.GetComponent<UITweenPosition>();
        }
        // HideMainUI leaves the music player and social sharing buttons as they are.
        topMenuUI.PlayBackward(null);

        MenuController.Instance.HideMainMenu(false);
        SceneInstance<RightButtons>.Instance.UGUIAnimation.PlayReverse();
    }

    public void ShowTopPanel() {
        if (topMenuUI == null) {
            topMenuUI = TopPanelReference.instance.gameObject.GetComponent<UITweenPosition>();
        }
        // Unlike ShowMainUI, no callback runs after this tween and the menus are not touched.
        topMenuUI.Play(null);
    }

    public void ShowMenu() {
        MenuController.Instance.ShowMainMenu();
    }

    public void OnTutorialDidFinish(TutorialEntry e) {
        ShowMusicPlayerButton();
    }

    public void OnResetGameDidFinish(TutorialEntry e) {
        GameSave.IsResetGame = false;
    }

	public void ShowMusicPlayerButton() {
		if(musicPlayerButtonAnimation != null) {
			musicPlayerButtonAnimation.gameObject.SetActive(true);
			// Any callback left on the animation component is cleared before it is replayed.
			musicPlayerButtonAnimation.callback = null;
			musicPlayerButtonAnimation.Play();
		}
	}

	public void ToggleSocialSharingButton(bool show) {
		if(socialSharingButtonAnimation != null) {
			if(show) {
				socialSharingButtonAnimation.gameObject.SetActive(true);
				socialSharingButtonAnimation.callback = null;
				socialSharingButtonAnimation.Play();
			}
			else {
				// Hiding skips the dissolve animation and deactivates the object at once.
				socialSharingButtonAnimation.gameObject.SetActive(false);
			}
		}
	}

}
