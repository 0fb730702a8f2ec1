using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The game's two scenes and its prefabs as builders: the objects and components the scripts look
/// up, the way the editor's scene files would hold them, with blank art.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        SceneManager.RegisterScene("InitScene", BuildInitScene);
        SceneManager.RegisterScene("InGame", BuildInGame);
        EconomyArea.RegisterPrefabs();
        UiArea.RegisterPrefabs();
        PlanetArea.RegisterPrefabs();
        MusicArea.RegisterPrefabs();
        ServicesArea.RegisterPrefabs();
        BossArea.RegisterPrefabs();
    }

    static void BuildInitScene()
    {
        SceneBuilder.AutoWire(SceneBuilder.Add("Loading", typeof(Loading)));
    }

    static void BuildInGame()
    {
        // The scene controllers, each on its own root object named after it.
        Type[] controllers =
        {
            typeof(CalviNor.QueueSystem), typeof(GameController), typeof(DataCenter), typeof(TaskController),
            typeof(EncounterController), typeof(GameStartController), typeof(PlanetController),
            typeof(ScrollInput), typeof(MainUIController), typeof(MenuController), typeof(CountDownController),
            typeof(GPGSController), typeof(PluginWrapper), typeof(GameAchievement), typeof(InformationBarController),
            typeof(BonusEffectController), typeof(BossFightController), typeof(BossFightEffectController),
            typeof(BossFightUIController), typeof(RelativePoints),
            typeof(AssetBundleHandler), typeof(MusicIdentify), typeof(NotifyUser),
            typeof(SpriteDictionary), typeof(GameInfoController), typeof(EasterEggHandler),
        };
        foreach (Type type in controllers)
            SceneBuilder.Add(type.Name, type);
        // The achievement page's tab strip, which the pattern tutorial finds by name under the canvas.
        SceneBuilder.Add("MainUIController/MainCanvas/Toggles", typeof(AchievementViewSwitcher));

        EconomyArea.BuildInGame();
        UiArea.BuildInGame();
        PlanetArea.BuildInGame();
        MusicArea.BuildInGame();
        ServicesArea.BuildInGame();
        BossArea.BuildInGame();

        foreach (GameObject root in EngineLoop.RootObjects)
            SceneBuilder.AutoWire(root);
    }
}
