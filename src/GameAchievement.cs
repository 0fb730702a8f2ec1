/*
 * Holds the platform codes for achievements and leaderboards and counts destroyed UFOs from
 * currency-change events. Every 60 seconds it pushes six GameSave totals to the leaderboards and
 * asks GPGSController to retry pending achievement posts. The public static strings are the codes
 * that GPGSController.PostAchievement maps its numeric ids to. It subscribes to ActionController
 * events while enabled and unsubscribes when disabled.
 */
using UnityEngine;
using CalviNor;

public class GameAchievement : MonoBehaviour
{
  public static string maxBaseStation = "YOUR_ACHIEVEMENT_ID_MAX_BASE_STATION"; // ID 26
  public static string Tap2m = "YOUR_ACHIEVEMENT_ID_TAP_2M"; // ID 27
  public static string TapFast = "YOUR_ACHIEVEMENT_ID_TAP_FAST"; // ID 28
  public static string BuildingLevel11 = "YOUR_ACHIEVEMENT_ID_BUILDING_LEVEL_11"; // ID 32
  public static string UFO2000 = "YOUR_ACHIEVEMENT_ID_UFO_2000"; // ID 33
  public static string resetGame = "YOUR_ACHIEVEMENT_ID_RESET_GAME"; // ID 34
  const string ufoCode = "YOUR_LEADERBOARD_ID_UFO";
  const string peopleCode = "YOUR_LEADERBOARD_ID_PEOPLE";
  const string tapCode = "YOUR_LEADERBOARD_ID_TAP";
  const string taskCode = "YOUR_LEADERBOARD_ID_TASK";
  const string comboCode = "YOUR_LEADERBOARD_ID_COMBO";
  const string bossCode = "Musici.BossesDefeated";

  public static GameAchievement Instance;

  void Awake()
  {
    Instance = this;
  }

  void Start()
  {
    // The first run comes after 60 seconds and then repeats every 60. InvokeRepeating finds the
    // method by name, so renaming ReportLeaderBoard breaks the timer.
    InvokeRepeating("ReportLeaderBoard", 60, 60);
  }

  void ReportLeaderBoard()
  {
    GPGSController.Instance.PostLeaderBoard(ufoCode, GameSave.DestroyedUFO);
    GPGSController.Instance.PostLeaderBoard(peopleCode, GameSave.TotalPeopleCount);
    GPGSController.Instance.PostLeaderBoard(bossCode, GameSave.BossDefeated);
    GPGSController.Instance.PostLeaderBoard(tapCode, GameSave.TotalTapCount);
    GPGSController.Instance.PostLeaderBoard(taskCode, GameSave.CompletedTask);
    GPGSController.Instance.PostLeaderBoard(comboCode, GameSave.MaxCombo);

		GPGSController.Instance.LaterPostAchievement();
  }

  void OnEnable()
  {
    ActionController.Instance.MainCurrencyChange += OnMainCurrencyChange;
    ActionController.Instance.PremiumCurrencyChange += OnPremiumCurrencyChange;
  }

  void OnDisable()
  {
    ActionController.Instance.MainCurrencyChange -= OnMainCurrencyChange;
    ActionController.Instance.PremiumCurrencyChange -= OnPremiumCurrencyChange;
  }

  /// <summary>
  /// Each event whose source is UFO adds one to the count whatever the amount, and the premium
  /// handler below does the same.
  /// </summary>
  void OnMainCurrencyChange(double amount, ActionSource source)
  {
    if (source == ActionSource.UFO)
    {
      GameSave.DestroyedUFO++;
    }
  }

  void OnPremiumCurrencyChange(int amount, ActionSource source)
  {
    if (source == ActionSource.UFO)
    {
      GameSave.DestroyedUFO++;
    }
  }
}
