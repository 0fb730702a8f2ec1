/*
 * Stores the game's persistent state in Unity's PlayerPrefs through one static class. Each
 * property reads or writes a single key with a fixed default, and booleans are kept as the ints 1
 * and 0. Counts for each level of investments, people and permanent people live under a prefix
 * plus the level number. A matching highest-level property bounds the loops that scan or delete
 * those keys. ResetSave ties these together: it resets levels, may move people into permanent
 * people, then clears people and investments.
 */
using UnityEngine;

public static class GameSave
{
	//save key
	public const string InvestmentKey = "INVESTMENT_";
	public const string PeopleKey = "PEOPLE_";
	public const string PermanentPeopleKey = "PERMANENT_PEOPLE_";
	/// <summary>
	/// Private prefixes, so achievement keys are only reached through the achievement methods
	/// below.
	/// </summary>
	const string achievementKey = "ACHIEVEMENT_";
	const string PostedAchievementKey = "POSTED_ACHIEVEMENT_";
	/// <summary>
	/// Pattern unlock flags and their reward flags share the "TAP_PATTERN_" start, but each is
	/// always built from its own full prefix plus an id.
	/// </summary>
	public const string patternKey = "TAP_PATTERN_";
	public const string patternKeyGotReward = "TAP_PATTERN_GOT_REWARD_";

	/// <summary>
	/// Names of the keys whose values are held as strings, such as cash and task data.
	/// </summary>
	public static string[] StringKey = new string[] {
		"GAME_CASH", "PLANET_NAME", "OFFLINE_CLAIM_AMOUNT", "TASK_TARGET", "TASK_PROGRESS", "SAVE_TIME", "VersionCode"
	};

	/// <summary>
	/// Names of the keys whose values are held as ints. The per-level keys are spelled out here for
	/// levels 1 to 18, achievements 1 to 18 and 26 to 36, and patterns 0 to 19.
	/// </summary>
	public static string[] IntKey = new string[] {
		"GAME_GEM", "FOCUSING_BUILDING", "MINER_LEVEL", "HIGHEST_INVESTMENT_LEVEL", "HIGHEST_PEOPLE_LEVEL", "HIGHEST_PERMANENT_PEOPLE_LEVEL",
		"OFFLINE_CONTAINER_LEVEL", "PEOPLE_COUNT", "PERMANENT_PEOPLE_COUNT", "GAME_RESET_NUMBER", "MAX_DAILY_GEM_REWARD", "IS_DOUBLE_CURRENCY",
		"PRESET_TASK_PROGRESS", "BASE_BUILDING_LEVEL", "UIBg", "UISound", "UIDisk", "FACEBOOK_REWARD", "ufoDestroyed", "tapAllTime",
		"taskCompleted", "MAX_COMBO", "CURRENT_TASK", "TASK_TARGET_ID", "TASK_REWARD", "TASK_INDEX", "ACHIEVEMENT_COMPLETED",
		"UFO_SINK_DOWN_COUNT", "Sfx", "Music", "Noticfication", "GAME_TUTORIAL", "GAME_TUTORIAL_STARTED", "GAME_RESET",
		"HAVE_DONE_PATTERN_TUTORIAL", "IS_XMAS_GIFT_1", "GameVersionBuildingOffset", "GAME_TIME_COUNT_DOWN", "TOTAL_GAME_SECOND_TIME",
		"TOTAL_GAME_DAY_TIME", "TAP_EFFECT_PERIOD", "TAP_EFFECT_MODIFIER", "INVESTMENT_EFFECT_PERIOD", "INVESTMENT_EFFECT_MODIFIER",
		"INVESTMENT_1", "INVESTMENT_2", "INVESTMENT_3", "INVESTMENT_4", "INVESTMENT_5", "INVESTMENT_6", "INVESTMENT_7", "INVESTMENT_8",
		"INVESTMENT_9", "INVESTMENT_10", "INVESTMENT_11", "INVESTMENT_12", "INVESTMENT_13", "INVESTMENT_14", "INVESTMENT_15",
		"INVESTMENT_16", "INVESTMENT_17", "INVESTMENT_18",
		"PEOPLE_1", "PEOPLE_2", "PEOPLE_3", "PEOPLE_4", "PEOPLE_5", "PEOPLE_6", "PEOPLE_7", "PEOPLE_8", "PEOPLE_9", "PEOPLE_10",
		"PEOPLE_11", "PEOPLE_12", "PEOPLE_13", "PEOPLE_14", "PEOPLE_15", "PEOPLE_16", "PEOPLE_17", "PEOPLE_18",
		"PERMANENT_PEOPLE_1", "PERMANENT_PEOPLE_2", "PERMANENT_PEOPLE_3", "PERMANENT_PEOPLE_4", "PERMANENT_PEOPLE_5",
		"PERMANENT_PEOPLE_6", "PERMANENT_PEOPLE_7", "PERMANENT_PEOPLE_8", "PERMANENT_PEOPLE_9", "PERMANENT_PEOPLE_10",
		"PERMANENT_PEOPLE_11", "PERMANENT_PEOPLE_12", "PERMANENT_PEOPLE_13", "PERMANENT_PEOPLE_14", "PERMANENT_PEOPLE_15",
		"PERMANENT_PEOPLE_16", "PERMANENT_PEOPLE_17", "PERMANENT_PEOPLE_18",
		"ACHIEVEMENT_1", "ACHIEVEMENT_2", "ACHIEVEMENT_3", "ACHIEVEMENT_4", "ACHIEVEMENT_5", "ACHIEVEMENT_6", "ACHIEVEMENT_7",
		"ACHIEVEMENT_8", "ACHIEVEMENT_9", "ACHIEVEMENT_10", "ACHIEVEMENT_11", "ACHIEVEMENT_12", "ACHIEVEMENT_13", "ACHIEVEMENT_14",
		"ACHIEVEMENT_15", "ACHIEVEMENT_16", "ACHIEVEMENT_17", "ACHIEVEMENT_18", "ACHIEVEMENT_26", "ACHIEVEMENT_27", "ACHIEVEMENT_28",
		"ACHIEVEMENT_29", "ACHIEVEMENT_30", "ACHIEVEMENT_31", "ACHIEVEMENT_32", "ACHIEVEMENT_33", "ACHIEVEMENT_34", "ACHIEVEMENT_35",
		"ACHIEVEMENT_36",
		"POSTED_ACHIEVEMENT_26", "POSTED_ACHIEVEMENT_27", "POSTED_ACHIEVEMENT_28", "POSTED_ACHIEVEMENT_32", "POSTED_ACHIEVEMENT_33",
		"POSTED_ACHIEVEMENT_34", "FACEBOOK_PAGE_WENT", "FACEBOOK_PAGE_LIKED", "IS_SHOWN_CROSS_PROMOTION",
		"TAP_PATTERN_0", "TAP_PATTERN_1", "TAP_PATTERN_2", "TAP_PATTERN_3", "TAP_PATTERN_4", "TAP_PATTERN_5", "TAP_PATTERN_6",
		"TAP_PATTERN_7", "TAP_PATTERN_8", "TAP_PATTERN_9", "TAP_PATTERN_10", "TAP_PATTERN_11", "TAP_PATTERN_12", "TAP_PATTERN_13",
		"TAP_PATTERN_14", "TAP_PATTERN_15", "TAP_PATTERN_16", "TAP_PATTERN_17", "TAP_PATTERN_18", "TAP_PATTERN_19",
		"TAP_PATTERN_GOT_REWARD_0", "TAP_PATTERN_GOT_REWARD_1", "TAP_PATTERN_GOT_REWARD_2", "TAP_PATTERN_GOT_REWARD_3",
		"TAP_PATTERN_GOT_REWARD_4", "TAP_PATTERN_GOT_REWARD_5", "TAP_PATTERN_GOT_REWARD_6", "TAP_PATTERN_GOT_REWARD_7",
		"TAP_PATTERN_GOT_REWARD_8", "TAP_PATTERN_GOT_REWARD_9", "TAP_PATTERN_GOT_REWARD_10", "TAP_PATTERN_GOT_REWARD_11",
		"TAP_PATTERN_GOT_REWARD_12", "TAP_PATTERN_GOT_REWARD_13", "TAP_PATTERN_GOT_REWARD_14", "TAP_PATTERN_GOT_REWARD_15",
		"TAP_PATTERN_GOT_REWARD_16", "TAP_PATTERN_GOT_REWARD_17", "TAP_PATTERN_GOT_REWARD_18", "TAP_PATTERN_GOT_REWARD_19",
		"BOSS_DEFEATED", "BOSS_MODE_UNLOCKED", "UNCLAIMED_BOSSFIGHT_REWARD", "LAST_BOSS_NAME", "BOSS_TUTORIAL"
	};

	// public properties
	public static string Cash
	{
		// Cash is kept as text with a default of "0"; the setter stores whatever string it is
		// given without checking it.
		get{return PlayerPrefs.GetString ("GAME_CASH","0");}
		set{ PlayerPrefs.SetString ("GAME_CASH",value); }
	}
	public static int Gem
	{
		get	{return PlayerPrefs.GetInt ("GAME_GEM",0);}
		// Negative values are clamped, so setting -5 stores 0.
		set	{PlayerPrefs.SetInt ("GAME_GEM",Mathf.Max(0,value)); }
	}

	public static string PlanetName
	{
		// The name is URL-escaped on write and unescaped on read, so code that reads the raw
		// "PLANET_NAME" key sees the escaped form.
		get{return WWW.UnEscapeURL (PlayerPrefs.GetString ("PLANET_NAME", string.Empty));}
		set{PlayerPrefs.SetString ("PLANET_NAME", WWW.EscapeURL (value));}
	}
	public static int FocusingBuilding
	{
		get{ return PlayerPrefs.GetInt ("FOCUSING_BUILDING",0);}
		set{ PlayerPrefs.SetInt ("FOCUSING_BUILDING",value); }
	}
	public static int MinerLevel
	{
		// The default of 1 matches the value ResetSave writes back.
		get{return PlayerPrefs.GetInt ("MINER_LEVEL", 1);}
		set{PlayerPrefs.SetInt ("MINER_LEVEL", value);}
	}
	public static int HighestInvestmentLevel
	{
		get{return PlayerPrefs.GetInt ("HIGHEST_INVESTMENT_LEVEL", 0);}
		set{PlayerPrefs.SetInt ("HIGHEST_INVESTMENT_LEVEL", value);}
	}
	public static int HighestPeopleLevel
	{
		get{return PlayerPrefs.GetInt ("HIGHEST_PEOPLE_LEVEL", 0);}
		set{PlayerPrefs.SetInt ("HIGHEST_PEOPLE_LEVEL", value);}
	}
	public static int HighestPermanentPeopleLevel
	{
		get{return PlayerPrefs.GetInt ("HIGHEST_PERMANENT_PEOPLE_LEVEL", 0);}
		set{PlayerPrefs.SetInt ("HIGHEST_PERMANENT_PEOPLE_LEVEL", value);}
	}
	public static int OfflineContainerLevel
	{
		// Like MinerLevel, this starts at 1 and ResetSave sets it back to 1.
		get{return PlayerPrefs.GetInt ("OFFLINE_CONTAINER_LEVEL", 1);}
		set{PlayerPrefs.SetInt ("OFFLINE_CONTAINER_LEVEL", value);}
	}
	public static int PeopleCount
	{
		//including spillover
		get{return PlayerPrefs.GetInt ("PEOPLE_COUNT", 0);}
		set{PlayerPrefs.SetInt ("PEOPLE_COUNT", value);}
	}
	public static int PermanentPeopleCount
	{
		//including spillover
		get{return PlayerPrefs.GetInt ("PERMANENT_PEOPLE_COUNT", 0);}
		set{PlayerPrefs.SetInt ("PERMANENT_PEOPLE_COUNT", value);}
	}
	public static int GameResetNumber
	{
		get{return PlayerPrefs.GetInt ("GAME_RESET_NUMBER",0);}
		set{PlayerPrefs.SetInt ("GAME_RESET_NUMBER",value);}
	}
	public static int MaxDailyGemReward
	{
		// A missing key reads as 25, not 0.
		get{return PlayerPrefs.GetInt ("MAX_DAILY_GEM_REWARD",25);}
		set{PlayerPrefs.SetInt ("MAX_DAILY_GEM_REWARD",value);}
	}
	public static bool IsDoubleCurrency
	{
		// Only a stored 1 reads as true; any other int reads as false, which is the rule for every
		// boolean property here.
		get{return PlayerPrefs.GetInt ("IS_DOUBLE_CURRENCY",0)==1;}
		set{PlayerPrefs.SetInt ("IS_DOUBLE_CURRENCY",value?1:0);}
	}

	public static bool IsShownCrossPromotion
	{
		get{return PlayerPrefs.GetInt ("IS_SHOWN_CROSS_PROMOTION",0)==1;}
		set{PlayerPrefs.SetInt ("IS_SHOWN_CROSS_PROMOTION",value?1:0);}
	}

	public static int PresetTaskProgress
	{
		get{return PlayerPrefs.GetInt ("PRESET_TASK_PROGRESS",0);}
		set{PlayerPrefs.SetInt ("PRESET_TASK_PROGRESS",value);}
	}

	public static string LastCloudUpdate
	{
		get{return PlayerPrefs.GetString ("LAST_CLOUD_UPDATE","-");}
		set{PlayerPrefs.SetString ("LAST_CLOUD_UPDATE",value);}
	}

	public static string SaveTime
	{
		// No default is passed, so a missing key gives PlayerPrefs' own string default.
		get{return PlayerPrefs.GetString ("SAVE_TIME");}
		set{PlayerPrefs.SetString ("SAVE_TIME",value);}
	}

	public static int BaseBuildingLevel
	{
		get{return PlayerPrefs.GetInt ("BASE_BUILDING_LEVEL",0);}
		set{PlayerPrefs.SetInt ("BASE_BUILDING_LEVEL",value);}
	}

	public static int UIBg
	{
		// UIBg, UISound and UIDisk have nonzero defaults (4, -1 and 3), so a missing key is told
		// apart from a stored 0.
		get{ return PlayerPrefs.GetInt("UIBg",4);}
		set{ PlayerPrefs.SetInt("UIBg",value);}
	}

	public static int UISound
	{
		get{ return PlayerPrefs.GetInt("UISound",-1);}
		set{ PlayerPrefs.SetInt("UISound",value);}
	}

	public static int UIDisk
	{
		get{ return PlayerPrefs.GetInt("UIDisk",3);}
		set{ PlayerPrefs.SetInt("UIDisk",value);}
	}

	public static int FacebookReward
	{
		get{ return PlayerPrefs.GetInt("FACEBOOK_REWARD",-1);}
		set{ PlayerPrefs.SetInt("FACEBOOK_REWARD",value);}
	}

	public static int DailyGemReward
	{
		get{ return PlayerPrefs.GetInt("DAILY_GEM_REWARD",0);}
		set{ PlayerPrefs.SetInt("DAILY_GEM_REWARD",value);}
	}

	public static bool IsOfflineClaim
	{
		get{ return PlayerPrefs.GetInt("IS_OFFLINE_CLAIM",0)==1;}
		set{ PlayerPrefs.SetInt("IS_OFFLINE_CLAIM",value?1:0); }
	}

	public static string OfflineClaimAmount
	{
		get{ return PlayerPrefs.GetString("OFFLINE_CLAIM_AMOUNT","0");}
		set{ PlayerPrefs.SetString("OFFLINE_CLAIM_AMOUNT",value); }
	}

	public static int DestroyedUFO
	{
		// The key is lower camel case and must match the "ufoDestroyed" entry in IntKey exactly,
		// because PlayerPrefs keys are case-sensitive; the same holds for "tapAllTime" and
		// "taskCompleted".
		get{ return PlayerPrefs.GetInt("ufoDestroyed");} 
		set{ PlayerPrefs.SetInt("ufoDestroyed",value);}
	}

	//Set the count of tap
	public static int TotalTapCount
	{
		get{ return PlayerPrefs.GetInt("tapAllTime");}
		set{ PlayerPrefs.SetInt("tapAllTime",value);}
	}

	public static int CompletedTask
	{
		get{ return PlayerPrefs.GetInt("taskCompleted");}
		set{ PlayerPrefs.SetInt("taskCompleted",value);}
	}	

	// count the highest combo
	public static int MaxCombo
	{
		get{ return PlayerPrefs.GetInt("MAX_COMBO");}
		set{ PlayerPrefs.SetInt("MAX_COMBO",value);}
	}
	public static int CurrentTask
	{
		// -1 is returned until a task index has been stored.
		get{ return PlayerPrefs.GetInt("CURRENT_TASK",-1);}
		set{ PlayerPrefs.SetInt("CURRENT_TASK",value);}
	}
	public static string TaskTargetData
	{
		// Task target and progress are strings defaulting to "-1", not empty.
		get{ return PlayerPrefs.GetString("TASK_TARGET","-1");}
		set{ PlayerPrefs.SetString("TASK_TARGET",value);}
	}
	public static int TaskTargetID
	{
		get{ return PlayerPrefs.GetInt("TASK_TARGET_ID",0);}
		set{ PlayerPrefs.SetInt("TASK_TARGET_ID",value);}
	}
	public static string TaskProgressData
	{
		get{ return PlayerPrefs.GetString("TASK_PROGRESS","-1");}
		set{ PlayerPrefs.SetString("TASK_PROGRESS",value);}
	}
	public static int Reward
	{
		get{ return PlayerPrefs.GetInt("TASK_REWARD",0);}
		set{ PlayerPrefs.SetInt("TASK_REWARD",value);}
	}
	public static int TaskIndex
	{
		get{ return PlayerPrefs.GetInt("TASK_INDEX",-1);}
		set{ PlayerPrefs.SetInt("TASK_INDEX",value);}
	}
	public static int AchievementCompleted
	{
		get{ return PlayerPrefs.GetInt("ACHIEVEMENT_COMPLETED",0);}
		set{ PlayerPrefs.SetInt("ACHIEVEMENT_COMPLETED",value);}
	}
	public static int TapCountForGame
	{
		get{return PlayerPrefs.GetInt("TAP_COUNT_FOR_GAME",0);}
		set{PlayerPrefs.SetInt("TAP_COUNT_FOR_GAME",value);}
	}
	public static int UFOSinkDownCount
	{
		get{ return PlayerPrefs.GetInt("UFO_SINK_DOWN_COUNT",0);}
		set{ PlayerPrefs.SetInt("UFO_SINK_DOWN_COUNT",value);}
	}

	public static string SubscribedRegion
	{
		get{ return PlayerPrefs.GetString("SUBSCRIBED_REGION",string.Empty);}
		set{ PlayerPrefs.SetString("SUBSCRIBED_REGION",value);}
	}
	public static int Sfx
	{
		get{ return PlayerPrefs.GetInt("Sfx",1);}
		set{ PlayerPrefs.SetInt("Sfx",value);}
	}
	public static int Music
	{
		get{ return PlayerPrefs.GetInt("Music",1);}
		set{ PlayerPrefs.SetInt("Music",value);}
	}
	public static int Noticfication
	{
		get{ return PlayerPrefs.GetInt("Noticfication",1);}
		set{ PlayerPrefs.SetInt("Noticfication",value);}
	}
	public static bool IsTutorial
	{
		// The default of 1 makes a first run read as in tutorial until this is set false.
		get{ return PlayerPrefs.GetInt("GAME_TUTORIAL",1)==1; }
		set{ PlayerPrefs.SetInt("GAME_TUTORIAL",value?1:0); }
	}
	public static bool IsTutorialStarted
	{
		get{ return PlayerPrefs.GetInt("GAME_TUTORIAL_STARTED",0)==1; }
		set{ PlayerPrefs.SetInt("GAME_TUTORIAL_STARTED",value?1:0); }
	}
	public static bool IsResetGame
	{
		get{ return PlayerPrefs.GetInt("GAME_RESET",0)==1; }
		set{ PlayerPrefs.SetInt("GAME_RESET",value?1:0); }
	}

	public static bool HaveShownRatingPopup{
		get{ return PlayerPrefs.GetInt("ASKED_FOR_RATING",0)==1; }
		set{ PlayerPrefs.SetInt("ASKED_FOR_RATING",value?1:0); }
	}

	public static bool HaveDonePatternTutorial
	{
		get{ return PlayerPrefs.GetInt("HAVE_DONE_PATTERN_TUTORIAL",0)==1; }
		set{ PlayerPrefs.SetInt("HAVE_DONE_PATTERN_TUTORIAL",value?1:0); }
	}

	public static bool TapWithPatternMode
	{
		get{ return PlayerPrefs.GetInt("TAP_PATTERN_MODE",0)==1; }
		set{ PlayerPrefs.SetInt("TAP_PATTERN_MODE",value?1:0); }
	}

	public static bool PresentAppleMusic
	{
		get{ return PlayerPrefs.GetInt("PRESENT_APPLE_MUSIC",1)==1; }
		set{ PlayerPrefs.SetInt("PRESENT_APPLE_MUSIC",value?1:0); }
	}

	public static bool IsXMasGift
	{
		// Defaults to true, so the gift flag reads as set before anything is written.
		get{ return PlayerPrefs.GetInt("IS_XMAS_GIFT_1",1)==1; }
		set{ PlayerPrefs.SetInt("IS_XMAS_GIFT_1",value?1:0); }
	}

	public static int GameVersionBuildingOffset
	{
		get{ return PlayerPrefs.GetInt("GameVersionBuildingOffset",0);}
		set{ PlayerPrefs.SetInt("GameVersionBuildingOffset",value);}
	}

	public static string VersionCode
	{
		// Reads "1.0" when no version has been stored.
		get{ return PlayerPrefs.GetString("VersionCode","1.0");}
		set{ PlayerPrefs.SetString("VersionCode",value);}
	}

	public static string Language
	{
		get{ return PlayerPrefs.GetString("Language","English");}
		set{ PlayerPrefs.SetString("Language",value);}
	}

	public static int ChartBoostCounter
	{
		// This key is lower case ("chartboostCounter"), unlike most keys here.
		get{ return PlayerPrefs.GetInt("chartboostCounter",0);}
		set{ PlayerPrefs.SetInt("chartboostCounter",value);}
	}

	public static bool FacebookPageWent
	{
		get{ return PlayerPrefs.GetInt("FACEBOOK_PAGE_WENT",0)==1; }
		set{ PlayerPrefs.SetInt("FACEBOOK_PAGE_WENT",value?1:0); }
	}

	public static bool FacebookPageLiked
	{
		get{ return PlayerPrefs.GetInt("FACEBOOK_PAGE_LIKED",0)==1; }
		set{ PlayerPrefs.SetInt("FACEBOOK_PAGE_LIKED",value?1:0); }
	}

	public static int LastActiveTime
	{
		// -1 is returned until a time has been stored.
		get{ return PlayerPrefs.GetInt("LAST_ACTIVE_TIME",-1);}
		set{ PlayerPrefs.SetInt("LAST_ACTIVE_TIME",value);}
	}

	public static int GameTimeCountDown
	{
		get{ return PlayerPrefs.GetInt("GAME_TIME_COUNT_DOWN",0);}
		// Clamped like Gem, so the countdown is never stored below 0.
		set{ PlayerPrefs.SetInt("GAME_TIME_COUNT_DOWN",Mathf.Max(0,value));}
	}

	public static int LastRewardDay
	{
		// The property name differs from its key: it reads and writes "LAST_ACTIVE_DAY".
		get{ return PlayerPrefs.GetInt("LAST_ACTIVE_DAY",-1);}
		set{ PlayerPrefs.SetInt("LAST_ACTIVE_DAY",value);}
	}

	public static int TotalGameDayTime
	{
		get{ return PlayerPrefs.GetInt("TOTAL_GAME_DAY_TIME",0);}
		set{ PlayerPrefs.SetInt("TOTAL_GAME_DAY_TIME",value);}
	}

	public static int TotalGameSecondTime
	{
		get{ return PlayerPrefs.GetInt("TOTAL_GAME_SECOND_TIME",0);}
		set{ PlayerPrefs.SetInt("TOTAL_GAME_SECOND_TIME",value);}
	}

	//增益效果（next period time, increase bonus%）
	public static int TapEffectPeriod
	{
		get	{return PlayerPrefs.GetInt ("TAP_EFFECT_PERIOD", 0);}
		set{ PlayerPrefs.SetInt ("TAP_EFFECT_PERIOD",value); }
	}
	public static int TapEffectModifier
	{
		get	{return PlayerPrefs.GetInt ("TAP_EFFECT_MODIFIER", 0);}
		set{ PlayerPrefs.SetInt ("TAP_EFFECT_MODIFIER",value); }
	}
	public static int InvestmentEffectPeriod
	{
		get{return PlayerPrefs.GetInt ("INVESTMENT_EFFECT_PERIOD", 0);}
		set{ PlayerPrefs.SetInt ("INVESTMENT_EFFECT_PERIOD",value); }
	}
	public static int InvestmentEffectModifier
	{
		get{return PlayerPrefs.GetInt ("INVESTMENT_EFFECT_MODIFIER", 0);}
		set{ PlayerPrefs.SetInt ("INVESTMENT_EFFECT_MODIFIER",value); }
	}
	
	/// <summary>
	/// Key 0 always yields 1 without touching PlayerPrefs; any other level reads its stored count,
	/// or 0 if none.
	/// </summary>
	public static int GetInvestmentAmountByKey(int key)
	{
		if (key == 0) return 1;
		return PlayerPrefs.GetInt (InvestmentKey+key, 0);
	}
	/// <summary>
	/// The highest level is raised before the count is written, so DeleteAllInvestments' loop
	/// reaches this key. Example: highest 2, add key 5 makes highest 5 and INVESTMENT_5 go from 0
	/// to 1.
	/// </summary>
	public static void AddInvestmentByKey(int key)
	{
		if (key > HighestInvestmentLevel) HighestInvestmentLevel = key;
		PlayerPrefs.SetInt (InvestmentKey+key, GetInvestmentAmountByKey(key)+1);
		Debug.Log ("Highest Investment: " + HighestInvestmentLevel);
	}
	/// <summary>
	/// Adds Amount exactly as given. Whatever its sign, HighestInvestmentLevel is still raised to
	/// key when key is higher.
	/// </summary>
	public static void AddInvestmentByKey(int key, int Amount)
	{
		if (key > HighestInvestmentLevel) HighestInvestmentLevel = key;
		PlayerPrefs.SetInt (InvestmentKey+key, GetInvestmentAmountByKey(key)+Amount);
	}	
	/// <summary>
	/// Deletes only keys 1 to HighestInvestmentLevel, then sets the level to 0; a level key above
	/// that bound is left in place.
	/// </summary>
	public static void DeleteAllInvestments()
	{
		for (int i = 1; i <= HighestInvestmentLevel; i++) {
			PlayerPrefs.DeleteKey(InvestmentKey+i);		
		}
		HighestInvestmentLevel = 0;
	}
	/// <summary>
	/// Takes one from the count at the current highest level. When that count reaches 0, the
	/// highest level moves down to the next level that still has a positive count.
	/// </summary>
	public static int ReduceLastInvestment()
	{
		if (HighestInvestmentLevel > 0)
		{
			// The level is read through the property, so this is its stored value, for example 4
			// when INVESTMENT_4 was the last one added.
			int NewAmount = GetInvestmentAmountByKey(HighestInvestmentLevel)-1;
			PlayerPrefs.SetInt (InvestmentKey+HighestInvestmentLevel, NewAmount);
			if (NewAmount==0)
			{
				// Example: levels 4, 3 and 2 hold 1, 0 and 2. Level 4 drops to 0, the scan finds
				// 2, and HighestInvestmentLevel becomes 2.
				HighestInvestmentLevel = ChaseLastInvestment();
			}
		}

		// The result is 0 on every path, including when nothing was reduced.
		return 0;
	}
	/// <summary>
	/// Scans downward from the stored highest level and returns the first level whose count is
	/// positive, or 0 when none is. It must run before HighestInvestmentLevel is overwritten,
	/// because it starts from that value.
	/// </summary>
	private static int ChaseLastInvestment()
	{
		for (int i = HighestInvestmentLevel; i>0; i--)
		{
			if (GetInvestmentAmountByKey(i)>0) return i;
		}
		return 0;
	}

	public static int AvailableBuildingCount
	{
		// Starts at 10 buildings, adds one per reset and the version offset, and caps at
		// GameSetting.MaxBuildingCount. Example: 3 resets and offset 2 give 15, unless the cap is
		// lower.
		get{ return Mathf.Min(GameSetting.MaxBuildingCount, 10 + GameResetNumber + GameVersionBuildingOffset); }
	}

	//算上spillover的总人数
	public static int TotalPeopleCount
	{
		//including spillover
		get{return PeopleCount+PermanentPeopleCount;}
	}
	/// <summary>
	/// Sums the regular and permanent counts for one level; key 0 yields 1, like the investment
	/// getter.
	/// </summary>
	public static int GetTotalPeopleAmountByKey(int key)
	{
		if (key == 0) return 1;
		return PlayerPrefs.GetInt (PeopleKey+key, 0) + PlayerPrefs.GetInt (PermanentPeopleKey+key, 0);
	}
	static int GetPeopleAmountByKey(int key)
	{
		// Key 0 yields 1 here, so adding to key 0 writes PEOPLE_0 as 2.
		if (key == 0) return 1;
		return PlayerPrefs.GetInt (PeopleKey+key, 0);
	}
	/// <summary>
	/// PeopleCount is raised first, so the score published to the leaderboard already includes the
	/// new person. The score is published only when Facebook is logged in and the network is
	/// reachable; the level key and highest level are updated either way.
	/// </summary>
	public static void AddPeopleByKey(int key)
	{
		PeopleCount++;
		if (Facebook.Unity.FB.IsLoggedIn &&CalviNor.AppDataManager.IsNetworkReachable)
		{
			LeaderBoard.Instance.PublishScore (TotalPeopleCount);
		}
		if (key > HighestPeopleLevel) HighestPeopleLevel = key;
		PlayerPrefs.SetInt (PeopleKey+key, GetPeopleAmountByKey(key)+1);
		Debug.Log ("Highest People: " + HighestPeopleLevel);
	}
	/// <summary>
	/// Adds amount, 1 by default, to a permanent level and raises HighestPermanentPeopleLevel like
	/// the other add methods.
	/// </summary>
	static void AddPermanentPeopleByKey(int key, int amount=1)
	{
		if (key > HighestPermanentPeopleLevel) HighestPermanentPeopleLevel = key;
		PlayerPrefs.SetInt (PermanentPeopleKey+key, GetPermanentPeopleAmountByKey(key)+amount);
	}
	static int GetPermanentPeopleAmountByKey(int key)
	{
		// Unlike the other getters, key 0 yields 0 here.
		if (key == 0) return 0;
		return PlayerPrefs.GetInt (PermanentPeopleKey+key, 0);
	}
	/// <summary>
	/// Removes only the regular people keys up to HighestPeopleLevel. Permanent people keys,
	/// PeopleCount and PermanentPeopleCount are not touched.
	/// </summary>
	public static void DeleteAllPeople()
	{
		for (int i = 1; i <= HighestPeopleLevel; i++) {
			PlayerPrefs.DeleteKey(PeopleKey+i);		
		}
		HighestPeopleLevel = 0;
	}

	//Achievements
	public static bool CheckAchievementStatus(int id)
	{
		// Only a stored 1 counts as achieved; a missing key reads as not achieved.
		return (PlayerPrefs.GetInt (achievementKey+id, 0) == 1);
	}
	public static void SetAchievementStatus(int id, bool isSuccess=true)
	{
		PlayerPrefs.SetInt (achievementKey+id, isSuccess?1:0);
	}
	/// <summary>
	/// Same 1-only rule for the posted-achievement flag.
	/// </summary>
	public static bool CheckRequiredPostAchievement(int id)
	{
		return (PlayerPrefs.GetInt (PostedAchievementKey+id, 0) == 1);
	}
	public static void SetRequiredPostAchievementStatus(int id, bool isRequired=true)
	{
		PlayerPrefs.SetInt (PostedAchievementKey+id, isRequired?1:0);
	}

	/// <summary>
	/// Starts a new run. Levels go back to their start values, and when the highest investment
	/// level reaches GameSetting.EffectiveResetGameLevel the current people become permanent and
	/// the reset counter grows. People and investments are then cleared.
	/// </summary>
	public static void ResetSave()
	{
		MinerLevel = 1;
		OfflineContainerLevel = 1;
		BaseBuildingLevel = 0;

		if (HighestInvestmentLevel >= GameSetting.EffectiveResetGameLevel)
		{
			//save the game
			GameResetNumber++;
			// The loop runs to the larger of the two highest levels. Levels with no regular people
			// add 0, so only existing counts move. Example: people counts 2, 0, 1 add 2, 0 and 1
			// to permanent levels 1 to 3.
			int highestPeopleLevel = Mathf.Max(HighestPeopleLevel,HighestPermanentPeopleLevel);
			for (int i = 1; i<=highestPeopleLevel; i++)
			{
				AddPermanentPeopleByKey(i, GetPeopleAmountByKey(i));
			}
			// This must run before PeopleCount is zeroed below, or the carried total would be 0.
			PermanentPeopleCount+=PeopleCount;
		}

		// Runs whether or not the threshold was met.
		TapCountForGame = 0;
		PeopleCount = 0;
		
		// Each delete reads its highest level before setting it to 0, so these calls must come
		// before anything else resets those levels.
		DeleteAllPeople();
		DeleteAllInvestments();
	}

	/// <summary>
	/// The unlock value is stored as given. GetPatternState only treats 1 as unlocked, so 0 or any
	/// other value reads as locked.
	/// </summary>
	public static void UnlockPattern(int id, int unlock=1)
	{
		PlayerPrefs.SetInt (patternKey + id, unlock);
	}

	public static bool GetPatternState(int id)
	{
		// A missing key reads as locked.
		return PlayerPrefs.GetInt (patternKey + id, 0)==1?true:false;
	}

	public static bool GetPatternRewardState(int id)
	{
		// A missing key reads as no reward received yet.
		return PlayerPrefs.GetInt (patternKeyGotReward + id, 0)==1?true:false;
	}

	public static void SetPatternRewardState(int id, bool gotReward)
	{
		PlayerPrefs.SetInt (patternKeyGotReward + id, gotReward?1:0);
	}

	public static int BossDefeated
	{
		get{ return PlayerPrefs.GetInt ("BOSS_DEFEATED", 0);}
		// Writing this property also calls CreateBoss on the BossFightController reached through
		// SceneInstance, with the unclamped value plus 1. Example: setting 2 stores 2 and calls
		// CreateBoss(3).
		set{ 
			PlayerPrefs.SetInt("BOSS_DEFEATED",Mathf.Max(0,value));
			SceneInstance<BossFightController>.Instance.CreateBoss(value+1);
		}
	}

	public static int UnclaimedBossFightReward
	{
		get{ return PlayerPrefs.GetInt ("UNCLAIMED_BOSSFIGHT_REWARD", 0);}
		set{ 
			// Stored as given, with no clamp, unlike BossDefeated.
			PlayerPrefs.SetInt("UNCLAIMED_BOSSFIGHT_REWARD",value);
		}
	}

	public static bool IsBossFightUnlocked
	{
		// Boss mode reads as locked until a 1 is stored.
		get{ return PlayerPrefs.GetInt ("BOSS_MODE_UNLOCKED", 0)==1;}
		set{ 
			PlayerPrefs.SetInt("BOSS_MODE_UNLOCKED",value?1:0);
		}
	}
}
