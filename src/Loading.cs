using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Loading : MonoBehaviour {

    [SerializeField]
    private GameObject loadingText = null;

    /// <summary>
    /// The gpgs button. And also acts as a warning tag that the player has to press this if he wants to save his progress externally.
    /// (Playing without saving results in progress being lost at some point when data is clear or phone is changed.)
    /// </summary>
    [SerializeField]
    private GameObject GPGSButton = null;

    [SerializeField]
    private GameObject InvisibleEnterGameButton = null;

    /// <summary>
    /// The enter game.
    /// </summary>
    private IEnumerator enterGame = null;

    /// <summary>
    /// Static so the loaded assets stay referenced after the Single-mode scene load destroys this
    /// component.
    /// </summary>
    public static List<Object> PreloadedObjects = new List<Object>();

    /// <summary>
    /// Start this instance.
    /// </summary>
    private void Start() {
        // Set before anything else so GameController can tell this scene has been entered.
        GameController.IsLoadedScene = true;

        // Runs before the scene load starts, so the needed building assets are already in memory
        // when InGame opens.
        Preload();

        // Starts the load with the entry buttons hidden, so a press cannot start a second one.
        SwitchScene();

        // Statics are per closed generic type, so each BaseFileManager type argument gets its own
        // log tag.
        CalviNor.BaseFileManager<string>.LogTag = "[FileManager]";
        CalviNor.BaseFileManager<List<PGMusic.Chord>>.LogTag = "[ChordFileManager]";
        CalviNor.BaseFileManager<Dictionary<string, int>>.LogTag = "[SongCooldownFileManager]";
    }

    /// <summary>
    /// Logins the and switch scene.
    /// </summary>
    public void LoginAndSwitchScene() {
        UnityEngine.Social.localUser.Authenticate((bool success) => {
            // The scene switches only on successful sign-in. On failure the buttons stay visible,
            // so the player can retry.
            if(success) {
                SwitchScene();
            }
        });
    }

    /// <summary>
    /// Switchs the scene.
    /// </summary>
    public void SwitchScene() {
        // Hides the entry buttons first so the player cannot start a second scene load.
        InvisibleEnterGameButton.gameObject.SetActive(false);
        loadingText.gameObject.SetActive(true);
        GPGSButton.gameObject.SetActive(false);

        enterGame = SwitchToInGameScene();
        StartCoroutine(enterGame);
    }

    /// <summary>
    /// Switchs to in game scene.
    /// </summary>
    /// <returns>The to in game scene.</returns>
    private IEnumerator SwitchToInGameScene() {
        // Single mode unloads this scene. Once it is gone, this coroutine stops with it.
        AsyncOperation async = SceneManager.LoadSceneAsync("InGame", LoadSceneMode.Single);
        yield return async;

        Debug.Log("Loading complete");
    }

    private void Preload() {
        /* Preload the base building and the first tier, then every tier the player has invested in.
         */
        PreloadedObjects.Add(Resources.Load("Buildings/Tier_0_" + (GameSave.BaseBuildingLevel + 1)));
        PreloadedObjects.Add(Resources.Load("Buildings/Tier_1"));

        // Starts at 2 because tiers 0 and 1 are loaded above. Later tiers load only if the player
        // has invested more than zero in them.
        for (int i = 2; i < GameSave.AvailableBuildingCount; i++) {
            if (GameSave.GetInvestmentAmountByKey(i) > 0) {
                PreloadedObjects.Add(Resources.Load("Buildings/Tier_" + i));
            }
        }
    }
}
