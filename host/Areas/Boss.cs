/*
 * Builds the boss fight's scene objects and registers its prefab factories, wiring each object to
 * the controller fields and button handlers that use it. BuildInGame creates the menu's boss
 * button, the hidden victory and defeat screens, the fight's info bar, the location pointer, the
 * backgrounds and the result message, and hands the timer object to the effect controller.
 * RegisterPrefabs registers five boss saucers with their animator states, the fight's effects, the
 * preview image holder, and the entry and pause popups. The helpers Effect and Texts let one
 * string serve as both a prefab's path part or a text's child name and its field name.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using CalviNor;
using CalviNor.UIAnimation;

/// <summary>The boss fight's objects in the InGame scene and its prefabs, plainest form (blank art).</summary>
public static class BossArea
{
    public static void BuildInGame()
    {
        // The menu's boss button: its fill and texts show the combos still needed.
        MenuController menu = SceneBuilder.Add("MenuController").GetComponent<MenuController>();
        // The path places the button under MenuController/MenuBar. Clicking it calls the menu's
        // OnBossFightButtonClicked, and its Image, ComboLeft text and exclamation-mark tween fill
        // the menu's fields next.
        GameObject button = SceneBuilder.Add("MenuController/MenuBar/BossfightMenuButtonImage", typeof(Image), typeof(Button));
        button.GetComponent<Button>().onClick.AddListener(menu.OnBossFightButtonClicked);
        menu.BossfightMenuButtonImage = button.GetComponent<Image>();
        menu.BossfightMenuButtonComboLeft = SceneBuilder.Add(button, "ComboLeft", typeof(Text)).GetComponent<Text>();
        menu.BossfightMenuButtonExclumationMark = SceneBuilder.Add(button, "ExclamationMark", typeof(UITweenScale)).GetComponent<UITweenScale>();

        // Victory and defeat screens wait, hidden, until the fight ends; their button hides them.
        BossFightController controller = SceneBuilder.Add("BossFightController").GetComponent<BossFightController>();
        // Each name is both the child object's name and the controller field it fills, so the two
        // must stay spelled alike.
        foreach (string screen in new[] { "VictoryObject", "DefeatObject" })
        {
            GameObject go = SceneBuilder.Add("BossFightController/" + screen);
            SceneBuilder.Set(controller, screen, go);
            // go is declared inside the loop, so each lambda captures its own screen: the victory
            // button hides only the victory screen, and the defeat button only the defeat screen.
            SceneBuilder.Add(go, "Button", typeof(Image), typeof(Button)).GetComponent<Button>().onClick.AddListener(() => go.SetActive(false));
            // The button is a child of the screen, so hiding the screen hides it too.
            go.SetActive(false);
        }

        // The fight's info bar (boss HP, time left, power, pause), shown during a fight.
        BossFightUIController ui = SceneBuilder.Add("BossFightUIController").GetComponent<BossFightUIController>();
        GameObject bar = SceneBuilder.Add("BossFightUIController/InfoBar", typeof(RectTransform), typeof(UITweenPosition));
        // The field takes an array, which here holds the single info bar's position tween.
        SceneBuilder.Set(ui, "BossFightInfoBars", new[] { bar.GetComponent<UITweenPosition>() });
        GameObject hp = SceneBuilder.Add(bar, "HPInfo", typeof(RectTransform));
        GameObject timer = SceneBuilder.Add(bar, "Timer", typeof(RectTransform));
        // CurrentHPText, MaxHPText and BossNameText go under HPInfo, and the two time-limit texts
        // go under Timer. Texts gives each field its own same-named child.
        Texts(ui, hp, "CurrentHPText", "MaxHPText", "BossNameText");
        Texts(ui, timer, "TimeLimitMinText", "TimeLimitSecText");
        SceneBuilder.Set(ui, "HPBarFilling", SceneBuilder.Add(hp, "HPBarFilling", typeof(Image)).GetComponent<Image>());
        // Pause goes to the BossFightController built above, so that controller has to be created
        // before this line.
        SceneBuilder.Add(bar, "PauseButton", typeof(Image), typeof(Button)).GetComponent<Button>().onClick.AddListener(controller.OnPauseButtonPressed);
        // The bar starts hidden, like the pointer and the result message below.
        bar.SetActive(false);
        GameObject pointer = SceneBuilder.Add("BossFightUIController/BossLocationPointer");
        SceneBuilder.Set(ui, "BossLocationPointer", pointer);
        // Array.ConvertAll turns the names "0", "1" and "2" into three Image children of the
        // pointer, in that order, so Pointers gets three entries.
        SceneBuilder.Set(ui, "Pointers", Array.ConvertAll(new[] { "0", "1", "2" }, n => SceneBuilder.Add(pointer, n, typeof(Image)).GetComponent<Image>()));
        pointer.SetActive(false);
        SceneBuilder.Set(ui, "BackgroundObjects", new[] { SceneBuilder.Add("BossFightUIController/Background0"), SceneBuilder.Add("BossFightUIController/Background1") });
        GameObject message = SceneBuilder.Add("BossFightUIController/ResultMessage", typeof(RectTransform), typeof(GeneralPopupAnimation));
        GeneralPopupAnimation animation = message.GetComponent<GeneralPopupAnimation>();
        // Both popup curves run linearly from 0 at time 0 to 1 at time 1, so the message's in and
        // out motions have no easing.
        SceneBuilder.Set(animation, "inAnimationCurve", AnimationCurve.Linear(0, 0, 1, 1));
        SceneBuilder.Set(animation, "outAnimationCurve", AnimationCurve.Linear(0, 0, 1, 1));
        SceneBuilder.Set(ui, "BossFightResultMessageAnimation", animation);
        Texts(ui, message, "BossFightResultMessageText");
        message.SetActive(false);

        // The time lost on a missed beat shows at the timer.
        SceneBuilder.Set(SceneBuilder.Add("BossFightEffectController").GetComponent<BossFightEffectController>(), "TimerTransform", timer.transform);
    }

    public static void RegisterPrefabs()
    {
        // Bosses: the body (child 0) plays the animator states the fight cross-fades to.
        for (int id = 1; id <= 5; id++)
        {
            // name is declared inside the loop, so each factory keeps its own boss name rather
            // than the last one.
            string name = "ufo_" + id;
            Resources.RegisterPrefab("Prefab/Boss/" + name, () =>
            {
                GameObject ufo = new GameObject(name);
                Animator animator = SceneBuilder.Add(ufo, "Body", typeof(SpriteRenderer), typeof(Animator)).GetComponent<Animator>();
                // ufo_hurt is the only state given 0.3; every other state gets 1.
                animator.AddState("ufo_arrive", 1);
                animator.AddState("ufo_idle", 1);
                animator.AddState("ufo_hurt", 0.3f);
                animator.AddState("ufo_die", 1);
                animator.AddState("ufo_escape", 1);
                // Only arrive and hurt lead back to idle; die and escape are given no outgoing
                // transition.
                animator.AddTransition("ufo_arrive", "ufo_idle");
                animator.AddTransition("ufo_hurt", "ufo_idle");
                return ufo;
            });
        }

        // Effects of the fight.
        foreach (string name in new[] { "start", "start_2", "hurt", "hurt_2", "boss_hit", "explosion_1", "explosion_2", "explosion_world", "VortexTornado_loop", "VortexTornado_end" })
            Effect(name, typeof(ParticleSystem));
        // The two lasers get a trail, a point-to-point animator and a timed deactivation instead.
        foreach (string name in new[] { "laser_2", "laser_3" })
            Effect(name, typeof(TrailRenderer), typeof(PointToPointAnimator), typeof(DeactivateByTime));
        foreach (string name in new[] { "Warning", "WarningWithNoText" })
            Effect(name, typeof(RectTransform));
        Effect("VisibleDetector", typeof(SpriteRenderer), typeof(SpriteButton));
        // This is registered directly, not through Effect, because it needs Icon and Time text
        // children as well as components on the root.
        Resources.RegisterPrefab("Prefab/BossFight/MissTimePunishment", () =>
        {
            GameObject go = new GameObject("MissTimePunishment", typeof(RectTransform), typeof(UITweenPosition));
            SceneBuilder.Add(go, "Icon", typeof(Text));
            SceneBuilder.Add(go, "Time", typeof(Text));
            return go;
        });

        Resources.RegisterPrefab("TableViewImages/UFOPreviewImages", () =>
        {
            GameObject images = new GameObject("UFOPreviewImages");
            // The preview holder starts with an empty sprite array.
            SceneBuilder.Set(images.AddComponent<SpriteReference>(), "sprites", new Sprite[0]);
            return images;
        });

        Resources.RegisterPrefab("Popups/BossFightEntryPopup", BuildEntryPopup);
        Resources.RegisterPrefab("Popups/BossFightPausePopup", () =>
        {
            GameObject popup = new GameObject("BossFightPausePopup", typeof(RectTransform), typeof(BossFightPausePopup));
            BossFightPausePopup pause = popup.GetComponent<BossFightPausePopup>();
            GameObject main = SceneBuilder.Add(popup, "MainPage", typeof(RectTransform));
            GameObject flee = SceneBuilder.Add(popup, "FleePage", typeof(RectTransform));
            SceneBuilder.Set(pause, "mainPageGroup", main);
            SceneBuilder.Set(pause, "fleePageGroup", flee);
            SceneBuilder.Add(main, "FleeButton", typeof(Image), typeof(Button)).GetComponent<Button>().onClick.AddListener(pause.DisplayFleePage);
            // BossFightController.Instance is read when Yes is clicked, not when the popup is
            // built, so the lambda uses whichever controller exists then.
            SceneBuilder.Add(flee, "YesButton", typeof(Image), typeof(Button)).GetComponent<Button>().onClick.AddListener(() => BossFightController.Instance.BossSurvived());
            SceneBuilder.Add(flee, "NoButton", typeof(Image), typeof(Button)).GetComponent<Button>().onClick.AddListener(pause.DisplayMainPage);
            // Only the main page starts visible. Flee and No switch between the pages through the
            // popup's DisplayFleePage and DisplayMainPage.
            flee.SetActive(false);
            SceneBuilder.AutoWire(popup);
            return popup;
        });
    }

    /// <summary>
    /// The entry popup's pages (info, song, force), each with its content first; the next button
    /// pages on and finally starts the fight.
    /// </summary>
    static GameObject BuildEntryPopup()
    {
        GameObject popup = new GameObject("BossFightEntryPopup", typeof(RectTransform), typeof(BossFightEntryPopup));
        BossFightEntryPopup entry = popup.GetComponent<BossFightEntryPopup>();
        // pages holds each page's Content child, not the page itself. Content is created first,
        // and the page objects are recovered later through transform.parent.
        GameObject[] pages = new GameObject[3];
        string[] names = { "Info", "Song", "Force" };
        for (int i = 0; i < pages.Length; i++)
            pages[i] = SceneBuilder.Add(SceneBuilder.Add(popup, names[i], typeof(RectTransform)), "Content", typeof(RectTransform));
        // pageGroup gets the Info, Song and Force page objects, the parents of pages[0] to
        // pages[2], in that order.
        SceneBuilder.Set(entry, "pageGroup", new[] { pages[0].transform.parent.gameObject, pages[1].transform.parent.gameObject, pages[2].transform.parent.gameObject });
        Texts(entry, pages[0], "stageText", "bossNameText", "hpText", "timeText", "rewardText");
        // The child is named Weakness while its field is weaknessText, so it is set directly
        // rather than through Texts.
        SceneBuilder.Set(entry, "weaknessText", SceneBuilder.Add(pages[0], "Weakness", typeof(Text)).GetComponent<Text>());
        GameObject songBonus = SceneBuilder.Add(pages[0], "songBonusObject");
        SceneBuilder.Add(songBonus, "Text", typeof(Text));
        SceneBuilder.Set(entry, "songBonusObject", songBonus);

        Texts(entry, pages[1], "musicTitleText", "musicArtistText", "musicMajorText");
        // The song cell template lives under the popup root, outside the Song page. It stays
        // inactive at 600 by 100, and its own click selects its song.
        GameObject cell = SceneBuilder.Add(popup, "SongCellTemplate", typeof(RectTransform), typeof(Button), typeof(BossFightSongCell));
        cell.GetComponent<RectTransform>().sizeDelta = new Vector2(600, 100);
        cell.GetComponent<Button>().onClick.AddListener(cell.GetComponent<BossFightSongCell>().SelectSong);
        cell.SetActive(false);
        SceneBuilder.Set(entry, "songCell", cell.GetComponent<BossFightSongCell>());
        // TableView is named in full because this file has no using for Tacticsoft.
        SceneBuilder.Set(entry, "songTable", SceneBuilder.Add(pages[1], "SongTable", typeof(RectTransform), typeof(Tacticsoft.TableView)).GetComponent<Tacticsoft.TableView>());

        SceneBuilder.Add(pages[2], "PopulationIcon", typeof(RectTransform));
        SceneBuilder.Set(entry, "populationText", new[] { SceneBuilder.Add(pages[2], "Population0", typeof(Text)).GetComponent<Text>(), SceneBuilder.Add(pages[2], "Population1", typeof(Text)).GetComponent<Text>() });

        GameObject next = SceneBuilder.Add(popup, "nextButton", typeof(Image), typeof(Button));
        next.GetComponent<Button>().onClick.AddListener(entry.OnNextClicked);
        SceneBuilder.Set(entry, "nextButton", next.GetComponent<Button>());
        SceneBuilder.Set(entry, "nextButtonText", SceneBuilder.Add(next, "Text", typeof(Text), typeof(Localize)).GetComponent<Localize>());
        GameObject back = SceneBuilder.Add(popup, "backButton", typeof(Image), typeof(Button));
        back.GetComponent<Button>().onClick.AddListener(entry.OnPreviousClicked);
        SceneBuilder.Set(entry, "backButton", back);
        // Two button sprites, index 0 and 1, are loaded from Sprites/BossFight.
        SceneBuilder.Set(entry, "buttonSprite", new[] { Resources.Load<Sprite>("Sprites/BossFight/button_0"), Resources.Load<Sprite>("Sprites/BossFight/button_1") });
        // RecordOn is index 0 and RecordOff is index 1 of RecordButtonIcons.
        SceneBuilder.Set(entry, "RecordButtonIcons", new[] { SceneBuilder.Add(popup, "RecordOn"), SceneBuilder.Add(popup, "RecordOff") });
        SceneBuilder.AutoWire(popup);
        return popup;
    }

    static void Effect(string name, params Type[] components)
    {
        // Each time the lambda runs, it builds a new object named after the path's last part, with
        // the captured component list.
        Resources.RegisterPrefab("Prefab/BossFight/" + name, () => new GameObject(name, components));
    }

    static void Texts(Component owner, GameObject parent, params string[] fields)
    {
        // One string names both the Text child under parent and the owner's field it fills. A
        // field whose child needs a different name, like weaknessText, cannot use this helper.
        foreach (string field in fields)
            SceneBuilder.Set(owner, field, SceneBuilder.Add(parent, field, typeof(Text)).GetComponent<Text>());
    }
}
