/*
 * Holds the game's tuning numbers as static constants and gives other classes the JSON text of the
 * configuration assets kept under Resources/GameSetting. Callers read the members directly without
 * creating an instance. EffectiveResetGameLevel is the only value computed from save data. Every
 * configuration property loads its asset again on each read, with nothing cached between calls.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameSetting {
	
	public static string storeURL = "market://details?id=com.alvavo.google.Musici";
	/// <summary>
	/// This is read once, when the class is first used, so it holds whatever
	/// CurrentBundleVersion.version was at that moment.
	/// </summary>
	public static string Version = CurrentBundleVersion.version;

    // Available versions, compatible to save data
	public static readonly string[] PreviousVersions = new []{"1.2.0", "1.1.1", "1.1.0"};

    #region Investment Screen

    // Time required to claim offline earnings
    public const int MinimumOfflineClaimDuration = 60;
    
    // Music player
    public const int SleepTime = 20;
    public const int MaxFacebookReward = 25;

    #endregion

    #region Effect Feature

    // Tap Effect Trigger Boundaries
    public const int ComboLevel1 = 2;
    public const int ComboLevel2 = 10;
    public const int ComboLevel3 = 20;

    // Combo Bonus
    public const int ComboBonusLevel1 = 10;
    public const int ComboBonusLevel2 = 50;
    public const int ComboBonusLevel3 = 100;
    public const int ComboBonusLevel4 = 200;
    public const int ComboBonusLevel5 = 500;

    #endregion

    #region Patterns Feature

    // HighestInvestmentRequirement for unlocing Pattern feature
    public const int PatternUnlockCondition = 3;
    
    #endregion

    #region Boss Fight Feature
	
	// HighestInvestmentRequirement for unlocking Boss Fight feature
	public const int BossFightUnlockCondition = 6;

	// Boss Fight time gap
	public const int BossFightTime = 300;
	
	// Boss Punish Time in seconds
	public const int BossPunishTime = 60;

	// Song Cooldown in seconds
	public const int SongCooldown = 900;
	
	// Boss Attributes
	public const float BossFightBaseForce = 10.0f;
	public const float BossFightWeaknessModifier = 1.5f;
    public const float BossFightWeaknessPatternModifier = 10.0f;
    public const float BossFightFriendModifier = 0.05f;
	public const int BossFightSongCooldown = 900;
	public const int BossBaseHP = 5000;
	public const float BossHPModifier = 1.05f;

	// Boss Teleport
	public const int BossTeleportStageRequirement = 5;
	public const float BossTeleportChanceModifier = 0.25f;
	public const float BossMaxTeleportChance = 10;
	
	// Boss Rewards
	public const int BossBaseGemReward = 5;
	public const float BossGemRewardModifier = 0.2f;
	public const int BossMaxGemReward = 100;
	
	#endregion

    #region EasterEgg

    public const int MaxEasterEggNumber = 10;

    #endregion

    #region Store and Building related
    public const int StandardSpinCost = 10;
    public const int MaxBuildingCount = 18;
    public const int MaxBaseBuildingLevel = 90;
	public const int MaxOfflineContainerLevel = 40;
    #endregion

    // Investment Screen
    public static int EffectiveResetGameLevel {
        get {
            // This grows by one per game reset and is capped at MaxBuildingCount. For example, 3
            // resets give 13, while 8 or more resets give 18.
            return Mathf.Min(10 + GameSave.GameResetNumber, MaxBuildingCount);
        }
    }

    /// <summary>
    /// The list is readonly only as a reference, so its items can still be changed at runtime. The
    /// values ascend from 1 to 100.
    /// </summary>
    public static readonly List<int> AddPeopleRequirement = new List<int> {
        1,
		5,
        15,
		30,
		50,
        100
    };

    // Planet level that display people count
    public static int[] DisplayPeopleInPlanetLevel = new int[] {
			15,
			20,
			25,
			30
	};
	
	#region Configuration

    public const int NumberOfGameInfo = 14;
    
	/// <summary>
	/// Each read calls Resources.Load again, so a caller that reads this repeatedly reloads the
	/// asset every time. The asset must exist at this path and be a TextAsset, because the as cast
	/// yields null otherwise and reading .text then throws.
	/// </summary>
	public static string GameConfiguration {
		get {
			TextAsset jsonAsset = Resources.Load("GameSetting/GameConfiguration") as TextAsset;
			return jsonAsset.text;
		}
	}
	
	public static string QuestConfiguration {
		get {
			TextAsset jsonAsset = Resources.Load("GameSetting/QuestConfiguration") as TextAsset;
			return jsonAsset.text;
		}
	}
	
	public static string StoreConfiguration {
		get {
			TextAsset jsonAsset = Resources.Load("GameSetting/StoreConfiguration") as TextAsset;
			return jsonAsset.text;
		}
	}
	
	public static string EffectConfiguration {
		get {
			TextAsset jsonAsset = Resources.Load("GameSetting/EffectConfiguration") as TextAsset;
			return jsonAsset.text;
		}
	}
	
	public static string StyleUpgradeConfiguration {
		get {
			TextAsset jsonAsset = Resources.Load("GameSetting/StyleUpgradeConfiguration") as TextAsset;
			return jsonAsset.text;
		}
	}

	/// <summary>
	/// This uses the same per-read loading rule as the configuration properties, and it has the
	/// same requirement that the asset be a TextAsset at this path.
	/// </summary>
	public static string PresetData {
		get {
			TextAsset jsonAsset = Resources.Load("GameSetting/PresetData") as TextAsset;
			return jsonAsset.text;
		}
	}
	
	public static string KeyMessage {
		get {
			TextAsset jsonAsset = Resources.Load("GameSetting/KeyMessage") as TextAsset;
			return jsonAsset.text;
		}
	}
	
	/// <summary>
	/// The pattern configuration is loaded like the others and is not tied to
	/// PatternUnlockCondition here.
	/// </summary>
	public static string PatternConfiguration {
		get {
			TextAsset jsonAsset = Resources.Load("GameSetting/PatternConfiguration") as TextAsset;
			return jsonAsset.text;
		}
	}

    #endregion

}
