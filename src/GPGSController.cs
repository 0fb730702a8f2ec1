/*
 * Connects the game to Google Play Games. It configures and activates the platform once, signs the
 * user in on demand and then runs one of four actions: leaderboard UI, achievements UI, cloud save
 * or cloud load. Cloud load and save are chains of callbacks (select or open the snapshot, then
 * read or commit bytes), and each outcome is reported to PGCloudSavedGameManager.Instance. Failed
 * achievement posts are flagged in GameSave for LaterPostAchievement to retry. A leaderboard post
 * is sent only when its score beats the last one accepted. The object survives scene loads and is
 * reachable through the static Instance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;

using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi.SavedGame;

using CalviNor;

public class GPGSController : MonoBehaviour
{
  public const string ICouldSaveName = "GroovePlanet";

  /// <summary>
  /// Static, so PlayGamesPlatform.Activate runs at most once per process even when InitGameService
  /// is called again from elsewhere.
  /// </summary>
  static bool isInitialized = false;

  public static GPGSController Instance = null;

  Texture2D savedImage;

  void Awake()
  {
    Instance = this;
    DontDestroyOnLoad(this);
  }

  void Start()
  {
    PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
      .EnableSavedGames()
      .Build();

    PlayGamesPlatform.InitializeInstance(config);

    InitGameService();

    // This retry list is built only here, from the saved flags. PostAchievement later changes
    // those flags but not this list.
    for (int i = 0; i < liveAchievementList.Length; i++)
    {
      if (GameSave.CheckRequiredPostAchievement(liveAchievementList[i]))
        requiredPostAchievement.Add(liveAchievementList[i]);
    }
  }

  public static void InitGameService()
  {
    if (!isInitialized)
    {
      PlayGamesPlatform.DebugLogEnabled = true;
      PlayGamesPlatform.Activate();
      isInitialized = true;
    }
  }

  public bool Authenticated
  {
    get { return Social.Active.localUser.authenticated; }
  }

  public void LoginInWithAction(GPGSAction action)
  {
    LoginInWithAction((int)action);
  }

  /// <summary>
  /// Lets a UI event pass the enum value as an int. If the user is not signed in, it authenticates
  /// first and runs the action only on success. On failure, save and load requests are reported to
  /// the cloud save manager, and other actions are only logged.
  /// </summary>
  public void LoginInWithAction(int index)
  {
    if (!Social.localUser.authenticated)
    {
      Social.localUser.Authenticate((bool success) =>
      {
        if (success)
        {
          ExecuteAction((GPGSAction)index);
        }
        else
        {
          GPGSAction _action = (GPGSAction)index;
          if (_action == GPGSAction.LoadSave || _action == GPGSAction.SaveGame)
            PGCloudSavedGameManager.Instance.PlayerNotAuthenticated("Failed to Login Social");
          Debug.Log("Failed to Login Social");
        }
      });
    }
    else
    {
      ExecuteAction((GPGSAction)index);
    }
  }

  /// <summary>
  /// Values outside the four handled actions do nothing.
  /// </summary>
  void ExecuteAction(GPGSAction action)
  {
    switch (action)
    {
      case GPGSAction.Leaderboard:
        Social.ShowLeaderboardUI();
        break;
      case GPGSAction.Achievement:
        Social.ShowAchievementsUI();
        break;
      case GPGSAction.SaveGame:
        SaveToCloud(ICouldSaveName);
        break;
      case GPGSAction.LoadSave:
        ShowSelectUI();
        break;
    }
  }

  /// <summary>
  /// logout from game service
  /// </summary>
  public void LogoutGameService()
  {
    Debug.Log("signing out from Game Service");
    ((PlayGamesPlatform)Social.Active).SignOut();
  }

  /// <summary>
  /// The achievement ids that PostAchievement(int) can map to platform codes. Any other id passed
  /// there does nothing.
  /// </summary>
  int[] liveAchievementList = { 26, 27, 28, 32, 33, 34 }; 
  /// <summary>
  /// Each case reports a progress of 100 for its achievement code and passes the numeric id along
  /// so that GameSave can track whether the post still needs a retry.
  /// </summary>
  public void PostAchievement(int id)
  {
    switch (id)
    {
      case 26:
        PostAchievement(GameAchievement.maxBaseStation, 100, id);
        break;
      case 27:
        PostAchievement(GameAchievement.Tap2m, 100, id);
        break;
      case 28:
        PostAchievement(GameAchievement.TapFast, 100, id);
        break;
      case 32:
        Instance.PostAchievement(GameAchievement.BuildingLevel11, 100, id);
        break;
      case 33:
        Instance.PostAchievement(GameAchievement.UFO2000, 100, id);
        break;
      case 34:
        Instance.PostAchievement(GameAchievement.resetGame, 100, id);
        break;
    }
  }

  List<int> requiredPostAchievement = new List<int>();
	/// <summary>
	/// Reposts every id in the list. The results update the GameSave flags through
	/// PostAchievement(string, int, int). GameAchievement calls this every 60 seconds.
	/// </summary>
	public void LaterPostAchievement(){
    for (int i = 0; i < requiredPostAchievement.Count; i++)
    {
      Debug.Log("Retry Post Achievement : ID " + requiredPostAchievement[i]);
      PostAchievement(requiredPostAchievement[i]);
    }
  }

  /// <summary>
  /// When the user is not signed in, or the report fails, the id is flagged in GameSave for a later
  /// retry, and a successful report clears the flag.
  /// </summary>
  public void PostAchievement(string code, int score, int id)
  {
    if (Social.localUser.authenticated)
    {
      Social.ReportProgress(code, score, (bool success) =>
      {
        if (success)
        {
          GameSave.SetRequiredPostAchievementStatus(id, false);
        }
        else
        {
          GameSave.SetRequiredPostAchievementStatus(id, true);
        }
      });
    }
    else
    {
      GameSave.SetRequiredPostAchievementStatus(id, true);
    }
  }

  /// <summary>
  /// Best score accepted per leaderboard code in this session. It is held only in memory, so it
  /// starts empty after every restart.
  /// </summary>
  Dictionary<string, int> leaderBoardPostHistory = new Dictionary<string, int>();
  /// <summary>
  /// Posts only when the user is signed in and the score is higher than the last accepted one for
  /// that code, or no score has been accepted yet. History changes only in the success callback, so
  /// a failed post is sent again on the next call. For example, once 500 succeeds, 500 is skipped
  /// and 501 is sent.
  /// </summary>
  public void PostLeaderBoard(string code, int score)
  {
    if (!leaderBoardPostHistory.ContainsKey(code) || leaderBoardPostHistory[code] < score)
    {
      if (Social.localUser.authenticated)
        Social.ReportScore(score, code, (success) =>
        {
          if (success)
          {
            Debug.Log("report score success,code: " + code + " score: " + score);
            leaderBoardPostHistory[code] = score;
          }
          else
          {
            Debug.Log("report score failed");
          }
        });
    }
  }

  void ShowSelectUI()
  {
    Debug.Log("#Cloud: load save from cloud");

    ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
    // Opens the snapshot picker with a localized title, at most 4 saves listed, no create-new
    // entry and deletion allowed.
    savedGameClient.ShowSelectSavedGameUI(Localization.Get("txt_select_cloud_save"), 4, false, true, OnCloudSaveSelected);
  }

  /// <summary>
  /// Loading, step 2: the chosen snapshot is opened, and on conflict the version with the longest
  /// playtime is kept. Closing the picker is reported as a cancel, and any other status is reported
  /// as a failure.
  /// </summary>
  public void OnCloudSaveSelected(SelectUIStatus status, ISavedGameMetadata game)
  {
    if (status == SelectUIStatus.SavedGameSelected)
    {
      ((PlayGamesPlatform)Social.Active).SavedGame.OpenWithAutomaticConflictResolution(
      game.Filename,
      DataSource.ReadCacheOrNetwork,
      ConflictResolutionStrategy.UseLongestPlaytime,
      OnCloudSaveOpened);
    }
    else
    {
      if (status == SelectUIStatus.UserClosedUI)
        PGCloudSavedGameManager.Instance.FetchSavedGamesDidCancel(status.ToString());
      else
        PGCloudSavedGameManager.Instance.FetchSavedGamesDidFail(status.ToString());
      Debug.LogWarning("#Cloud: Error selecting save game: " + status);
    }
  }

  /// <summary>
  /// Loading, step 3: reads the opened snapshot's bytes.
  /// </summary>
  public void OnCloudSaveOpened(SavedGameRequestStatus status, ISavedGameMetadata game)
  {
    if (status == SavedGameRequestStatus.Success)
    {
      ((PlayGamesPlatform)Social.Active).SavedGame.ReadBinaryData(game, OnCloudSaveRead);
    }
    else
    {
      PGCloudSavedGameManager.Instance.FetchSavedGamesDidFail(status.ToString());
      Debug.LogWarning("#Cloud: Error opening game: " + status);
    }
  }

  /// <summary>
  /// Final loading step: the bytes are decoded as ASCII text and handed to the cloud save manager,
  /// and any byte above 127 becomes '?'.
  /// </summary>
  public void OnCloudSaveRead(SavedGameRequestStatus status, byte[] data)
  {
    if (status == SavedGameRequestStatus.Success)
    {
      PGCloudSavedGameManager.Instance.FetchSavedGamesDidSuccess(Encoding.ASCII.GetString(data));
    }
    else
    {
      PGCloudSavedGameManager.Instance.FetchSavedGamesDidFail(status.ToString());
      Debug.LogWarning("#Cloud: Error reading game: " + status);
    }
  }

  /// <summary>
  /// Saving always opens the one snapshot named ICouldSaveName, keeps the longest playtime on
  /// conflict and continues in OnCloudSaveChecked.
  /// </summary>
  void SaveToCloud(string filename)
  {
    ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;

    savedGameClient.OpenWithAutomaticConflictResolution(
      filename,
      DataSource.ReadCacheOrNetwork,
      ConflictResolutionStrategy.UseLongestPlaytime,
      OnCloudSaveChecked);
  }

  public void OnCloudSaveChecked(SavedGameRequestStatus status, ISavedGameMetadata game)
  {
    if (status == SavedGameRequestStatus.Success)
    {
      // Playtime is built as TimeSpan(days, 0, 0, seconds) from the GameSave totals, so 2 days and
      // 3700 seconds gives 2.01:01:40.
      SaveGame(game, PGCloudSavedGameManager.Instance.GetGameSave(), new TimeSpan(GameSave.TotalGameDayTime, 0, 0, GameSave.TotalGameSecondTime));
    }
    else
    {
      PGCloudSavedGameManager.Instance.SaveGameDataDidFail(status.ToString());
      Debug.LogWarning("#Cloud: Error saving game: " + status);
    }
  }

  /// <summary>
  /// The description gets the localized text plus the current local date and time. A cover image is
  /// attached only after CaptureScreenshot has filled savedImage.
  /// </summary>
  void SaveGame(ISavedGameMetadata game, byte[] savedData, TimeSpan totalPlaytime)
  {
    ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;

    SavedGameMetadataUpdate.Builder builder;
    builder = new SavedGameMetadataUpdate.Builder();
    builder = builder
      .WithUpdatedPlayedTime(totalPlaytime)
      .WithUpdatedDescription(Localization.Get("txt_cloud_updated_description") + " " + System.DateTime.Now);

    if (savedImage != null)
    {
      byte[] pngData = savedImage.EncodeToPNG();
      builder = builder.WithUpdatedPngCoverImage(pngData);
    }

    SavedGameMetadataUpdate updatedMetadata = builder.Build();
    savedGameClient.CommitUpdate(game, updatedMetadata, savedData, OnCloudSaveWritten);
  }

  /// <summary>
  /// On success, the snapshot's last-modified timestamp is passed on as text.
  /// </summary>
  public void OnCloudSaveWritten(SavedGameRequestStatus status, ISavedGameMetadata game)
  {
    if (status == SavedGameRequestStatus.Success)
    {
      PGCloudSavedGameManager.Instance.SaveGameDataDidSuccess(game.LastModifiedTimestamp.ToString());
      Debug.Log("#Cloud: Saved in cloud");
    }
    else
    {
      PGCloudSavedGameManager.Instance.SaveGameDataDidFail(status.ToString());
      Debug.LogWarning("#Cloud: Error writting game: " + status);
    }
  }

  /// <summary>
  /// Destroys the previous texture before creating a new one so repeated captures do not pile up
  /// textures, then copies the full screen.
  /// </summary>
  public void CaptureScreenshot()
  {
    if (savedImage != null)
      Destroy(savedImage);
    savedImage = new Texture2D(Screen.width, Screen.height);

    savedImage.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
    savedImage.Apply();
    Debug.Log("#Cloud: Captured screen: " + savedImage);
  }
}
