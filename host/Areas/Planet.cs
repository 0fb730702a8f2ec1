/*
 * Builds the planet's scene objects and registers the prefab factories they load. BuildInGame runs
 * the planet, effects, UFO, fortune and casino builders, then adds the encounter controller. That
 * controller finds the UFO and Fortune objects made by two of those builders, so it comes last.
 * RegisterPrefabs registers the base and tier building factories, the upgrade and tap effects, the
 * people prefab and the jukebox popup; several builders load those paths back through
 * Resources.Load and rely on that registration. Images and TextObject are small path helpers used
 * by the fortune popup.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Planet area's objects in the InGame scene and its prefabs, plainest form (blank art): the
/// planet with its buildings and people, the effects, the UFO, the fortune card and the jukebox.
/// </summary>
public static class PlanetArea
{
    /// <summary>
    /// There are five base buildings; the tier count follows GameSetting.MaxBuildingCount, as the
    /// investment cells do.
    /// </summary>
    public const int BaseBuildingPrefabs = 5;
    public const int BuildingPrefabs = GameSetting.MaxBuildingCount;

    public static void BuildInGame()
    {
        // EncounterController below finds UFO and Fortune by path, so BuildUFO and BuildFortune
        // must run before it.
        BuildPlanet();
        BuildEffects();
        BuildUFO();
        BuildFortune();
        BuildCasino();

        EncounterController encounter = SceneBuilder.Add("EncounterController", typeof(EncounterController)).GetComponent<EncounterController>();
        SceneBuilder.Set(encounter, "ufo", SceneBuilder.Find("UFO").GetComponent<UFO>());
        SceneBuilder.Set(encounter, "fortune", SceneBuilder.Find("Fortune").GetComponent<Fortune>());
    }

    public static void RegisterPrefabs()
    {
        for (int i = 1; i <= BaseBuildingPrefabs; i++)
        {
            // This is a fresh copy for each pass. The for loop's i is one variable shared by all
            // the lambdas, so capturing i itself would make every factory see 6, its value after
            // the loop.
            int level = i;
            Resources.RegisterPrefab("Buildings/Tier_0_" + level, () => BaseBuildingPrefab("Tier_0_" + level));
        }
        for (int i = 1; i <= BuildingPrefabs; i++)
        {
            // The same per-pass copy applies to the tiers, giving Buildings/Tier_1 to
            // Buildings/Tier_N, with N = BuildingPrefabs.
            int tier = i;
            Resources.RegisterPrefab("Buildings/Tier_" + tier, () => BuildingPrefab("Tier_" + tier));
        }
        Resources.RegisterPrefab("Prefab/UpgradeEffect", UpgradeEffectPrefab);
        Resources.RegisterPrefab("Prefab/People", PeoplePrefab);
        // TapEffect and GemEffect come from one factory and differ only in the object's name.
        Resources.RegisterPrefab("Prefab/TapEffect", () => TapEffectPrefab("TapEffect"));
        Resources.RegisterPrefab("Prefab/GemEffect", () => TapEffectPrefab("GemEffect"));
        Resources.RegisterPrefab("Popups/JukeBox", JukeBoxPrefab);
    }

    #region Planet
    static void BuildPlanet()
    {
        PlanetController planet = SceneBuilder.Add("PlanetController", typeof(PlanetController)).GetComponent<PlanetController>();
        GameObject body = SceneBuilder.Add("PlanetController/Planet/PlanetBody", typeof(SpriteRenderer));
        // Planet was made as PlanetBody's parent on the path above, so Find can reach it.
        SceneBuilder.Set(planet, "planet", SceneBuilder.Find("PlanetController/Planet").transform);
        SceneBuilder.Set(planet, "planetBody", body.transform);
        SceneBuilder.Set(planet, "sticker", SceneBuilder.Add("PlanetController/Planet/PlanetBody/Sticker", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>());
        SceneBuilder.Set(planet, "buildingGroup", SceneBuilder.Add("PlanetController/Planet/BuildingGroup").transform);
        SceneBuilder.Set(planet, "backgroundBuilding", SceneBuilder.Add("PlanetController/BackgroundBuilding").transform);
        // The empty array means nothing follows the planet's shake.
        SceneBuilder.Set(planet, "shakingFollowers", new Transform[0]);
        // This loads the factory registered as Prefab/UpgradeEffect in RegisterPrefabs.
        SceneBuilder.Set(planet, "upgradeEffect", Resources.Load("Prefab/UpgradeEffect") as GameObject);
        // Rotation eases in and out; a shake squashes and springs back; a flick slows down.
        SceneBuilder.Set(planet, "animationCurve", AnimationCurve.EaseInOut(0, 0, 1, 1));
        // The shake curve dips from 1 to 0.95 at time 0.5 and returns to 1 at time 1; the building
        // curve dips further, to 0.9.
        SceneBuilder.Set(planet, "shakeCurve", new AnimationCurve(new Keyframe(0, 1), new Keyframe(0.5f, 0.95f), new Keyframe(1, 1)));
        SceneBuilder.Set(planet, "buildingShakeCurve", new AnimationCurve(new Keyframe(0, 1), new Keyframe(0.5f, 0.9f), new Keyframe(1, 1)));
        // endScrollCurve falls linearly from 1 at time 0 to 0 at time 1.
        SceneBuilder.Set(planet, "endScrollCurve", AnimationCurve.Linear(0, 1, 1, 0));

        SpineAnimationController people = SceneBuilder.Add("SpineAnimationController", typeof(SpineAnimationController)).GetComponent<SpineAnimationController>();
        SceneBuilder.Set(people, "peoplePrefab", Resources.Load("Prefab/People") as GameObject);
        SceneBuilder.Set(people, "peopleGroup", SceneBuilder.Add("PlanetController/Planet/PeopleGroup").transform);

        PlanetStyleController style = SceneBuilder.Add("PlanetStyleController", typeof(PlanetStyleController)).GetComponent<PlanetStyleController>();
        // Only the planet body's renderer is given to the style controller.
        SceneBuilder.Set(style, "styleRenderers", new[] { body.GetComponent<SpriteRenderer>() });
    }

    /// <summary>A building's Animator: idle first (the default), spawn/start/upgrade go back to idle at their end.</summary>
    static Animator BuildingAnimator(GameObject go)
    {
        Animator animator = go.AddComponent<Animator>();
        animator.AddState("idle", 1f);
        animator.AddState("spawn", 1f);
        animator.AddState("start", 1f);
        animator.AddState("upgrade", 1f);
        // idle_hasVideo and blackout get no transition out, unlike spawn, start and upgrade.
        animator.AddState("idle_hasVideo", 1f);
        animator.AddState("blackout", 1f);
        animator.AddTransition("spawn", "idle");
        animator.AddTransition("start", "idle");
        animator.AddTransition("upgrade", "idle");
        return animator;
    }

    static GameObject BuildingPrefab(string name)
    {
        GameObject go = new GameObject(name, typeof(SpriteRenderer));
        BuildingAnimator(go);
        return go;
    }

    static GameObject BaseBuildingPrefab(string name)
    {
        // A base building is a tier building with a BaseBuilding component and a chord child added
        // on top.
        GameObject go = BuildingPrefab(name);
        BaseBuilding building = go.AddComponent<BaseBuilding>();
        building.baseChord = SceneBuilder.Add(go, "BaseChord");
        building.chordTextObject = SceneBuilder.Add(building.baseChord, "ChordText", typeof(TextMesh));
        building.chordText = building.chordTextObject.GetComponent<TextMesh>();
        building.baseChord.SetActive(false);
        // The chord object and its text object are each made inactive, so activating the chord
        // alone still leaves its text hidden.
        building.chordTextObject.SetActive(false);
        return go;
    }

    static GameObject UpgradeEffectPrefab()
    {
        GameObject go = new GameObject("UpgradeEffect");
        GameObject effect = SceneBuilder.Add(go, "Effect", typeof(SpriteRenderer));
        Animator animator = effect.AddComponent<Animator>();
        // Finished has length 0 and is the state Animation_Upgrade leads to.
        animator.AddState("Finished", 0f);
        animator.AddState("Animation_Upgrade", 1f);
        animator.AddTransition("Animation_Upgrade", "Finished");
        return go;
    }

    static GameObject PeoplePrefab()
    {
        GameObject go = new GameObject("People");
        // Each person's SkeletonAnimation sits on a Body child, not on the root.
        SceneBuilder.Add(go, "Body", typeof(SkeletonAnimation));
        return go;
    }
    #endregion

    #region Effects
    static void BuildEffects()
    {
        TapEffectController tapEffect = SceneBuilder.Add("TapEffectController", typeof(TapEffectController)).GetComponent<TapEffectController>();
        SceneBuilder.Set(tapEffect, "effectPrefab", Resources.Load("Prefab/TapEffect") as GameObject);
        SceneBuilder.Set(tapEffect, "gemEffectPrefab", Resources.Load("Prefab/GemEffect") as GameObject);
        SceneBuilder.Set(tapEffect, "cashCounter", SceneBuilder.Add("TapEffectController/CashCounter").transform);
        SceneBuilder.Set(tapEffect, "gemCounter", SceneBuilder.Add("TapEffectController/GemCounter").transform);
        // The counters are found again after being added, then placed at x -2 and x 2, both at y
        // 9.
        SceneBuilder.Find("TapEffectController/CashCounter").transform.position = new Vector3(-2, 9, 0);
        SceneBuilder.Find("TapEffectController/GemCounter").transform.position = new Vector3(2, 9, 0);

        BurstEffect burst = SceneBuilder.Add("BurstEffect", typeof(BurstEffect)).GetComponent<BurstEffect>();
        SceneBuilder.Set(burst, "particle", SceneBuilder.Add("BurstEffect/Particle", typeof(ParticleSystem)).GetComponent<ParticleSystem>());

        // The MainCamera tag is what Unity's Camera.main looks for.
        SceneBuilder.Add("Main Camera", typeof(Camera), typeof(CameraShaker)).tag = "MainCamera";

        // The glow and particles played when a good reward is taken.
        GeneralEffectWithParticle glow = SceneBuilder.Add("GeneralEffect", typeof(GeneralEffectWithParticle)).GetComponent<GeneralEffectWithParticle>();
        SceneBuilder.Set(glow, "effectObject", SceneBuilder.Add("GeneralEffect/Glow", typeof(SpriteRenderer)));
        SceneBuilder.Set(glow, "particleEffect", SceneBuilder.Add("GeneralEffect/Particle", typeof(ParticleSystem)).GetComponent<ParticleSystem>());
        // Shots fire at 0 and 0.1; the colour curve falls from 1 to 0 while the scale curve rises
        // from 0 to 1.
        SceneBuilder.Set(glow, "shotTime", new System.Collections.Generic.List<float> { 0, 0.1f });
        SceneBuilder.Set(glow, "colorAnimation", AnimationCurve.Linear(0, 1, 1, 0));
        SceneBuilder.Set(glow, "scaleAnimation", AnimationCurve.Linear(0, 0, 1, 1));

        WarningController warning = SceneBuilder.Add("WarningController", typeof(WarningController)).GetComponent<WarningController>();
        SceneBuilder.Set(warning, "warning", SceneBuilder.Add("WarningController/Warning"));
        SceneBuilder.Set(warning, "icon", SceneBuilder.Add("WarningController/Warning/Icon", typeof(Image)).GetComponent<Image>());
        SceneBuilder.Set(warning, "sprites", SceneBuilder.Sprites("Sprites/UFO/Warning_", 2));
        // The warning starts hidden.
        SceneBuilder.Find("WarningController/Warning").SetActive(false);
    }

    static GameObject TapEffectPrefab(string name)
    {
        GameObject go = new GameObject(name, typeof(SpriteRenderer));
        SceneBuilder.Add(go, "Text", typeof(TextMesh));
        return go;
    }
    #endregion

    #region UFO
    static void BuildUFO()
    {
        UFO ufo = SceneBuilder.Add("UFO", typeof(UFO)).GetComponent<UFO>();
        GameObject body = SceneBuilder.Add("UFO/UfoTransform", typeof(BoxCollider), typeof(Button));
        // The saucer is tapped through its collider; the scene's button calls OnClick.
        body.GetComponent<Button>().onClick.AddListener(ufo.OnClick);
        SceneBuilder.Set(ufo, "ufoTransform", body.transform);
        // The collider and the button share the UfoTransform object.
        SceneBuilder.Set(ufo, "buttonDetect", body.GetComponent<BoxCollider>());
        SceneBuilder.Set(ufo, "ufoImage", SceneBuilder.Add("UFO/UfoTransform/UfoImage", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>());
        SceneBuilder.Set(ufo, "explode", SceneBuilder.Add("UFO/UfoTransform/Explode"));
        SceneBuilder.Set(ufo, "glow", SceneBuilder.Add("UFO/UfoTransform/Glow"));
        SceneBuilder.Set(ufo, "ufoPictureObject", SceneBuilder.Add("UFO/UfoTransform/UfoImage/Picture", typeof(SpriteRenderer)));
        // Picture was added on the line above; Find fetches it again to pass its SpriteRenderer.
        SceneBuilder.Set(ufo, "ufoPicture", SceneBuilder.Find("UFO/UfoTransform/UfoImage/Picture").GetComponent<SpriteRenderer>());
        SceneBuilder.Set(ufo, "uiSprites", SceneBuilder.Sprites("Sprites/UFO/UFO_", 2));
        ufo.rewardIcons = SceneBuilder.Sprites("Sprites/UFO/Reward_", 6);
        // The saucer bobs up and down once a second; it flees ever faster.
        ufo.animationCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0));
        // With tangents of 0 at the start and 2 at the end, the flee curve runs from 0 to 1, flat
        // at first and steep at the finish.
        ufo.fleeCurve = new AnimationCurve(new Keyframe(0, 0, 0, 0), new Keyframe(1, 1, 2, 2));
        // The image, explosion and glow start hidden under the active UfoTransform.
        SceneBuilder.Find("UFO/UfoTransform/UfoImage").SetActive(false);
        SceneBuilder.Find("UFO/UfoTransform/Explode").SetActive(false);
        SceneBuilder.Find("UFO/UfoTransform/Glow").SetActive(false);
    }
    #endregion

    #region Fortune
    /// <summary>
    /// There are three disks, three images per symbol row, and eight disk icons.
    /// </summary>
    public const int FortuneDisks = 3;
    public const int FortuneSymbols = 3;
    public const int EventCardIcons = 8;

    static void BuildFortune()
    {
        Fortune fortune = SceneBuilder.Add("Fortune", typeof(Fortune)).GetComponent<Fortune>();
        // The fortune's disk icons are EventCardIcons, eight sprites.
        fortune.DiskIconSprite = SceneBuilder.Sprites("Sprites/Fortune/Disk_", EventCardIcons);

        // The fortune button: pressing it opens the popup and hides the button.
        GameObject button = SceneBuilder.Add("FortuneButton", typeof(Image), typeof(Button));
        button.GetComponent<Button>().onClick.AddListener(fortune.OnPressed);
        // Listeners run in the order they were added: OnPressed first, then the button hides
        // itself.
        button.GetComponent<Button>().onClick.AddListener(() => button.SetActive(false));
        button.SetActive(false);
        fortune.FortuneButton = button;

        GameObject popupObject = SceneBuilder.Add("FortunePopUp", typeof(RectTransform), typeof(FortunePopUp), typeof(Animation));
        FortunePopUp popup = popupObject.GetComponent<FortunePopUp>();
        fortune.FortunePopUp = popupObject;
        popup.fortune = fortune;

        // Its opening clip fades it in, then starts the symbols and lets the disks be drawn.
        Animation animation = popupObject.GetComponent<Animation>();
        // FadeIn fires at 0 and PlaySymbolAnimation at 0.5, the end of the clip.
        animation.AddClip("FortunePopUp_Open", 0.5f, new AnimationEvent(0, "FadeIn"), new AnimationEvent(0.5f, "PlaySymbolAnimation"));
        // The opening clip is made the Animation's default clip.
        animation.clip = animation.GetClip("FortunePopUp_Open");
        // Each per-disk array has FortuneDisks entries, filled by index in the loop below.
        popup.SuccesClick = new AnimationClip[FortuneDisks];
        popup.LuckyCookie = new CanvasGroup[FortuneDisks];
        popup.LuckyCookie_Symbol = new GameObject[FortuneDisks];
        popup.CD_Trans = new RectTransform[FortuneDisks];
        popup.DiskIconImage = new Image[FortuneDisks];
        for (int i = 0; i < FortuneDisks; i++)
        {
            // This creates one success clip per disk, Success0 to Success2, each 0.5 long, at the
            // matching index of SuccesClick.
            animation.AddClip("FortunePopUp_Success" + i, 0.5f);
            popup.SuccesClick[i] = animation.GetClip("FortunePopUp_Success" + i);

            GameObject disk = SceneBuilder.Add("FortunePopUp/Disk" + i, typeof(RectTransform), typeof(CanvasGroup), typeof(FortunePopUpEventListener));
            FortunePopUpEventListener listener = disk.GetComponent<FortunePopUpEventListener>();
            // Each disk's listener carries its index 0, 1 or 2, which matches its place in the
            // arrays.
            listener.Index = i;
            listener.nowButton = NowButton.FortunePopUp;
            popup.LuckyCookie[i] = disk.GetComponent<CanvasGroup>();
            popup.CD_Trans[i] = disk.GetComponent<RectTransform>();
            // Disks rest at the popup's starting point (the lower bound of the drag).
            popup.CD_Trans[i].anchoredPosition = new Vector2(50, 50);
            popup.DiskIconImage[i] = SceneBuilder.Add("FortunePopUp/Disk" + i + "/Icon", typeof(Image)).GetComponent<Image>();
            popup.LuckyCookie_Symbol[i] = SceneBuilder.Add("FortunePopUp/Disk" + i + "/Symbol");
        }
        // There are three rows, Symbols1 to Symbols3, each holding FortuneSymbols images named
        // Symbol0 to Symbol2.
        popup.FortuneSymbol1 = Images("FortunePopUp/Symbols1/Symbol", FortuneSymbols);
        popup.FortuneSymbol2 = Images("FortunePopUp/Symbols2/Symbol", FortuneSymbols);
        popup.FortuneSymbol3 = Images("FortunePopUp/Symbols3/Symbol", FortuneSymbols);
        popup.titleTransform = TextObject("FortunePopUp/Title");
        popup.contentTransform = TextObject("FortunePopUp/Content");
        popup.DiskGlow = SceneBuilder.Add("FortunePopUp/DiskGlow", typeof(Image)).GetComponent<Image>();

        // Okay takes the effect; Free doubles (or skips) after a video; Money does it for 2 gems.
        Button okay = SceneBuilder.Add("FortunePopUp/OkayButton", typeof(Image), typeof(Button)).GetComponent<Button>();
        okay.onClick.AddListener(popup.Okay);
        Button free = SceneBuilder.Add("FortunePopUp/FreeButton", typeof(Image), typeof(Button)).GetComponent<Button>();
        free.onClick.AddListener(popup.Free);
        // DoubleForFree is the free button's own object.
        popup.DoubleForFree = free.gameObject;
        popup.doubleOrSkipForFreeTransform = TextObject("FortunePopUp/FreeButton/Text");
        Button money = SceneBuilder.Add("FortunePopUp/MoneyButton", typeof(Image), typeof(Button)).GetComponent<Button>();
        money.onClick.AddListener(popup.Money);
        popup.payForDoubleOrSkipTransform = TextObject("FortunePopUp/MoneyButton/Text");
        // The popup starts hidden; Fortune reaches it through its FortunePopUp field.
        popupObject.SetActive(false);
    }
    #endregion

    #region Casino
    public const int JukeBoxes = 3;
    public const int SpinIcons = 6;
    // Inside the menu's Casino page, which MenuController.SwitchMenu opens.
    const string CasinoPage = "MenuController/Pages/Casino/CasinoView";

    static void BuildCasino()
    {
        CasinoView casino = SceneBuilder.Add(CasinoPage, typeof(CasinoView)).GetComponent<CasinoView>();
        // This loads the jukebox popup registered under Popups/JukeBox.
        SceneBuilder.Set(casino, "jukeBoxPopup", Resources.Load("Popups/JukeBox") as GameObject);
        SceneBuilder.Add(CasinoPage + "/JukeBoxButton", typeof(Image), typeof(Button)).GetComponent<Button>().onClick.AddListener(casino.OpenJukeBox);
        SceneBuilder.Add(CasinoPage + "/PremiumJukeBoxButton", typeof(Image), typeof(Button)).GetComponent<Button>().onClick.AddListener(casino.OpenPremiumJukeBox);
    }

    /// <summary>The jukebox popup: three boxes (free, standard, premium), each with its Animator, disk and pressable area.</summary>
    static GameObject JukeBoxPrefab()
    {
        GameObject go = new GameObject("JukeBox", typeof(RectTransform));
        JukeBox jukeBox = go.AddComponent<JukeBox>();
        jukeBox.JukeBoxObject = new GameObject[JukeBoxes];
        jukeBox.JukeBoxDetectArea = new GameObject[JukeBoxes];
        jukeBox.DiskIconImage = new Image[JukeBoxes];
        jukeBox.Anim = new Animator[JukeBoxes];
        jukeBox.BoxRandom = new JukeBoxRandom[JukeBoxes];
        // There are four disk sprites, and this same array is handed to each box's JukeBoxRandom
        // below.
        jukeBox.DiskIconSprite = SceneBuilder.Sprites("Sprites/JukeBox/Disk_", 4);
        jukeBox.FreeSpin = SceneBuilder.Sprites("Sprites/JukeBox/FreeSpin_", SpinIcons);
        jukeBox.PremiumSpin = SceneBuilder.Sprites("Sprites/JukeBox/PremiumSpin_", SpinIcons);
        for (int i = 0; i < JukeBoxes; i++)
        {
            // i + 1 gives the prefixes Animation_jukebox01 to Animation_jukebox03 for the three
            // boxes' states.
            string prefix = "Animation_jukebox0" + (i + 1);
            GameObject box = SceneBuilder.Add(go, "JukeBox" + i, typeof(RectTransform));
            Animator animator = box.AddComponent<Animator>();
            animator.AddState(prefix + "_idle", 1f);
            animator.AddState(prefix + "_draw", 1f);
            // While drawing, the side disks change, then the drawn one shows.
            animator.AddState(prefix + "_drawing", 1f, new AnimationEvent(0.2f, "RandomDiskIcon"),
                new AnimationEvent(0.5f, "RandomLastDiskIcon"), new AnimationEvent(0.9f, "AssignChooseDiskIcon"));
            animator.AddState(prefix + "_reward", 0.5f);
            JukeBoxRandom random = box.AddComponent<JukeBoxRandom>();
            random.DiskIconSprite = jukeBox.DiskIconSprite;
            random.DiskIconImage = SceneBuilder.Add(box, "SideDisk", typeof(Image)).GetComponent<Image>();
            jukeBox.DiskIconImage[i] = SceneBuilder.Add(box, "Disk", typeof(Image)).GetComponent<Image>();
            jukeBox.Anim[i] = animator;
            jukeBox.BoxRandom[i] = random;
            jukeBox.JukeBoxObject[i] = box;
            // Each box starts inactive, as does its detect area below.
            box.SetActive(false);

            // Each box has a matching detect area under the root, holding an Image and a listener,
            // with a hidden Shadow child.
            GameObject area = SceneBuilder.Add(go, "DetectArea" + i, typeof(RectTransform), typeof(Image), typeof(JukeBoxEventListener));
            JukeBoxEventListener listener = area.GetComponent<JukeBoxEventListener>();
            // Every area's listener points back at the one JukeBox.
            listener.juke = jukeBox;
            listener.shadow = SceneBuilder.Add(area, "Shadow", typeof(Image));
            listener.shadow.SetActive(false);
            jukeBox.JukeBoxDetectArea[i] = area;
            area.SetActive(false);
        }
        GameObject close = SceneBuilder.Add(go, "CloseButton", typeof(Image), typeof(Button));
        close.GetComponent<Button>().onClick.AddListener(jukeBox.CloseThisPopup);
        GameObject rewardList = SceneBuilder.Add(go, "RewardListButton", typeof(Image), typeof(Button));
        rewardList.GetComponent<Button>().onClick.AddListener(jukeBox.OpenRewardList);
        // DetectArea holds the close button and the reward list button, in that order.
        jukeBox.DetectArea = new[] { close, rewardList };
        jukeBox.GemText = SceneBuilder.Add(go, "GemText", typeof(Text)).GetComponent<Text>();
        // PremiumSpinPriceTag is set by name, while the other fields are assigned directly.
        SceneBuilder.Set(jukeBox, "PremiumSpinPriceTag", SceneBuilder.Add(go, "PremiumSpinPriceTag", typeof(Text)).GetComponent<Text>());
        return go;
    }
    #endregion

    #region Helpers
    static Image[] Images(string path, int count)
    {
        Image[] images = new Image[count];
        for (int i = 0; i < count; i++)
            images[i] = SceneBuilder.Add(path + i, typeof(Image)).GetComponent<Image>();
        return images;
    }

    static RectTransform TextObject(string path)
    {
        // This returns the RectTransform of a new object that also carries a Text.
        return SceneBuilder.Add(path, typeof(RectTransform), typeof(Text)).GetComponent<RectTransform>();
    }
    #endregion
}
