/*
 * Builds the economy's scene objects and registers its two prefab factories. BuildInGame adds the
 * tap controller with three tap points, the timer and the sound manager, and the countdown bars
 * with their texts. It also adds the stat texts that reuse two of those texts, and the
 * base-upgrade and investment pages of the menu. RegisterPrefabs supplies the upgrade icons and
 * the offline bonus popup. BuildInGame loads that popup through the shared OfflineBonusPrefab
 * path, so it relies on the registration having run.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The Economy area's objects in the InGame scene and its prefabs, plainest form (blank art).</summary>
public static class EconomyArea
{
    /// <summary>
    /// The registration below and the load in BuildInGame both use this constant, so their paths
    /// cannot drift apart.
    /// </summary>
    public const string OfflineBonusPrefab = "Popups/OfflineBonus";
    // Inside the menu's Investment and BaseUpgrade pages, which MenuController.SwitchMenu opens.
    const string InvestmentPage = "MenuController/Pages/Investment/InvestmentView";
    const string BaseUpgradePage = "MenuController/Pages/BaseUpgrade/BaseUpgradeView";

    public static void BuildInGame()
    {
        // Tap points: left, middle and right of the screen.
        GameObject action = SceneBuilder.Add("ActionController", typeof(ActionController));
        Transform[] tapPoints = new Transform[3];
        for (int i = 0; i < 3; i++)
        {
            tapPoints[i] = SceneBuilder.Add("ActionController/TapPoint" + i).transform;
            // x = i - 1 puts TapPoint0 at -1, TapPoint1 at 0 and TapPoint2 at 1 on the x axis.
            tapPoints[i].position = new Vector3(i - 1, 0, 0);
        }
        SceneBuilder.Set(action.GetComponent<ActionController>(), "tapPoints", tapPoints);
        SceneBuilder.Set(action.GetComponent<ActionController>(), "offlineBonusPrefab", Resources.Load<GameObject>(OfflineBonusPrefab));

        // Not "Timer": the boss fight's UI has an object of that name that GameObject.Find looks for.
        SceneBuilder.Add("GameTimer", typeof(Timer));
        SceneBuilder.Add("SoundManager", typeof(SoundManager));

        // Bar 0 the investment boost, bars 1 to 4 the tap boost.
        CountDownController countDown = SceneBuilder.Add("CountDownController", typeof(CountDownController)).GetComponent<CountDownController>();
        RectTransform[] bars = new RectTransform[5];
        AnimationCurve[] inCurves = new AnimationCurve[5];
        AnimationCurve[] outCurves = new AnimationCurve[5];
        for (int i = 0; i < 5; i++)
        {
            bars[i] = SceneBuilder.Add("CountDownController/Bar" + i, typeof(RectTransform)).GetComponent<RectTransform>();
            // Each bar gets its own linear 0-to-1 curve for coming in and for going out; the curve
            // arrays line up with bars by index.
            inCurves[i] = AnimationCurve.Linear(0, 0, 1, 1);
            outCurves[i] = AnimationCurve.Linear(0, 0, 1, 1);
        }
        SceneBuilder.Set(countDown, "barTransforms", bars);
        SceneBuilder.Set(countDown, "inBarCurve", inCurves);
        SceneBuilder.Set(countDown, "outBarCurve", outCurves);
        // Bar0 holds the investment text; Bar1 and Bar2 hold the tap boost's description and
        // count.
        SceneBuilder.Set(countDown, "investmentText", SceneBuilder.Add("CountDownController/Bar0/Text", typeof(Text)).GetComponent<Text>());
        SceneBuilder.Set(countDown, "tapDescText", SceneBuilder.Add("CountDownController/Bar1/Text", typeof(Text)).GetComponent<Text>());
        SceneBuilder.Set(countDown, "tapCountText", SceneBuilder.Add("CountDownController/Bar2/Text", typeof(Text)).GetComponent<Text>());

        // The tap boost's stat texts are those of its bars; their parent plays the boost's end.
        BonusStatTextsController stats = SceneBuilder.Add("BonusStatTexts", typeof(BonusStatTextsController)).GetComponent<BonusStatTextsController>();
        stats.Parent = countDown.gameObject;
        // The end clip, of length 2, sits on the countdown object, which is also the stat texts'
        // Parent.
        countDown.gameObject.AddComponent<Animation>().AddClip("Animation_TapBonusEffect_End", 2f);
        // Find returns the two texts just created under Bar1 and Bar2, so these lines must come
        // after them.
        SceneBuilder.Set(stats, "texts", new Text[] {
            SceneBuilder.Find("CountDownController/Bar1/Text").GetComponent<Text>(),
            SceneBuilder.Find("CountDownController/Bar2/Text").GetComponent<Text>() });

        // Row 0 the miner, row 1 the offline container.
        BaseUpgradeView upgradeView = SceneBuilder.Add(BaseUpgradePage, typeof(BaseUpgradeView)).GetComponent<BaseUpgradeView>();
        SceneBuilder.Set(upgradeView, "cellList", new List<UpgradeCell> {
            SceneBuilder.Add(BaseUpgradePage + "/Miner", typeof(UpgradeCell)).GetComponent<UpgradeCell>(),
            SceneBuilder.Add(BaseUpgradePage + "/OfflineContainer", typeof(UpgradeCell)).GetComponent<UpgradeCell>() });

        InvestmentView investmentView = SceneBuilder.Add(InvestmentPage, typeof(InvestmentView)).GetComponent<InvestmentView>();
        List<InvestmentCell> cells = new List<InvestmentCell>();
        // There is one cell per building id from 1 to GameSetting.MaxBuildingCount, named
        // Investment1 onward and listed in id order.
        for (int id = 1; id <= GameSetting.MaxBuildingCount; id++)
            cells.Add(SceneBuilder.Add(InvestmentPage + "/Investment" + id, typeof(InvestmentCell)).GetComponent<InvestmentCell>());
        SceneBuilder.Set(investmentView, "cellList", cells);
        // The reset button calls the view's OnClickResetPlanet and is also stored in its
        // resetPlanetButton field.
        GameObject resetButton = SceneBuilder.Add(InvestmentPage + "/ResetPlanet", typeof(Image), typeof(Button));
        resetButton.GetComponent<Button>().onClick.AddListener(investmentView.OnClickResetPlanet);
        SceneBuilder.Set(investmentView, "resetPlanetButton", resetButton);
    }

    public static void RegisterPrefabs()
    {
        Resources.RegisterPrefab("TableViewImages/BaseUpgradeViewImages", delegate
        {
            GameObject images = new GameObject("BaseUpgradeViewImages");
            List<Sprite> sprites = new List<Sprite>();
            // Levels 0 to 4 give five miner icons at indices 0 to 4; the offline container's icon
            // comes last, at index 5.
            for (int level = 0; level <= 4; level++)
                sprites.Add(NamedSprite("icon_miner_" + level));
            sprites.Add(NamedSprite("icon_offline_container"));
            SceneBuilder.Set(images.AddComponent<SpriteReference>(), "sprites", sprites.ToArray());
            return images;
        });

        // Collecting closes the popup, which runs the claim's collect (its dismiss action).
        Resources.RegisterPrefab(OfflineBonusPrefab, delegate
        {
            GameObject popup = new GameObject("OfflineBonus");
            OfflineBonus offlineBonus = popup.AddComponent<OfflineBonus>();
            GameObject collect = SceneBuilder.Add(popup, "Button_Collect", typeof(RectTransform), typeof(Image), typeof(Button));
            offlineBonus.Button_Collect = collect.GetComponent<RectTransform>();
            // The same collect button is assigned to Button_Collect and wired to
            // CollectOfflineBonus.
            collect.GetComponent<Button>().onClick.AddListener(offlineBonus.CollectOfflineBonus);
            SceneBuilder.AutoWire(popup);
            return popup;
        });
    }

    static Sprite NamedSprite(string name)
    {
        // Each icon is loaded from TableViewImages, and its name is set to the bare name without
        // the folder.
        Sprite sprite = Resources.Load<Sprite>("TableViewImages/" + name);
        sprite.name = name;
        return sprite;
    }
}
