using System;
using UnityEngine;
using UnityEngine.UI;
using CalviNor;
using CalviNor.UIAnimation;

/// <summary>The Ui area's objects in the InGame scene and its prefabs, plainest form (blank art).</summary>
public static class UiArea
{
    public static void BuildInGame()
    {
        // The main canvas; the tutorial entries show on it.
        GameObject mainCanvas = SceneBuilder.Add("MainUIController/MainCanvas", typeof(RectTransform), typeof(Canvas));
        SceneBuilder.Set(SceneBuilder.Add("MainUIController").GetComponent<MainUIController>(), "MainCanvas", mainCanvas.GetComponent<Canvas>());
        TutorialManager tutorialManager = SceneBuilder.Add("TutorialManager", typeof(TutorialManager)).GetComponent<TutorialManager>();
        tutorialManager.TargetCanvasTransform = mainCanvas.transform;

        // Popups show under the popup manager, one prefab per PopupManager.PopupPrefab.
        PopupManager popupManager = SceneBuilder.Add("PopupManager", typeof(RectTransform), typeof(PopupManager)).GetComponent<PopupManager>();
        string[] popupNames = Enum.GetNames(typeof(PopupManager.PopupPrefab));
        GameObject[] popupPrefabs = new GameObject[popupNames.Length];
        for (int i = 0; i < popupNames.Length; i++)
            popupPrefabs[i] = Resources.Load<GameObject>("Popups/" + popupNames[i]);
        SceneBuilder.Set(popupManager, "popupPrefabs", popupPrefabs);

        // The main interface: top panel slides down, right buttons slide in, the menu bar slides up.
        GameObject topPanel = SceneBuilder.Add("TopPanel", typeof(RectTransform), typeof(TopPanelReference), typeof(UITweenPosition));
        UITweenPosition topTween = topPanel.GetComponent<UITweenPosition>();
        SetTween(topTween, new Vector3(0, 200, 0), Vector3.zero);
        SceneBuilder.Set(SceneBuilder.Add("GameStartController").GetComponent<GameStartController>(), "topMenuUI", topTween);

        GameObject rightButtons = SceneBuilder.Add("RightButtons", typeof(RectTransform), typeof(RightButtons));
        UGUITweenPosition rightTween = SceneBuilder.Add("RightButtons/Buttons", typeof(RectTransform), typeof(UGUITweenPosition)).GetComponent<UGUITweenPosition>();
        SetTween(rightTween, new Vector3(200, 0, 0), Vector3.zero);
        rightButtons.GetComponent<RightButtons>().UGUIAnimation = rightTween;

        GameObject blocker = SceneBuilder.Add("BlockerController/Blocker", typeof(RectTransform), typeof(Image));
        blocker.SetActive(false);
        SceneBuilder.Set(SceneBuilder.Add("BlockerController", typeof(BlockerController)).GetComponent<BlockerController>(), "blocker", blocker);

        BuildMenu();
    }

    /// <summary>
    /// MenuController: the menu bar (menuTween) with one button per MenuContent page, and the pages
    /// (menuAnimations) in the same order, hidden until their button opens them.
    /// </summary>
    static void BuildMenu()
    {
        MenuController menu = SceneBuilder.Add("MenuController").GetComponent<MenuController>();
        UGUITweenPosition menuTween = SceneBuilder.Add("MenuController/MenuBar", typeof(RectTransform), typeof(UGUITweenPosition)).GetComponent<UGUITweenPosition>();
        SetTween(menuTween, new Vector3(0, -200, 0), Vector3.zero);
        SceneBuilder.Set(menu, "menuTween", menuTween);

        int pages = Enum.GetValues(typeof(MenuContent)).Length - 1;
        Button[] buttons = new Button[pages];
        UGUITweenPosition[] animations = new UGUITweenPosition[pages];
        for (int i = 0; i < pages; i++)
        {
            string page = ((MenuContent)i).ToString();
            GameObject buttonObject = SceneBuilder.Add("MenuController/MenuBar/" + page + "Button", typeof(RectTransform), typeof(Image), typeof(Button));
            buttons[i] = buttonObject.GetComponent<Button>();
            buttons[i].targetGraphic = buttonObject.GetComponent<Image>();
            int index = i;
            buttons[i].onClick.AddListener(() => menu.SwitchMenu(index));

            GameObject pageObject = SceneBuilder.Add("MenuController/Pages/" + page, typeof(RectTransform), typeof(UGUITweenPosition));
            animations[i] = pageObject.GetComponent<UGUITweenPosition>();
            SetTween(animations[i], new Vector3(0, -1000, 0), Vector3.zero);
            pageObject.SetActive(false);
        }
        SceneBuilder.Set(menu, "menuButtons", buttons);
        SceneBuilder.Set(menu, "menuAnimations", animations);

        // The store page's tab strip (Services adds the tabs).
        SceneBuilder.Set(menu, "storeViewSwitcher", SceneBuilder.Add("MenuController/Pages/Purchase/StoreTabs", typeof(RectTransform), typeof(TableViewSwitcher)).GetComponent<TableViewSwitcher>());
    }

    static void SetTween(UITweener tween, Vector3 from, Vector3 to)
    {
        SceneBuilder.Set(tween, "from", from);
        SceneBuilder.Set(tween, "to", to);
        tween.transform.SetCorrectPosition(from);
    }

    public static void RegisterPrefabs()
    {
        // Popups: the message popups are SimplePopups (the setting, music, preview and boss popups are other areas').
        foreach (string name in new[] { "SimplePopup", "DrawResultPopup", "RewardListPopup", "VideoOfferPopup", "BossFightResultPopup" })
            RegisterPlain("Popups/", name, typeof(SimplePopup));

        // Tutorial entries: dialog text, continue button, highlight (frame and arrow).
        RegisterPlain("Tutorial/", "SimpleTutorialEntry", typeof(SimpleTutorialEntry));
        Resources.RegisterPrefab("Tutorial/BossFightTutorialEntry", () =>
        {
            GameObject entry = new GameObject("BossFightTutorialEntry", typeof(RectTransform), typeof(BossFightTutorialEntry));
            AddGuideFinger(entry);
            SceneBuilder.AutoWire(entry);
            // The highlight frame is placed over the step's target on the canvas.
            ((GameObject)SceneBuilder.Get(entry.GetComponentInChildren<HighlightButton>(true), "frame")).AddComponent<RectTransform>();
            return entry;
        });
        Resources.RegisterPrefab("Tutorial/TapWithPatternsTutorialEntry", () =>
        {
            GameObject entry = new GameObject("TapWithPatternsTutorialEntry", typeof(RectTransform), typeof(TapWithPatternsTutorialEntry));
            AddGuideFinger(entry);
            // One tap indicator per step of the entry's pattern (8).
            TapCountAnimation[] indicators = new TapCountAnimation[8];
            for (int i = 0; i < indicators.Length; i++)
                indicators[i] = SceneBuilder.Add(entry, "TapCount" + i, typeof(RectTransform), typeof(Image), typeof(TapCountAnimation)).GetComponent<TapCountAnimation>();
            SceneBuilder.Set(entry.GetComponent<TapWithPatternsTutorialEntry>(), "tapCountAnimation", indicators);
            SceneBuilder.AutoWire(entry);
            ((GameObject)SceneBuilder.Get(entry.GetComponentInChildren<HighlightButton>(true), "frame")).AddComponent<RectTransform>();
            return entry;
        });
    }

    /// <summary>The guide finger template the tap tutorials place on the canvas (a UI object).</summary>
    static void AddGuideFinger(GameObject entry)
    {
        SceneBuilder.Set(entry.GetComponent<SimpleTutorialEntry>(), "tapWithBeatGuiding", SceneBuilder.Add(entry, "tapWithBeatGuiding", typeof(RectTransform), typeof(Image)));
    }

    /// <summary>A prefab at folder + name: a UI object with the component, its references auto-wired.</summary>
    static void RegisterPlain(string folder, string name, Type component)
    {
        Resources.RegisterPrefab(folder + name, () =>
        {
            GameObject go = new GameObject(name, typeof(RectTransform), component);
            SceneBuilder.AutoWire(go);
            return go;
        });
    }
}
