using UnityEngine;
using System.Collections.Generic;
using CalviNor;

/// <summary>
/// Checks every achievement of DataCenter.AchievementList against the counter it names and unlocks
/// it once the counter reaches its condition amount. Also counts the taps that the tap achievement
/// and leaderboard read.
/// </summary>
public class AchievementController : QueueObject
{
	public static AchievementController Instance; // instance

	// achievements posted to game services when unlocked (see GPGSController.PostAchievement)
	private static readonly int[] liveAchievementList = { 26, 27, 28, 32, 33, 34 };

	public override void QueueStart ()
	{
		Status = QueueStatus.Executing;

		CheckAchievements();

		QueueCompleted();
	}

	public override void QueueCompleted ()
	{
		Status = QueueStatus.Completed;
	}

	/// <summary>
	/// The counter an achievement names: ids 1 to 18 the amount of that building, the others the
	/// game-wide counters below. -1 for an id without a counter, which never unlocks.
	/// </summary>
	public static int GetCounter(int id)
	{
		if (id >= 1 && id <= GameSetting.MaxBuildingCount)
		{
			return GameSave.GetInvestmentAmountByKey(id);
		}

		switch (id)
		{
			case 26: // max base station
				return GameSave.MinerLevel;
			case 27: // taps
				return GameSave.TotalTapCount;
			case 28: // tap fast (combo)
				return GameSave.MaxCombo;
			case 29: // people
				return GameSave.TotalPeopleCount;
			case 30: // tasks
				return GameSave.CompletedTask;
			case 31: // gems
				return GameSave.Gem;
			case 32: // building level
				return GameSave.HighestInvestmentLevel;
			case 33: // UFOs
				return GameSave.DestroyedUFO;
			case 34: // planet resets
				return GameSave.GameResetNumber;
			case 35: // bosses
				return GameSave.BossDefeated;
			case 36: // achievements
				return GameSave.AchievementCompleted;
			default:
				return -1;
		}
	}

	/// <summary>
	/// Unlocks every achievement not yet unlocked whose counter has reached its condition amount.
	/// </summary>
	public void CheckAchievements()
	{
		if (DataCenter.Instance.AchievementList == null)
		{
			return;
		}

		List<Achievement> achievements = DataCenter.Instance.AchievementList;
		for (int i = 0; i < achievements.Count; i++)
		{
			Achievement achievement = achievements[i];
			if (!GameSave.CheckAchievementStatus(achievement.Id) && GetCounter(achievement.Id) >= achievement.ConditionAmount)
			{
				Unlock(achievement);
			}
		}
	}

	// ============================================== private ==============================================
	void Awake()
	{
		Instance = this;
	}

	void OnEnable()
	{
		ActionController.Instance.MainCurrencyChange += this.OnMainCurrencyChange;
		Timer.Instance.LowFrequencyUpdateFunction += this.CheckAchievements;
	}

	void OnDisable()
	{
		ActionController.Instance.MainCurrencyChange -= this.OnMainCurrencyChange;
		Timer.Instance.LowFrequencyUpdateFunction -= this.CheckAchievements;
	}

	// counts taps (TapWithBeat keeps the highest combo)
	void OnMainCurrencyChange(double amount, ActionSource source)
	{
		if (source == ActionSource.Tap)
		{
			GameSave.TotalTapCount++;
		}
	}

	private void Unlock(Achievement achievement)
	{
		GameSave.SetAchievementStatus(achievement.Id);
		GameSave.AchievementCompleted++;
		Debug.Log("Achievement Controller: Achievement Unlocked - " + achievement.Id + " " + achievement.Name);

		// live ones go to game services; GPGSController keeps them pending while signed out
		if (System.Array.IndexOf(liveAchievementList, achievement.Id) >= 0)
		{
			GPGSController.Instance.PostAchievement(achievement.Id);
		}

		Singleton<FBAppEventHandler>.Instance.LogUnlockedAchievementEvent(achievement.Id.ToString());
	}
}
