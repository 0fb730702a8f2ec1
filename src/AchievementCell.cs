using UnityEngine;
using UnityEngine.UI;
using CalviNor;
using Tacticsoft;

/// <summary>
/// One row of the achievement tabs: an achievement with its progress, or a tap pattern.
/// </summary>
public class AchievementCell : TableViewCell
{
	[SerializeField]
	private Text nameText;
	[SerializeField]
	private Text descriptionText;
	[SerializeField]
	private Text progressText;
	[SerializeField]
	private GameObject unlockedMark;

	public void SetAchievement(Achievement achievement)
	{
		bool unlocked = GameSave.CheckAchievementStatus(achievement.Id);
		nameText.text = Localization.Get(achievement.Name);
		descriptionText.text = Localization.Get(achievement.Description);
		// progress shows only for achievements that ask for it, and only until unlocked
		if (achievement.ShowProgression && !unlocked)
		{
			progressText.text = Mathf.Max(0, AchievementController.GetCounter(achievement.Id)) + "/" + achievement.ConditionAmount;
		}
		else
		{
			progressText.text = string.Empty;
		}
		unlockedMark.SetActive(unlocked);
	}

	public void SetPattern(Pattern pattern)
	{
		bool unlocked = GameSave.GetPatternState(pattern.Id);
		nameText.text = Localization.Get("txt_pattern") + " " + (pattern.Id + 1);
		descriptionText.text = Localization.Get(pattern.DifficultyString);
		progressText.text = string.Empty;
		unlockedMark.SetActive(unlocked);
	}
}
