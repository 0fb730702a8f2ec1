/*
 * Boots the game scene. Awake turns off multi-touch, loads InitScene while the static
 * IsLoadedScene flag is false, and deletes the saved GAME_CASH key on a reset. Start first records
 * whether the saved version code differs from GameSetting.Version. It then queues five singleton
 * controllers on QueueSystem and runs them, and chooses between the tutorial and the normal start.
 * Last, it asks Google Play Games to authenticate and only logs whether that succeeded.
 */
using UnityEngine;
using System.Xml.Serialization;
using CalviNor;
using GooglePlayGames;
using System;

public class GameController : MonoBehaviour
{
    public static bool IsLoadedScene = false;
    public static bool IsGameVersionChanged;
    public static bool IsGameStart
    {
        get
        {
            return _IsGameStart;
        }
        set
        {
            _IsGameStart = value;
        }
    }
    private static bool _IsGameStart= false;

    void Awake()
    {
        Input.multiTouchEnabled = false;        
        // IsLoadedScene starts false and nothing in this class sets it, so InitScene is loaded
        // unless the flag was set true before Awake.
        if (!IsLoadedScene)
            UnityEngine.SceneManagement.SceneManager.LoadScene("InitScene");

        if (GameSave.IsResetGame)
            PlayerPrefs.DeleteKey("GAME_CASH");

    }

	// Use this for initialization
	void Start ()
	{    
        VersionCompensation();

        QueueSystem.AddWaitingQueue(DataCenter.Instance);
        QueueSystem.AddWaitingQueue(TaskController.Instance);
        QueueSystem.AddWaitingQueue(AchievementController.Instance);
        QueueSystem.AddWaitingQueue(SpineAnimationController.Instance);
        QueueSystem.AddWaitingQueue(EncounterController.Instance);

        QueueSystem.ExecuteQueues();
        Resources.UnloadUnusedAssets();

        StartGame();
        GooglePlayGames.PlayGamesPlatform.Instance.Authenticate((bool success) => {
            if (success)
            {
                Debug.Log("success");
            }
            else
            {
                Debug.Log("failed");
            }
        }, true);
    }

    static System.Action<bool> adc;

    void StartGame()
    {
        Canvas.ForceUpdateCanvases();

        // A value of -1 marks a save with no last-active time; it is replaced with the current
        // time so the saved value is not left at -1 after startup.
        if (GameSave.LastActiveTime == -1)
            GameSave.LastActiveTime = Timer.CurrentTime;
        
        // There are three outcomes: a tutorial that never began starts with the loading music and
        // the main UI hidden; a tutorial already begun is marked finished and goes straight to the
        // normal game; a reset game restarts the tutorial without those extra steps.
        if (GameSave.IsTutorial)
        {
            if (!GameSave.IsTutorialStarted)
            {
                SoundManager.Instance.Play("loadingBGM", true);
                GameStartController.Instance.HideMainUI();
                GameStartController.Instance.StartTutorial();
            }
            else
            {
                GameSave.IsTutorial = false;
                GameStartController.Instance.StartGame();
            }            
        }
        else if (GameSave.IsResetGame)
        {
            GameStartController.Instance.StartTutorial();
        }
        else
        {
            GameStartController.Instance.StartGame();
        }
    }    


    void VersionCompensation()
    {
        // During the tutorial the saved version is overwritten without touching
        // IsGameVersionChanged, so the flag keeps its prior value (false by default).
        if (GameSave.IsTutorial)
        {
            GameSave.VersionCode = GameSetting.Version;
        }
        else
        {
            IsGameVersionChanged = GameSave.VersionCode != GameSetting.Version;

            if (!GameSetting.Version.Equals(GameSave.VersionCode))
            {
                GameSave.VersionCode = GameSetting.Version;
            }
        }
    }
}
