using UnityEngine;
using Tacticsoft;

/// <summary>
/// One tab of AchievementViewSwitcher: a table of DataCenter's achievements or tap patterns, each
/// row an AchievementCell showing whether it is unlocked.
/// </summary>
public class AchievementView : MonoBehaviour, ITableViewDataSource
{
	public enum AchievementContent
	{
		Achievements,
		Patterns
	}

	[SerializeField]
	private AchievementContent content;
	[SerializeField]
	private TableView tableView;
	[SerializeField]
	private AchievementCell achievementCell;

	void Awake()
	{
		tableView.dataSource = this;
	}

	// unlocks happen while the tab is hidden
	void OnEnable()
	{
		tableView.ReloadData();
	}

	#region ITableViewDataSource
	public int GetNumberOfRowsForTableView(TableView tableView)
	{
		if (content == AchievementContent.Achievements)
		{
			return DataCenter.Instance.AchievementList == null ? 0 : DataCenter.Instance.AchievementList.Count;
		}
		return DataCenter.Instance.PatternList == null ? 0 : DataCenter.Instance.PatternList.Count;
	}

	public float GetHeightForRowInTableView(TableView tableView, int row)
	{
		return (achievementCell.transform as RectTransform).rect.height;
	}

	public TableViewCell GetCellForRowInTableView(TableView tableView, int row)
	{
		AchievementCell cell = tableView.GetReusableCell(achievementCell.reuseIdentifier) as AchievementCell;
		if (cell == null)
		{
			cell = Instantiate(achievementCell);
		}
		cell.gameObject.name = "AchievementCell_" + row;
		if (content == AchievementContent.Achievements)
		{
			cell.SetAchievement(DataCenter.Instance.AchievementList[row]);
		}
		else
		{
			cell.SetPattern(DataCenter.Instance.PatternList[row]);
		}
		return cell;
	}
	#endregion
}
