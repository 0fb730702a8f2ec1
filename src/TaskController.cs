using UnityEngine;
using System;
using System.Collections.Generic;
using CalviNor;

/// <summary>
/// Task controller.
/// 
/// Collect tasks' information and manage their progress.
/// </summary>
public class TaskController : QueueObject 
{
	public static TaskController Instance; // instance
	
	// data
	private static double taskTarget; // target
	private static double taskProgress; // progress
	public Task TaskInformation; // task information

	// private
	private Dictionary<int, int> taskIdToIndex = new Dictionary<int, int>();

	// The target of current task
	public static double TaskTarget
	{
		get
		{
			return taskTarget;
		}
		
		set
		{
			taskTarget = value;
			
			// Saved rounded as text; ResumeTask parses it back, so fractional targets do not
			// survive a reload.
			GameSave.TaskTargetData = Math.Round(taskTarget).ToString();
		}
	}

	// The progress of current task
	public static double TaskProgress
	{
		get
		{
			// Clamped to the target, so progress overshooting the goal still reads as exactly the
			// target; the saved raw value is not clamped.
			return Math.Min(taskProgress, taskTarget);
		}

		set
		{
			taskProgress = value;

			// Saved rounded, so money progress from fractional earnings loses its fraction on
			// reload.
			GameSave.TaskProgressData = Math.Round(taskProgress).ToString();
		}
	}

	/// <summary>
	/// Call to remove current task when reset game
	/// </summary>
	public static void ResetTaskRecord()
	{
		// -1 means no task, so the next ResumeTask generates a fresh one.
		GameSave.CurrentTask = -1;
		// Goes through the setter so the saved progress is overwritten too; the raw value stays -1
		// until a task is generated.
		TaskProgress = -1;
		GameSave.Reward = 0;
	}

	public override void QueueStart ()
	{
		Status = QueueStatus.Executing;

		Init();
		
		ResumeTask();

		QueueCompleted();
	}
	
	public override void QueueCompleted ()
	{
		Status = QueueStatus.Completed;
	}

	/// <summary>
	/// Raises the main currency change event
	/// </summary>
	public void OnMainCurrencyChange(double amount, ActionSource source)
	{
		if (amount <= 0)
		{
			return;
		}

		switch(GameSave.CurrentTask)
		{
			case 3: // collect money from tap
				if (source == ActionSource.Tap)
				{
					// Counts one per tap income event, not by amount.
					TaskProgress++;
					if (TaskProgress >= TaskTarget)
					{
						this.TaskCompleted();
					}
				}
				break;
			case 4: // collect a few money
				{
					// Adds the earned amount itself, from any source.
					TaskProgress += amount;
					if (TaskProgress >= TaskTarget)
					{
						this.TaskCompleted();
					}
					
					break;
				}
			case 5: // collect money from UFO
				if (source == ActionSource.UFO)
				{
					TaskProgress++;
					if (TaskProgress >= TaskTarget)
					{
						this.TaskCompleted();
					}
				}
				break;
			case 7: // tap with beat
				// Only taps made while the beat combo is above zero count.
				if (source == ActionSource.Tap && PGMusic.TapWithBeat.instance.Combo > 0)
				{
					TaskProgress++;
					if (TaskProgress >= TaskTarget)
					{
						this.TaskCompleted();
					}
				}
				break;
		}
	}

	/// <summary>
	/// Raises the premium currency change event
	/// </summary>
	public void OnPremiumCurrencyChange(int amount, ActionSource source)
	{
		if (amount <= 0)
		{
			return;
		}
		
		switch(GameSave.CurrentTask)
		{
			case 5: // collect money from UFO
				if (source == ActionSource.UFO)
				{
					// Task 5 counts UFO pickups of either currency, one per pickup.
					TaskProgress ++;
					if (TaskProgress >= TaskTarget)
					{
						this.TaskCompleted();
					}
				}
				break;
			case 6: // collect gems from UFO
				if (source == ActionSource.UFO)
				{
					TaskProgress += amount;
					if (TaskProgress >= TaskTarget)
					{
						this.TaskCompleted();
					}
				}
				break;

		}
	}

	/// <summary>
	/// Raises the investment bought event
	/// </summary>
	public void OnInvestmentBought(int id)
	{
		// buy the specific project
		if (GameSave.CurrentTask == 1 && GameSave.TaskTargetID == id)
		{
			TaskProgress++;
			
			if (TaskProgress >= TaskTarget)
			{
				this.TaskCompleted();
			}
		}
	}
	
	/// <summary>
	/// Raises the miner bought event
	/// </summary>
	public void OnMinerBought(int level)
	{
		// buy any miner
		if (GameSave.CurrentTask == 2)
		{
			TaskProgress ++;

			if (TaskProgress >= TaskTarget)
			{
				this.TaskCompleted();
			}
		}
	}

	// ============================================== private ==============================================
	// start
	void Awake()
	{
		Instance = this;
	}
	
	// enable, add event handler
	void OnEnable()
	{
		ActionController.Instance.MainCurrencyChange += this.OnMainCurrencyChange;
		ActionController.Instance.PremiumCurrencyChange += this.OnPremiumCurrencyChange;
		
		ActionController.Instance.InvestmentBought += this.OnInvestmentBought;
		ActionController.Instance.MinerBought += this.OnMinerBought;
	}
	
	// disable, remove event handler
	void OnDisable()
	{
		ActionController.Instance.MainCurrencyChange -= this.OnMainCurrencyChange;
		ActionController.Instance.PremiumCurrencyChange -= this.OnPremiumCurrencyChange;
		
		ActionController.Instance.InvestmentBought -= this.OnInvestmentBought;
		ActionController.Instance.MinerBought -= this.OnMinerBought;
	}



	/// <summary>
	/// Init data
	/// </summary>
	private void Init()
	{
		List<Task> tasks = DataCenter.Instance.TaskList;

		for (int i = 0; i < tasks.Count; i++)
		{
			// Throws on a duplicate task id; QueueStart runs this once, so a second call would
			// also throw.
			this.taskIdToIndex.Add(tasks[i].Id, i);
		}
	}

	/// <summary>
	/// Generates a new task
	/// </summary>
	public void GenerateTask()
	{
		Debug.Log("Task Controller: Generate Task");

		// pick a new task
		if (GameSave.PresetTaskProgress != -1 && DataCenter.Instance.PresetTaskList != null)
		{
			List<PresetTask> presetTask = DataCenter.Instance.PresetTaskList;

			if (presetTask.Count > GameSave.PresetTaskProgress)
			{
				int presetTaskId = presetTask[GameSave.PresetTaskProgress].Id;
				// Throws if a scripted id is not in the task list.
				GameSave.TaskIndex = this.taskIdToIndex[presetTaskId];

				GameSave.PresetTaskProgress++;
			}
			else
			{
				// Script exhausted: mark it done and recurse once into the random branch.
				GameSave.PresetTaskProgress = -1;
				GenerateTask();
			}
		}
		else
		{
			List<int> availableTasks = new List<int>();

			int totalTasks = DataCenter.Instance.TaskList.Count;
			for (int i = 0; i < totalTasks; i++)
			{
				// These filters test list positions, not task ids.
				if (i == 0 && GameSave.HighestInvestmentLevel >= GameSetting.MaxBuildingCount)
				{
					continue;
				}

				if (i == 1 && GameSave.MinerLevel >= 89)
				{
					continue;
				}

				// Skipped when fewer than 5 daily gems remain, which also keeps the task 6 range
				// below at least 3 to 5.
				if (i == 5 && GameSave.MaxDailyGemReward - GameSave.DailyGemReward < 5)
				{
					continue;
				}

				availableTasks.Add(i);
			}

			// Throws if every task was filtered out.
			GameSave.TaskIndex = availableTasks[UnityEngine.Random.Range(0, availableTasks.Count)];
		}


		Task task = DataCenter.Instance.TaskList[GameSave.TaskIndex];
		TaskInformation = task;
		
		GameSave.CurrentTask = task.Id; // store data
		
		// Progress is reset before the target is set.
		TaskProgress = 0; // reset progress
		
		// set target
		switch (GameSave.CurrentTask)
		{
			case 1: // buy a investment for x times
				// x = 1~3
				TaskTarget = RandomRange(1, 3);
				// Targets the investment one level above the highest owned, e.g. highest 4 means
				// buying id 5.
				GameSave.TaskTargetID = GameSave.HighestInvestmentLevel + 1;
				break;
			case 2: // buy miner for x times
				// x = 1~2
				TaskTarget = RandomRange(1, 2);
				break;
			case 3: // tap for x times
				// x = level * 25
				TaskTarget = GameSave.MinerLevel * 25;
				break;
			case 4: // collect a few money (base * 2400)
				TaskTarget = DataCenter.Instance.BasicTapIncrease * 2400;
				break;
			case 5: // collect a few UFOS
				// x = 2~5
				TaskTarget = RandomRange(2, 5);
				break;
			case 6: // collect a few UFO's gems
				// Upper bound is the remaining daily gems capped at 6, e.g. 10 left gives 3 to 6.
				TaskTarget = RandomRange(3, Mathf.Min(GameSave.MaxDailyGemReward - GameSave.DailyGemReward, 6));
				break;
			case 7: // tap with beat
				int highestInvestmentLevel = GameSave.HighestInvestmentLevel;
				if (highestInvestmentLevel < 3)
				{
					TaskTarget = 20;
				}
				else if (highestInvestmentLevel < 8)
				{
					TaskTarget = 50;
				}
				else if (highestInvestmentLevel < 12)
				{
					TaskTarget = 100;
				}
				else
				{
					TaskTarget = 200;
				}
				break;
			default :
				Debug.LogWarning("Task Controller: No this task - " + task.Id);
				break;
		}

		// The reward is chosen now and saved, so it is fixed before the task is done.
		GameSave.Reward = DataCenter.Instance.GetRandomEffectID(ActionSource.Task, false); // reward
	}

	/// <summary>
	/// Resumes the task
	/// </summary>
	public void ResumeTask()
	{
		if (GameSave.CurrentTask == -1) // initialize when GameSave.CurrentTask == -1 
		{
			GenerateTask();
		}
		else if (GameSave.CurrentTask >= 0)
		{			
			TaskInformation = DataCenter.Instance.TaskList[GameSave.TaskIndex];

			// TryParse writes the fields directly, bypassing the setters, so nothing is saved
			// again on load.
			if (!double.TryParse(GameSave.TaskProgressData, out taskProgress))
			{
				TaskProgress = 0;
			}

			if (!double.TryParse(GameSave.TaskTargetData, out taskTarget))
			{
				TaskTarget = 0;
			}
		}

	}

	/// <summary>
	/// Call to end task
	/// </summary>
	public void TaskCompleted()
	{
		// 0 means finished but unpaid; handlers match ids 1 to 7, so further events stop counting
		// until CollectReward.
		GameSave.CurrentTask = 0; // set current task = 0 -> task is finshed and not yet going receive reward
		
		Debug.Log("TaksController: Task Completed");
	}


	/// <summary>
	/// Call to receive reward if task is completed
	/// </summary>
	public void CollectReward()
	{
		// if task completed
		if (GameSave.CurrentTask == 0)
		{			
			// Pay before GenerateTask, which overwrites GameSave.Reward.
			BonusEffectController.ExecuteBonusEffect(GameSave.Reward, false);
			
			// generate a new one
			this.GenerateTask();

			// count completed tasks for the like page popup
			int completedTask = GameSave.CompletedTask + 1;
			GameSave.CompletedTask = completedTask;

			// The count never resets here, so every later collection shows the popup again.
			if (completedTask >= 3)
			{
				PopupManager.Instance.ShowLikeFacebookPage();
			}
		}
		else
		{
			Debug.Log("No Task Reward");
		}
	}

	// random range (include endInt)
	private int RandomRange(int fromInt, int endInt)
	{
		// Unity's int Range excludes the max, hence the +1; RandomRange(1, 3) gives 1, 2 or 3.
		return UnityEngine.Random.Range(fromInt, endInt + 1); 
	}
}
