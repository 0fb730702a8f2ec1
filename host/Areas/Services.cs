/*
 * Builds the Services area of the InGame scene and registers its two prefabs, using SceneBuilder
 * to create objects by slash-separated path and to assign component fields by name. BuildInGame
 * adds the controllers and buttons, then builds the game-service menu, leaderboard, sharing,
 * achievement tabs and store tabs, in that order. RegisterPrefabs only hands builder functions to
 * Resources, so the setting popup and the share selfie are built when they are loaded. Tabs serves
 * both the achievement and store pages, and Dissolve and the two AddButton overloads are used
 * throughout. Several steps look up objects by path that this file never adds, such as
 * PopupManager, MenuController and the store's TableViewSwitcher.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>The Services area's objects in the InGame scene and its prefabs, plainest form (blank art).</summary>
public static class ServicesArea
{
    public static void BuildInGame()
    {
        // queued by GameController at start (the scene's other service controllers are roots of
        // their own, made by Scenes)
        SceneBuilder.Add("AchievementController", typeof(AchievementController));

        // the task's collect button and the settings button
        AddButton("ServicesUI/TaskButton", () => TaskController.Instance.CollectReward());
        // The method group binds to the PopupManager component found now, at build time; the
        // TaskButton lambda above instead reads TaskController.Instance on each click.
        AddButton("ServicesUI/SettingButton", SceneBuilder.Find("PopupManager").GetComponent<CalviNor.PopupManager>().ShowSettingPopup);

        BuildGameServiceMenu();
        BuildLeaderBoard();
        BuildSharing();
        BuildAchievements();
        BuildStore();
    }

    /// <summary>
    /// Registers builder functions rather than objects, so nothing is built until a load asks for
    /// that path.
    /// </summary>
    public static void RegisterPrefabs()
    {
        // UiArea loads each popup as "Popups/" plus a PopupManager.PopupPrefab name, so this key
        // must match that naming.
        Resources.RegisterPrefab("Popups/SettingPopup", BuildSettingPopup);
        Resources.RegisterPrefab("Prefab/ShareSelfie", BuildShareSelfie);
    }

    #region Scene
    static void BuildGameServiceMenu()
    {
        GameObject menu = SceneBuilder.Add("ServicesUI/GameServiceMenu", typeof(GameServiceMenu));
        GameServiceMenu gameServiceMenu = menu.GetComponent<GameServiceMenu>();
        // A button's position in this array is the index OnClickGameServiceButton receives:
        // Leaderboard 0, Achievements 1, SignIn 2, Cloud 3.
        string[] buttons = { "Leaderboard", "Achievements", "SignIn", "Cloud" };
        for (int i = 0; i < buttons.Length; i++)
        {
            // The copy is needed because a for loop shares one variable across iterations; without
            // it, every closure would read i after the loop ends, passing 4 for each button.
            int index = i;
            // The menu is hidden before the choice is handled, so any UI the choice opens is not
            // left under an open menu.
            AddButton("ServicesUI/GameServiceMenu/" + buttons[i], () => { menu.SetActive(false); gameServiceMenu.OnClickGameServiceButton(index); });
        }
        // The label sits under the SignIn button, which the menu also holds as SignOutButton, so
        // one button and one localized label serve both sign-in states.
        GameObject label = SceneBuilder.Add("ServicesUI/GameServiceMenu/SignIn/Label", typeof(Text), typeof(CalviNor.Localize));
        SceneBuilder.Set(gameServiceMenu, "SignOutButtonLabel", label.GetComponent<CalviNor.Localize>());
        SceneBuilder.Set(gameServiceMenu, "SignOutButton", SceneBuilder.Find("ServicesUI/GameServiceMenu/SignIn"));
        SceneBuilder.Set(gameServiceMenu, "CloudSaveButton", SceneBuilder.Find("ServicesUI/GameServiceMenu/Cloud"));
        // Hidden until its button on the menu bar opens it; a choice hides it again.
        SceneBuilder.Set(SceneBuilder.Find("MenuController").GetComponent<MenuController>(), "GameServiceButton",
            AddButton("MenuController/MenuBar/GameServiceButton", () => menu.SetActive(true)));
        menu.SetActive(false);
    }

    static void BuildLeaderBoard()
    {
        GameObject board = SceneBuilder.Add("ServicesUI/LeaderBoard", typeof(LeaderBoard));
        LeaderBoard leaderBoard = board.GetComponent<LeaderBoard>();

        // The ranking cell is a hidden template; the leaderboard gets it as rankingCell and
        // rankingContent as the parent for its rows, and the cell gets three styles from the
        // CellStyle_ sprites.
        GameObject cell = SceneBuilder.Add("ServicesUI/LeaderBoard/RankingCell", typeof(PlayerRankingCell));
        SceneBuilder.Set(cell.GetComponent<PlayerRankingCell>(), "cellStyle", SceneBuilder.Sprites("Ranking/CellStyle_", 3));
        cell.SetActive(false);
        SceneBuilder.Set(leaderBoard, "rankingCell", cell.GetComponent<PlayerRankingCell>());
        SceneBuilder.Set(leaderBoard, "rankingContent", SceneBuilder.Add("ServicesUI/LeaderBoard/RankingContent").transform);

        // The reward button is an Image with two sprites rather than a Button, and RewardButton
        // receives that Image as its "button" field.
        GameObject reward = SceneBuilder.Add("ServicesUI/LeaderBoard/RewardButton", typeof(Image), typeof(RewardButton));
        SceneBuilder.Set(reward.GetComponent<RewardButton>(), "button", reward.GetComponent<Image>());
        SceneBuilder.Set(reward.GetComponent<RewardButton>(), "sprites", SceneBuilder.Sprites("Ranking/RewardButton_", 2));
        SceneBuilder.Set(leaderBoard, "rewardButton", reward.GetComponent<RewardButton>());

        // AddButton already gives the invite button its Image, Button and click handler; the
        // InviteFriendButton component is added afterwards so it can receive the icon sprites and
        // label.
        GameObject invite = AddButton("ServicesUI/LeaderBoard/InviteFriendButton", () => leaderBoard.OnClickInviteButton());
        invite.AddComponent<InviteFriendButton>();
        SceneBuilder.Set(invite.GetComponent<InviteFriendButton>(), "iconSprites", SceneBuilder.Sprites("Ranking/InviteIcon_", 2));
        GameObject inviteLabel = SceneBuilder.Add("ServicesUI/LeaderBoard/InviteFriendButton/Label", typeof(Text), typeof(CalviNor.Localize));
        SceneBuilder.Set(invite.GetComponent<InviteFriendButton>(), "localizeScript", inviteLabel.GetComponent<CalviNor.Localize>());
        SceneBuilder.Set(leaderBoard, "inviteFriendButton", invite.GetComponent<InviteFriendButton>());
    }

    /// <summary>The share button is the one GameStartController shows with the main interface.</summary>
    static void BuildSharing()
    {
        SceneBuilder.Add("ServicesUI/SocialNetworkWrapper", typeof(SocialNetworkWrapper));
        SceneBuilder.Add("ServicesUI/ShareSelfieContainer", typeof(RectTransform), typeof(ShareSelfieContainer));
        GameObject shareButton = AddButton("ServicesUI/ShareButton", () => SocialNetworkWrapper.Instance.ShareSelfie());
        // The share button is wrapped in a dissolve that GameStartController plays; the button
        // starts inactive below.
        SceneBuilder.Set(SceneBuilder.Add("GameStartController").GetComponent<GameStartController>(), "socialSharingButtonAnimation", Dissolve(shareButton));
        shareButton.SetActive(false);
    }

    /// <summary>
    /// The achievements page's tabs on Scenes' AchievementViewSwitcher (the canvas's Toggles), closed until
    /// the player opens a tab: a view reloads its table as it opens, once the achievements are loaded.
    /// </summary>
    static void BuildAchievements()
    {
        // Tabs switches the first tab on, here Achievements; the next two lines undo that, so both
        // tabs start closed.
        GameObject[] views = Tabs<AchievementView, AchievementCell>("MainUIController/MainCanvas/Toggles", "achievementCell", new[] { "Achievements", "Patterns" },
            AchievementView.AchievementContent.Achievements, AchievementView.AchievementContent.Patterns);
        views[0].SetActive(false);
        // This is the toggle Tabs created, named strip + "/" + "Achievements" + "Tab".
        SceneBuilder.Find("MainUIController/MainCanvas/Toggles/AchievementsTab").GetComponent<Toggle>().isOn = false;
    }

    /// <summary>The store page's tabs on Ui's switcher; the gems tab has the restore button.</summary>
    static void BuildStore()
    {
        const string strip = "MenuController/Pages/Purchase/StoreTabs";
        // The order of names must match the order of contents, since Tabs pairs names[i] with
        // contents[i]; a shorter contents list throws at the first missing index.
        GameObject[] views = Tabs<StoreView, StoreCell>(strip, "storeCell", new[] { "Gems", "SuperCharges", "Exchange" },
            StoreView.StoreContent.Gems, StoreView.StoreContent.SuperCharge, StoreView.StoreContent.Exchange);
        StoreView gems = views[0].GetComponent<StoreView>();
        // views[0] is GemsView, so the restore button is a child of the gems view and calls the
        // StoreView captured here at build time.
        AddButton(strip + "/GemsView/Restore", () => gems.RestorePurchase());
    }

    /// <summary>
    /// The switcher's tabs, the first one on: the toggles first (the pattern tutorial takes the strip's first two
    /// children as its toggles), then per tab a view: its data source V showing contents[i], a TableView and
    /// the cell template C (inactive).
    /// </summary>
    static GameObject[] Tabs<V, C>(string strip, string cellField, string[] names, params object[] contents) where V : Component where C : Component
    {
        // The strip must already carry a TableViewSwitcher; UiArea.BuildMenu adds the store's
        // switcher.
        TableViewSwitcher switcher = SceneBuilder.Find(strip).GetComponent<TableViewSwitcher>();
        Toggle[] toggles = new Toggle[names.Length];
        GameObject[] views = new GameObject[names.Length];
        // All toggles are created before any view, so the toggles are the strip's first children
        // in tab order.
        for (int i = 0; i < names.Length; i++)
        {
            toggles[i] = SceneBuilder.Add(strip + "/" + names[i] + "Tab", typeof(RectTransform), typeof(Image), typeof(Toggle)).GetComponent<Toggle>();
            toggles[i].isOn = i == 0;
        }
        for (int i = 0; i < names.Length; i++)
        {
            string path = strip + "/" + names[i] + "View";
            views[i] = SceneBuilder.Add(path, typeof(V));
            SceneBuilder.Set(views[i].GetComponent<V>(), "content", contents[i]);
            SceneBuilder.Set(views[i].GetComponent<V>(), "tableView", SceneBuilder.Add(path + "/Table", typeof(Tacticsoft.TableView)).GetComponent<Tacticsoft.TableView>());
            GameObject cell = SceneBuilder.Add(path + "/CellTemplate", typeof(RectTransform), typeof(C));
            cell.SetActive(false);
            SceneBuilder.Set(views[i].GetComponent<V>(), cellField, cell.GetComponent<C>());
            // As with the toggles, only index 0 starts active, keeping the open view and the on
            // toggle in step.
            views[i].SetActive(i == 0);
        }
        switcher.Toggles = toggles;
        SceneBuilder.Set(switcher, "Views", views);
        return views;
    }
    #endregion

    #region Prefabs
    static GameObject BuildSettingPopup()
    {
        GameObject popup = new GameObject("SettingPopup");
        popup.AddComponent<SettingMenu>();
        GameObject settingView = SceneBuilder.Add(popup, "SettingView");
        // These handlers read the static SettingMenu.instance at click time, not the SettingMenu
        // added to this popup.
        AddButton(settingView, "Sfx", () => SettingMenu.instance.SwitchSfx());
        AddButton(settingView, "Music", () => SettingMenu.instance.SwitchMusic());
        AddButton(settingView, "Notification", () => SettingMenu.instance.SwitchNotification());
        // Support is not a Button; a SettingEventListener with NowButton.Setting and index 0
        // handles it instead.
        SettingEventListener support = SceneBuilder.Add(settingView, "Support").AddComponent<SettingEventListener>();
        support.nowButton = NowButton.Setting;
        support.objectIndex = 0;
        AddButton(settingView, "Privacy", () => SettingMenu.instance.ShowPrivacyPolicy());
        AddButton(settingView, "MoreApps", () => SettingMenu.instance.ShowMoreApps());
        AddButton(settingView, "Rate", () => SettingMenu.instance.ShowRateApp());
        AddButton(settingView, "FacebookPage", () => SettingMenu.instance.ShowFacebookPage());
        AddButton(settingView, "Guide", () => SettingMenu.instance.ShowGuideFromShortCut());
        AddButton(settingView, "Cloud", () => SettingMenu.instance.ShowCloudPageFromShortCut());
        GameObject guideView = SceneBuilder.Add(popup, "GuideView");
        AddButton(guideView, "Back", () => SettingMenu.instance.BackToSettingView());
        GameObject cloudView = SceneBuilder.Add(popup, "CloudView");
        AddButton(cloudView, "Save", () => SettingMenu.instance.SaveToCloud());
        AddButton(cloudView, "Load", () => SettingMenu.instance.LoadFromCloud());
        AddButton(cloudView, "Back", () => SettingMenu.instance.BackToSettingView());

        SettingMenu menu = popup.GetComponent<SettingMenu>();
        SceneBuilder.Set(menu, "settingView", settingView);
        SceneBuilder.Set(menu, "guideView", guideView);
        SceneBuilder.Set(menu, "cloudView", cloudView);
        // Each status Text is a child of its toggle button (Sfx/Status under Sfx), wired to
        // SettingMenu by field name.
        SceneBuilder.Set(menu, "sfxStatus", SceneBuilder.Add(settingView, "Sfx/Status").AddComponent<Text>());
        SceneBuilder.Set(menu, "musicStatus", SceneBuilder.Add(settingView, "Music/Status").AddComponent<Text>());
        SceneBuilder.Set(menu, "notificationStatus", SceneBuilder.Add(settingView, "Notification/Status").AddComponent<Text>());
        SceneBuilder.Set(menu, "lastCloudUpdate", SceneBuilder.Add(cloudView, "LastUpdate").AddComponent<Text>());
        SceneBuilder.AutoWire(popup);
        // The guide and cloud views start hidden, leaving the setting view visible; their Back
        // buttons return to it.
        guideView.SetActive(false);
        cloudView.SetActive(false);
        return popup;
    }

    static GameObject BuildShareSelfie()
    {
        GameObject share = new GameObject("ShareSelfie");
        // The RectTransform is added explicitly because a plain new GameObject has only a
        // Transform.
        share.AddComponent<RectTransform>();
        ShareSelfieController controller = share.AddComponent<ShareSelfieController>();
        GameObject frame = SceneBuilder.Add(share, "Frame");
        SceneBuilder.Set(controller, "nameTextfield", SceneBuilder.Add(frame, "PlanetName").AddComponent<Text>());
        SceneBuilder.Set(controller, "frameDissolve", Dissolve(SceneBuilder.Add(frame, "FrameDissolve")));
        SceneBuilder.Set(controller, "flashScreen", Dissolve(SceneBuilder.Add(share, "Flash")));
        SceneBuilder.Set(controller, "frameObject", frame);
        GameObject loading = SceneBuilder.Add(share, "Loading");
        SceneBuilder.Set(controller, "loadingObject", loading);
        // The frame and loading overlay start hidden, and the controller holds both so it can show
        // them.
        frame.SetActive(false);
        loading.SetActive(false);
        return share;
    }

    static ImageDissolve Dissolve(GameObject go)
    {
        ImageDissolve dissolve = go.AddComponent<ImageDissolve>();
        Image image = go.GetComponent<Image>();
        // The object's existing Image is reused, as on the share button made by AddButton; an
        // Image is added only when there is none, as on the frame and flash objects.
        SceneBuilder.Set(dissolve, "imageRenderer", image != null ? image : go.AddComponent<Image>());
        // Keys (0,0) and (1,1) with tangent 1 on both ends make a straight line, so the dissolve
        // advances at an even rate.
        SceneBuilder.Set(dissolve, "speedCurve", new AnimationCurve(new Keyframe(0, 0, 1, 1), new Keyframe(1, 1, 1, 1)));
        // Cast to Color32 the fade runs from (255,255,255,0), transparent white, to
        // (255,255,255,255), opaque white.
        SceneBuilder.Set(dissolve, "from", (Color32)new Color(1, 1, 1, 0));
        SceneBuilder.Set(dissolve, "to", (Color32)new Color(1, 1, 1, 1));
        return dissolve;
    }
    #endregion

    #region Helpers
    /// <summary>
    /// Both overloads return the GameObject so callers can add more components or pass the button
    /// on, as with the invite button and the GameServiceButton.
    /// </summary>
    static GameObject AddButton(string path, UnityAction action)
    {
        GameObject go = SceneBuilder.Add(path, typeof(Image), typeof(Button));
        go.GetComponent<Button>().onClick.AddListener(action);
        return go;
    }

    /// <summary>
    /// This overload adds the button under a given parent object, used for the prefabs that are
    /// built outside the scene.
    /// </summary>
    static GameObject AddButton(GameObject parent, string name, UnityAction action)
    {
        GameObject go = SceneBuilder.Add(parent, name, typeof(Image), typeof(Button));
        go.GetComponent<Button>().onClick.AddListener(action);
        return go;
    }
    #endregion
}
