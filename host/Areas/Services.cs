using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The Services area's objects in the InGame scene and its prefabs, plainest form (blank art):
/// tasks and achievements, game services and cloud save, Facebook's leaderboard and daily reward,
/// the store's tabs, settings, notifications and sharing.
/// </summary>
public static class ServicesArea
{
    public const string SettingPopupPath = "Popups/SettingPopup";
    public const string ShareSelfiePath = "Prefab/ShareSelfie";

    public static void BuildInGame()
    {
        NativeNotification.Install();
        NativeShare.Install();

        // queued by GameController at start (the scene's other service controllers are roots of
        // their own, made by Scenes)
        SceneBuilder.Add("AchievementController", typeof(AchievementController));

        // the task's collect button and the settings button
        AddButton("ServicesUI/TaskButton", () => TaskController.Instance.CollectReward());
        AddButton("ServicesUI/SettingButton", () => CalviNor.PopupManager.Instance.showPopup(
            new CalviNor.PopupParams(CalviNor.PopupManager.PopupPrefab.SettingPopup)));

        BuildGameServiceMenu();
        BuildLeaderBoard();
        BuildSharing();
        BuildAchievements();
        BuildStore();

        SceneBuilder.AutoWire(SceneBuilder.Find("ServicesUI"));
    }

    public static void RegisterPrefabs()
    {
        Resources.RegisterPrefab(SettingPopupPath, BuildSettingPopup);
        Resources.RegisterPrefab(ShareSelfiePath, BuildShareSelfie);
    }

    #region Scene
    static void BuildGameServiceMenu()
    {
        GameObject menu = SceneBuilder.Add("ServicesUI/GameServiceMenu", typeof(GameServiceMenu));
        GameServiceMenu gameServiceMenu = menu.GetComponent<GameServiceMenu>();
        string[] buttons = { "Leaderboard", "Achievements", "SignIn", "Cloud" };
        for (int i = 0; i < buttons.Length; i++)
        {
            int index = i;
            AddButton("ServicesUI/GameServiceMenu/" + buttons[i], () => gameServiceMenu.OnClickGameServiceButton(index));
        }
        GameObject label = SceneBuilder.Add("ServicesUI/GameServiceMenu/SignIn/Label", typeof(Text), typeof(CalviNor.Localize));
        SceneBuilder.Set(gameServiceMenu, "SignOutButtonLabel", label.GetComponent<CalviNor.Localize>());
        SceneBuilder.Set(gameServiceMenu, "SignOutButton", SceneBuilder.Find("ServicesUI/GameServiceMenu/SignIn"));
        SceneBuilder.Set(gameServiceMenu, "CloudSaveButton", SceneBuilder.Find("ServicesUI/GameServiceMenu/Cloud"));
    }

    static void BuildLeaderBoard()
    {
        GameObject board = SceneBuilder.Add("ServicesUI/LeaderBoard", typeof(LeaderBoard));
        LeaderBoard leaderBoard = board.GetComponent<LeaderBoard>();

        GameObject cell = SceneBuilder.Add("ServicesUI/LeaderBoard/RankingCell", typeof(PlayerRankingCell));
        SceneBuilder.Set(cell.GetComponent<PlayerRankingCell>(), "cellStyle", Sprites("Ranking/CellStyle", 3));
        cell.SetActive(false);
        SceneBuilder.Set(leaderBoard, "rankingCell", cell.GetComponent<PlayerRankingCell>());
        SceneBuilder.Set(leaderBoard, "rankingContent", SceneBuilder.Add("ServicesUI/LeaderBoard/RankingContent").transform);

        GameObject reward = SceneBuilder.Add("ServicesUI/LeaderBoard/RewardButton", typeof(Image), typeof(RewardButton));
        SceneBuilder.Set(reward.GetComponent<RewardButton>(), "button", reward.GetComponent<Image>());
        SceneBuilder.Set(reward.GetComponent<RewardButton>(), "sprites", Sprites("Ranking/RewardButton", 2));
        SceneBuilder.Set(leaderBoard, "rewardButton", reward.GetComponent<RewardButton>());

        GameObject invite = AddButton("ServicesUI/LeaderBoard/InviteFriendButton", () => leaderBoard.OnClickInviteButton());
        invite.AddComponent<InviteFriendButton>();
        SceneBuilder.Set(invite.GetComponent<InviteFriendButton>(), "iconSprites", Sprites("Ranking/InviteIcon", 2));
        GameObject inviteLabel = SceneBuilder.Add("ServicesUI/LeaderBoard/InviteFriendButton/Label", typeof(Text), typeof(CalviNor.Localize));
        SceneBuilder.Set(invite.GetComponent<InviteFriendButton>(), "localizeScript", inviteLabel.GetComponent<CalviNor.Localize>());
        SceneBuilder.Set(leaderBoard, "inviteFriendButton", invite.GetComponent<InviteFriendButton>());
    }

    /// <summary>
    /// The share button is the one GameStartController shows with the main interface.
    /// </summary>
    static void BuildSharing()
    {
        SceneBuilder.Add("ServicesUI/SocialNetworkWrapper", typeof(SocialNetworkWrapper));
        SceneBuilder.Add("ServicesUI/ShareSelfieContainer", typeof(RectTransform), typeof(ShareSelfieContainer));
        GameObject shareButton = AddButton("ServicesUI/ShareButton", () => SocialNetworkWrapper.Instance.ShareSelfie());
        SceneBuilder.Set(SceneBuilder.Add("GameStartController").GetComponent<GameStartController>(), "socialSharingButtonAnimation", Dissolve(shareButton));
        shareButton.SetActive(false);
    }

    /// <summary>
    /// The achievements page's two tabs on Scenes' AchievementViewSwitcher (the canvas's Toggles): achievements, patterns.
    /// </summary>
    static void BuildAchievements()
    {
        const string strip = "MainUIController/MainCanvas/Toggles";
        AchievementViewSwitcher switcher = SceneBuilder.Add(strip).GetComponent<AchievementViewSwitcher>();
        AchievementView.AchievementContent[] contents = { AchievementView.AchievementContent.Achievements, AchievementView.AchievementContent.Patterns };
        Toggle[] toggles = new Toggle[contents.Length];
        GameObject[] views = new GameObject[contents.Length];
        // Tabs first: the pattern tutorial takes the strip's first two children as its toggles.
        for (int i = 0; i < contents.Length; i++)
        {
            toggles[i] = SceneBuilder.Add(strip + "/" + contents[i] + "Tab", typeof(RectTransform), typeof(Image), typeof(Toggle)).GetComponent<Toggle>();
            toggles[i].isOn = i == 0;
        }
        for (int i = 0; i < contents.Length; i++)
        {
            views[i] = TableTab<AchievementView, AchievementCell>(strip + "/" + contents[i] + "View", "achievementCell");
            SceneBuilder.Set(views[i].GetComponent<AchievementView>(), "content", contents[i]);
            views[i].SetActive(i == 0);
        }
        switcher.Toggles = toggles;
        SceneBuilder.Set(switcher, "Views", views);
    }

    /// <summary>
    /// The store page's tabs (Ui's switcher): gem packages with the restore button, supercharges,
    /// and the exchanges tab added here.
    /// </summary>
    static void BuildStore()
    {
        const string tabs = "MenuController/Pages/Purchase/StoreTabs";
        TableViewSwitcher switcher = SceneBuilder.Add(tabs).GetComponent<TableViewSwitcher>();
        string[] names = { "Gems", "SuperCharges", "Exchange" };
        StoreView.StoreContent[] contents = { StoreView.StoreContent.Gems, StoreView.StoreContent.SuperCharge, StoreView.StoreContent.Exchange };
        Toggle[] toggles = new Toggle[names.Length];
        GameObject[] views = new GameObject[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            toggles[i] = SceneBuilder.Add(tabs + "/" + names[i] + "Tab", typeof(RectTransform), typeof(Image), typeof(Toggle)).GetComponent<Toggle>();
            toggles[i].isOn = i == 0;
            views[i] = TableTab<StoreView, StoreCell>(tabs + "/" + names[i] + "View", "storeCell");
            SceneBuilder.Set(views[i].GetComponent<StoreView>(), "content", contents[i]);
            views[i].SetActive(i == 0);
        }
        switcher.Toggles = toggles;
        SceneBuilder.Set(switcher, "Views", views);
        StoreView gems = views[0].GetComponent<StoreView>();
        AddButton(tabs + "/GemsView/Restore", () => gems.RestorePurchase());
    }

    /// <summary>
    /// A tab: its data source V, a TableView and the cell template C (inactive) with its buy or
    /// status parts.
    /// </summary>
    static GameObject TableTab<V, C>(string path, string cellField) where V : Component where C : Component
    {
        GameObject view = SceneBuilder.Add(path, typeof(V));
        GameObject table = SceneBuilder.Add(path + "/Table", typeof(Tacticsoft.TableView));
        SceneBuilder.Set(view.GetComponent<V>(), "tableView", table.GetComponent<Tacticsoft.TableView>());
        GameObject cell = SceneBuilder.Add(path + "/CellTemplate", typeof(RectTransform), typeof(C));
        SceneBuilder.AutoWire(cell);
        cell.SetActive(false);
        SceneBuilder.Set(view.GetComponent<V>(), cellField, cell.GetComponent<C>());
        return view;
    }
    #endregion

    #region Prefabs
    static GameObject BuildSettingPopup()
    {
        GameObject popup = new GameObject("SettingPopup");
        popup.AddComponent<SettingMenu>();
        GameObject settingView = Child(popup, "SettingView");
        AddButton(settingView, "Sfx", () => SettingMenu.instance.SwitchSfx());
        AddButton(settingView, "Music", () => SettingMenu.instance.SwitchMusic());
        AddButton(settingView, "Notification", () => SettingMenu.instance.SwitchNotification());
        SettingEventListener support = Child(settingView, "Support").AddComponent<SettingEventListener>();
        support.nowButton = NowButton.Setting;
        support.objectIndex = 0;
        AddButton(settingView, "Privacy", () => SettingMenu.instance.ShowPrivacyPolicy());
        AddButton(settingView, "MoreApps", () => SettingMenu.instance.ShowMoreApps());
        AddButton(settingView, "Rate", () => SettingMenu.instance.ShowRateApp());
        AddButton(settingView, "FacebookPage", () => SettingMenu.instance.ShowFacebookPage());
        AddButton(settingView, "Guide", () => SettingMenu.instance.ShowGuideFromShortCut());
        AddButton(settingView, "Cloud", () => SettingMenu.instance.ShowCloudPageFromShortCut());
        GameObject guideView = Child(popup, "GuideView");
        AddButton(guideView, "Back", () => SettingMenu.instance.BackToSettingView());
        GameObject cloudView = Child(popup, "CloudView");
        AddButton(cloudView, "Save", () => SettingMenu.instance.SaveToCloud());
        AddButton(cloudView, "Load", () => SettingMenu.instance.LoadFromCloud());
        AddButton(cloudView, "Back", () => SettingMenu.instance.BackToSettingView());

        SettingMenu menu = popup.GetComponent<SettingMenu>();
        SceneBuilder.Set(menu, "settingView", settingView);
        SceneBuilder.Set(menu, "guideView", guideView);
        SceneBuilder.Set(menu, "cloudView", cloudView);
        SceneBuilder.Set(menu, "sfxStatus", Child(settingView, "Sfx/Status").AddComponent<Text>());
        SceneBuilder.Set(menu, "musicStatus", Child(settingView, "Music/Status").AddComponent<Text>());
        SceneBuilder.Set(menu, "notificationStatus", Child(settingView, "Notification/Status").AddComponent<Text>());
        SceneBuilder.Set(menu, "lastCloudUpdate", Child(cloudView, "LastUpdate").AddComponent<Text>());
        SceneBuilder.AutoWire(popup);
        guideView.SetActive(false);
        cloudView.SetActive(false);
        return popup;
    }

    static GameObject BuildShareSelfie()
    {
        GameObject share = new GameObject("ShareSelfie");
        share.AddComponent<RectTransform>();
        ShareSelfieController controller = share.AddComponent<ShareSelfieController>();
        GameObject frame = Child(share, "Frame");
        SceneBuilder.Set(controller, "nameTextfield", Child(frame, "PlanetName").AddComponent<Text>());
        SceneBuilder.Set(controller, "frameDissolve", Dissolve(Child(frame, "FrameDissolve")));
        SceneBuilder.Set(controller, "flashScreen", Dissolve(Child(share, "Flash")));
        SceneBuilder.Set(controller, "frameObject", frame);
        GameObject loading = Child(share, "Loading");
        SceneBuilder.Set(controller, "loadingObject", loading);
        frame.SetActive(false);
        loading.SetActive(false);
        return share;
    }

    static ImageDissolve Dissolve(GameObject go)
    {
        ImageDissolve dissolve = go.AddComponent<ImageDissolve>();
        Image image = go.GetComponent<Image>();
        SceneBuilder.Set(dissolve, "imageRenderer", image != null ? image : go.AddComponent<Image>());
        SceneBuilder.Set(dissolve, "speedCurve", new AnimationCurve(new Keyframe(0, 0, 1, 1), new Keyframe(1, 1, 1, 1)));
        SceneBuilder.Set(dissolve, "from", (Color32)new Color(1, 1, 1, 0));
        SceneBuilder.Set(dissolve, "to", (Color32)new Color(1, 1, 1, 1));
        return dissolve;
    }
    #endregion

    #region Helpers
    static GameObject AddButton(string path, UnityAction action)
    {
        GameObject go = SceneBuilder.Add(path, typeof(Image), typeof(Button));
        go.GetComponent<Button>().onClick.AddListener(action);
        return go;
    }

    static GameObject AddButton(GameObject parent, string name, UnityAction action)
    {
        GameObject go = Child(parent, name);
        go.AddComponent<Image>();
        go.AddComponent<Button>().onClick.AddListener(action);
        return go;
    }

    /// <summary>The child at a '/'-path under parent, made with its parents if missing.</summary>
    static GameObject Child(GameObject parent, string path)
    {
        Transform t = parent.transform;
        foreach (string name in path.Split('/'))
        {
            Transform child = t.Find(name);
            if (child == null)
            {
                GameObject go = new GameObject(name);
                go.transform.SetParent(t, false);
                child = go.transform;
            }
            t = child;
        }
        return t.gameObject;
    }

    static Sprite[] Sprites(string path, int count)
    {
        Sprite[] sprites = new Sprite[count];
        for (int i = 0; i < count; i++)
            sprites[i] = Resources.Load(path + "_" + i, typeof(Sprite)) as Sprite;
        return sprites;
    }
    #endregion
}
