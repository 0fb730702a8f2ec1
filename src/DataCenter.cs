/*
 * Holds the game's parsed configuration and the player's live economy: cash, purchase prices,
 * income rates and bonus multipliers. QueueStart runs once as a queued loading step. It first
 * parses each JSON setting string from GameSetting into typed lists and dictionaries, then derives
 * rates and prices from counts stored in GameSave, and finally loads saved cash. After that,
 * purchase, reward, exchange and offline-claim methods change RealTimeCash and GameSave together
 * and refresh the cached price of whatever they changed. Bonus getters multiply base rates by
 * permanent and temporary factors at read time, so changing a factor takes effect on the next
 * read.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;
using System;

public class DataCenter : CalviNor.QueueObject
{

	/// <summary>
	/// Global access point, assigned in Awake.
	/// </summary>
	public static DataCenter Instance;
	/// <summary>
	/// Backing value for RealTimeCash; LoadSave writes it directly through TryParse, skipping the
	/// clamp in the property.
	/// </summary>
	private double realTimeCash;

	public Dictionary<int, Investment> InvestmentList;
	/// <summary>
	/// Cached next-purchase price per investment Id. InvestmentIncreaseCalculation builds it, and
	/// UpdateInvestmentPrice refreshes one entry after each change in owned count.
	/// </summary>
	public Dictionary<int, double> InvestmentPrices;
	public List<Miner> MinerList;
	public List<OfflineContainer> OfflineContainerList;
	public List<Task> TaskList;
	public List<Achievement> AchievementList;
	public List<StyleUpgrade> StyleUpgradeList;
	public List<SuperCharge> SuperChargeList;
	public List<StoreItem> ExchangeList;
	public List<Pattern> PatternList;
	public Dictionary<string,StoreProductType> StoreProductsDic;
    /// <summary>
    /// Filled by SetStoreConfiguration with each supercharge's Quantity, keyed by its bundle ID.
    /// </summary>
    public Dictionary<string, int> SuperChargeIdList;
    public List<PresetTask> PresetTaskList;
    public Dictionary<string,KeyLocalization> KeyLocalizationPair;
    public List<Boss> BossList;
    public List<EventCardEffect> EventCardEffectList = new List<EventCardEffect>();
    public List<BasicEffect> UFOEffectList = new List<BasicEffect>();
    public List<SpinEffect> SpinEffectList = new List<SpinEffect>();
    public List<BasicEffect> PremiumSpinEffectList = new List<BasicEffect>();
    public List<BasicEffect> QuestEffectList = new List<BasicEffect>();
    public List<MailEffect> MailEffectList = new List<MailEffect>();
    public List<BasicEffect> SuperchargeEffectList = new List<BasicEffect>();


    /// <summary>
    /// Shared lookup of every effect from all seven effect lists, keyed by Id, so an Id must be
    /// unique across all of them.
    /// </summary>
    public Dictionary<int, BasicEffect> EffectDictionary = new Dictionary<int, BasicEffect>();

    public List<OnlineStoreItem> OnlineStoreList = new List<OnlineStoreItem>();
	//Temporay bonus for sprecial effect
	[HideInInspector]
	public double TemporaryInvestmentBonus = 1;

    private double temporaryTapBonus = 1;
    [HideInInspector]
    public double TemporaryTapBonus
    {
        get
        {
            // The combo multiplier is applied on read and never stored. For example, setting 2
            // with ComboTapBonus 1.5 reads back as 3.
            return temporaryTapBonus * ComboTapBonus;
        }
        set
        {
            temporaryTapBonus = value;
        }
    }



    [HideInInspector]
    public double ComboTapBonus = 1;
    public double PatternTapBonus = 1;

    [HideInInspector]
    private double investmentBonus = 1;
    [HideInInspector]
    private double tapBonus = 1;
    [HideInInspector]
    private int premiumBonus = 1;
	public double InvestmentBonus
	{
		get
		{
			return investmentBonus;
		}
	}
	public double TapBonus
	{
		get
		{
			return tapBonus;
		}
	}
	public int PremiumBonus
	{
		get
		{
			return premiumBonus;
		}
	}

	public double RealTimeCash
	{
		get { return realTimeCash; }
		// Clamping here keeps cash from going below zero through any setter path. For example, a
		// loss larger than the balance leaves 0.
		set { realTimeCash = Math.Max(0, value); }
	}

	private double basicInvestmentIncrease;
	public double BasicInvestmentIncrease
	{
		get
		{
            // Applies the permanent bonus at read time. For example, a base of 40 with
            // investmentBonus 6 reads as 240.
            return basicInvestmentIncrease * investmentBonus;
		}
	}

	private double basicTapIncrease;
	public double BasicTapIncrease
	{
		get
		{
			return basicTapIncrease * tapBonus;
		}
	}

	public double NextBasicTapIncrease
	{
		get
		{
			// Tap rate after buying the next miner, with the bonus applied to the new modifier
			// too. NextMiner indexes by the current level, which is the zero-based position of the
			// next miner.
			return BasicTapIncrease + NextMiner.Modifier * TapBonus;
		}
	}

    public double GetIncreaseByTap()
    {
        // Full tap value: basicTapIncrease × tapBonus × temporaryTapBonus × ComboTapBonus.
        return BasicTapIncrease * TemporaryTapBonus;
    }

    public double GetIncreaseByInvestment()
    {
        return BasicInvestmentIncrease * TemporaryInvestmentBonus;
    }

    /// <summary>
    /// Static maps from bundle ID to gem quantity and to local price text. SetStoreConfiguration
    /// adds entries but never clears them, so they outlive reloads of the store data.
    /// </summary>
    public static Dictionary<string,int> IAPGemsQuantityList = new Dictionary<string, int>();
    public static Dictionary<string, string> ProductLocalPriceList = new Dictionary<string, string>();

    #region Queue Method
    /// <summary>
    /// Runs synchronously. Parsing must come before the calculations, because they read
    /// InvestmentList, MinerList, OfflineContainerList and the max levels set there. LoadSave runs
    /// last and only sets cash.
    /// </summary>
    public override void QueueStart()
    {
        Status = CalviNor.QueueStatus.Executing;
		Debug.Log("Read Data");
        
        SetGameConfiguration();
		SetQuestConfiguration();
        SetEffectConfiguration();
        SetStoreConfiguration();
        SetStyleConfiguration();
        SetPresetData();
        SetKeyLocalization();
        SetPatternConfiguration();
        GameBonusCalculation();
        InvestmentIncreaseCalculation();
        TapIncreaseCalculation();
        OfflineContainerVolumeCalculation();
        LoadSave();
        QueueCompleted();
    }

    public override void QueueCompleted()
    {
        Status = CalviNor.QueueStatus.Completed;
    }
    #endregion
    void Awake()
    {
        Instance = this;
	}
   
    #region Class Function
    public Investment GetInvestmentById(int i)
    {
		// The log only reports a missing Id. The dictionary indexer below still throws
		// KeyNotFoundException in that case.
		if (!InvestmentList.ContainsKey (i)) {
			Debug.Log ("Dont exist ID: " + i);
		}
        return InvestmentList[i];
    }

	public double GetInvestmentCPSById(int i){
		// Rate of a single unit of this investment with the permanent bonus, without the temporary
		// bonus.
		return InvestmentList [i].BaseCps * InvestmentBonus;
	}

    public double GetInvestmentPriceById(int i)
    {
        return InvestmentPrices[i];
    }

    public float GetInvestmentPricePercentageById(int i)
    {
        // Affordability ratio for progress bars, capped at 1. For example, cash 50 and price 200
        // gives 0.25.
        double price = InvestmentPrices[i];
        if (RealTimeCash >= price)
            return 1f;
        else
            return (float)(RealTimeCash / price);
    }


    //
    //Miner Related
    //
    private int maxMinerLevel;
    public int MaxMinerLevel
    {
        get
        {
            return this.maxMinerLevel;
        }
    }
    private double minerPrice;
    public Miner CurrentMiner
    {
        get
        {
            // Miner level n maps to MinerList[n-1] because the list is sorted by Id, with Ids
            // starting at 1.
            return MinerList[GameSave.MinerLevel - 1];
        }
    }

    public Miner NextMiner
    {
        get
        {
            return MinerList[GameSave.MinerLevel];
        }
    }

    public double NextMinerPrice
    {
        get
        {
            return this.minerPrice;
        }
    }

    public float MinerPricePercentage
    {
        get
        {
            // At max level minerPrice is 0, so any cash reads as fully affordable (1).
            if (RealTimeCash >= this.minerPrice)
                return 1f;
            else
                return (float)(RealTimeCash / this.minerPrice);
        }
    }
    //
    //Miner Related
    //

    //
    //OfflineContainer Related
    //
    private int maxOfflineContainerLevel;
    public int MaxOfflineContainerLevel
    {
        get
        {
            return this.maxOfflineContainerLevel;
        }
    }
    private double offlineContainerPrice;
    public OfflineContainer NextOfflineContainer
    {
        get
        {
            // Uses the current level as a zero-based index, so this is the container one level
            // above the owned one.
            return OfflineContainerList[GameSave.OfflineContainerLevel];
        }
    }

    public double NextOfflineContainerPrice
    {
        get
        {
            return this.offlineContainerPrice;
        }
    }

    public float OfflineContainerPricePercentage
    {
        get
        {
            if (RealTimeCash >= this.offlineContainerPrice)
                return 1f;
            else
                return (float)(RealTimeCash / this.offlineContainerPrice);
        }
    }
    //
    //OfflineContainer Related
    //

    public int AmountOfInvestment
    {
        get
        {
            return InvestmentList.Count;
        }
    }

    public double OfflineContainerVolume
    {
        get
        {
            return offlineContainerVolume;
        }
    }

    public double NextOfflineContainerVolume
    {
        get
        {
            // Volume after buying the next container, computed as the current total plus that
            // container's Modifier.
            return offlineContainerVolume + NextOfflineContainer.Modifier;
        }
    }

    /// <summary>
    /// Builds a list of Id and weight pairs for the given source and lets Calculation.GetRandomID
    /// pick one. Some effects are filtered out based on game state. An unmatched source yields an
    /// empty list, which is still passed on.
    /// </summary>
    public int GetRandomEffectID(ActionSource source,bool isAdv =false)
    {
        List<ProbabilitySet> list = new List<ProbabilitySet>();
        switch(source)
        {
            case (ActionSource.EventCard):
                // Read once before the loop because every event card is checked against it.
                int highestInvestmentLevel = GameSave.HighestInvestmentLevel;
                //Adv event card if didnt match special role
                if (GameSave.MinerLevel >= 25)
                    isAdv = true;
                for (int i =0; i < EventCardEffectList.Count; i++)
                {
                    //Dont show special event card if players dont have any investment
                    if (highestInvestmentLevel == 0 && EventCardEffectList[i].Id == 8)
                        continue;
                    // isAdv changes which probability an event card uses, and it is forced on from
                    // miner level 25 whatever the caller passed.
                    list.Add(new ProbabilitySet(EventCardEffectList[i].Id, EventCardEffectList[i].GetProbability(isAdv)));
                }
                break;
            case (ActionSource.Mail):

                for (int i = 0; i < MailEffectList.Count; i++)
                {
                    //Dont show random style offer
                    if (MailEffectList[i].Id == 31)
                        continue;
                    list.Add(new ProbabilitySet(MailEffectList[i].Id, MailEffectList[i].GetProbability()));
                }
                break;
            case (ActionSource.Spin):
                for (int i = 0; i < SpinEffectList.Count; i++)
                {
                    // Spin effects also take isAdv, but here it is never overridden.
                    list.Add(new ProbabilitySet(SpinEffectList[i].Id, SpinEffectList[i].GetProbability(isAdv)));
                }
                break;
            case (ActionSource.PremiumSpin):
                for (int i = 0; i < PremiumSpinEffectList.Count; i++)
                {
                    list.Add(new ProbabilitySet(PremiumSpinEffectList[i].Id, PremiumSpinEffectList[i].GetProbability()));
                }
                break;
            case (ActionSource.Task):
                for (int i = 0; i < QuestEffectList.Count; i++)
                {
                    list.Add(new ProbabilitySet(QuestEffectList[i].Id, QuestEffectList[i].GetProbability()));
                }
                break;
            case (ActionSource.UFO):
                for (int i = 0; i < UFOEffectList.Count; i++)
                {
                    //no more awarding gem if already max out.
                    if (GameSave.DailyGemReward >= GameSave.MaxDailyGemReward && UFOEffectList[i].Id == 14)
                        continue;
                    // Gem effect 14 returns to the pool once DailyGemReward drops below
                    // MaxDailyGemReward.
                    list.Add(new ProbabilitySet(UFOEffectList[i].Id, UFOEffectList[i].GetProbability()));
                }
                break;
            default:
                break;
        }
        if (list != null)
            return Calculation.GetRandomID(list);
        else
        {
            Debug.Log("DataCenter: Effect Setting problem or wrong source");
            return 0;
        }
    }

    public Boss GetBossById(int i)
    {
        // Boss Ids start at 1 and follow the order of bossList in the JSON, which is not sorted.
        return BossList[i - 1];
    }
    #endregion
    #region Useful Function
    #region BASIC FUNCTIONS
    public double TapIncreasePerTap()
    {
        // Adds the tap value to cash and returns the same value for display.
        RealTimeCash += GetIncreaseByTap();
        return GetIncreaseByTap();
    }

    /// <summary>
    /// price is set even when the purchase fails, so the caller can show the missing amount. On
    /// success this deducts cash, adds one unit's BaseCps to the base rate and increments the saved
    /// count. The price is refreshed last so it uses the new count.
    /// </summary>
    public bool InvestmentPurchase(int id,out double price)
    {
        Investment investment = InvestmentList[id];
        price = GetInvestmentPriceById(id);
        if (price > RealTimeCash)
            return false;
        RealTimeCash -= (price);
		basicInvestmentIncrease += investment.BaseCps;
        GameSave.AddInvestmentByKey(id);
        UpdateInvestmentPrice(id);
        return true;
    }

    public bool MinerPurchase(out double price)
    {
        Miner miner = MinerList[GameSave.MinerLevel];
        //check for miner setting
        if (miner.Id != GameSave.MinerLevel+1)
            Debug.LogWarning("DataCenter: MinerSetting may has problem. purchased miner's id must equal to minerlevel");
        price = miner.Cost;
        if (price > RealTimeCash)
            return false;
        RealTimeCash -= (price);
        // Adds the new miner's modifier to the base tap rate without recomputing from the full
        // list. Example: level 3 buys MinerList[3] (Id 4) and becomes level 4, and
        // UpdateMinerPrice then reads MinerList[4], or 0 at max level.
        basicTapIncrease += miner.Modifier;
        GameSave.MinerLevel += 1;
        UpdateMinerPrice();
        return true;
    }

    public bool OfflineContainerPurchase(out double price)
    {
        OfflineContainer oc = OfflineContainerList[GameSave.OfflineContainerLevel];
        if (oc.Id != GameSave.OfflineContainerLevel+1)
            Debug.LogWarning("DataCenter: OfflineContainerSetting may has problem. purchased OfflineContainer's id must equal to OfflineContainerLevel");
        price = oc.Cost;
        if (price > RealTimeCash)
            return false;
        RealTimeCash -= (price);
        // Volume grows by the bought container's Modifier, following the same index and Id rule as
        // MinerPurchase.
        offlineContainerVolume += oc.Modifier;
        GameSave.OfflineContainerLevel += 1;
        UpdateOfflineContainerPrice();
        return true;
    }

    /// <summary>
    /// Moves the stored pending amount into cash, then resets the flag and sets the amount to "0".
    /// If the saved string does not parse, nothing changes and the result is 0.
    /// </summary>
    public double OfflineClaimCollect()
    {
        double increase = 0;
        if (Double.TryParse(GameSave.OfflineClaimAmount, out increase))
        {
            Debug.Log("Got offline claim: " + increase);
            RealTimeCash += increase;
            GameSave.IsOfflineClaim = false;
            GameSave.OfflineClaimAmount = "0";
        }
        return increase;
    }

    /// <summary>
    /// Adds income for the given duration to the pending amount, capped at the container volume and
    /// rounded, then stores it as a string. Example: rate 10, duration 60, pending 100 and volume
    /// 500 give min(700, 500) = 500.
    /// </summary>
    public void OfflineClaimCalculation(int duration)
    {
        double amount = BasicInvestmentIncrease;
        if (amount > 0)
        {
            double currentValue;
            if (Double.TryParse(GameSave.OfflineClaimAmount, out currentValue))
                GameSave.OfflineClaimAmount = Math.Round(Math.Min((amount * duration) + currentValue, this.OfflineContainerVolume)).ToString();
            else
                GameSave.OfflineClaimAmount = Math.Round(Math.Min((amount * duration), this.OfflineContainerVolume)).ToString();
            GameSave.IsOfflineClaim = true;
            Debug.Log("ActionController: Offline Claim has: " + GameSave.OfflineClaimAmount);
        }
        else
        {
            Debug.Log("ActionController: No offline claim because no investment");
        }
    }

    /// <summary>
    /// Time left until the container is full, truncated to an int. Example: (500 - 100) / 10 = 40.
    /// Returns -1 when there is no income. A full container gives 0.
    /// </summary>
    public int GetFullOfflineClaimRequireTime()
    {
        double amount = BasicInvestmentIncrease;
        if (amount > 0)
        {
            double currentValue;
            if (Double.TryParse(GameSave.OfflineClaimAmount, out currentValue))
                return (int)((this.OfflineContainerVolume - currentValue) / amount);
            else
                return (int)((this.OfflineContainerVolume) / amount);
        }
        else
            return -1;
    }

    #endregion
    #region Reward Calculation
    public double GainMainCurrencyWithModifier(float modifier)
    {
        // The floor of 1 keeps the reward above zero for players with no income. For example, rate
        // 0 with modifier 30 still grants 30.
        double currency = Math.Max(1, this.BasicInvestmentIncrease) * modifier;
        RealTimeCash += currency;
        return currency;
    }

    public int GainPremiumCurrency(int amount)
    {
        int currency = amount;
        GameSave.Gem += currency;
        return currency;
    }

    public double LoseMainCurrencyWithModifier(double modifier)
    {
        // Returns a negative amount. For example, cash 1000 with modifier 0.25 returns -250 and
        // leaves 750.
        double currency = -1 * RealTimeCash * modifier;
        RealTimeCash += currency;
        return currency;
    }

    public void LoseInvestment()
    {
        // Without this guard the level 0 would be used as an investment key.
        if (GameSave.HighestInvestmentLevel == 0)
        {
            Debug.LogWarning("LoseInvestment: HighestInvestmentLevel must greater than 0");
            return;
        }
        // The highest owned level also serves as that investment's key in InvestmentList.
        int investmentlevel = GameSave.HighestInvestmentLevel;
        Debug.Log("DataCenter: Remove Investment " + investmentlevel);
        // Reducing the saved count first means UpdateInvestmentPrice recomputes the cost for the
        // lowered count.
        GameSave.ReduceLastInvestment();
        Investment ivs = InvestmentList[investmentlevel];
        basicInvestmentIncrease -= ivs.BaseCps;
        UpdateInvestmentPrice(investmentlevel);
    }
    #endregion
    #region Exchange
    public bool Exchange(int id,out double currncyAmount,out int premiumAmount)
    {
        // ExchangeList is sorted by Id and indexed by the id passed in, so list position and Id
        // are expected to match. A mismatch only logs a warning.
        StoreItem x = ExchangeList[id];
        //Check exchange Id
        if(x.Id!=id)
        {
            Debug.LogWarning("Problem of exchange setting");
        }
        int premiumCost = x.PremiumPrice;
        if(premiumCost> GameSave.Gem)
        {
            currncyAmount = 0;
            premiumAmount = 0;
            return false;
        }
        // Cash gained scales with current income and has a floor of 1. For example, Quantity 100
        // at rate 5 gives 500 cash for PremiumPrice gems.
        currncyAmount = Math.Max(1, this.BasicInvestmentIncrease) * x.Quantity;
        premiumAmount = premiumCost;
        RealTimeCash += currncyAmount;
        GameSave.Gem -= premiumCost;
        return true;
    }

    #endregion
    #endregion

    #region SetData
    private void SetPatternConfiguration()
    {
        SetPatternConfiguration(GameSetting.PatternConfiguration);
    }

    private void SetPatternConfiguration(string jsonString)
    {
        // An empty string keeps the previous PatternList unchanged.
        if(string.IsNullOrEmpty(jsonString))
        {

        }
        else
        {
            try
            {
                JSONNode parsedData = JSON.Parse(jsonString);
                if (parsedData != null)
                {
                    // Parse errors are caught and logged, so a bad string leaves the old list, or
                    // only some of it replaced.
                    SetDataToList<Pattern>(parsedData["patternList"].AsArray, out PatternList);
                    //sort from small to big
                    PatternList.Sort(delegate (Pattern x, Pattern y)
                    {
                        return x.Id.CompareTo(y.Id);
                    });
                }
            }
            catch (Exception e)
            {
                Debug.Log("Update Pattern Data Fail: " + e.Message);

            }
        }
    }

    private void SetGameConfiguration()
    {
        JSONNode jsonRootObject = JSON.Parse(GameSetting.GameConfiguration);
        // Investments are keyed by their own Id. Later entries with a duplicate Id are dropped.
        SetDataToDictionary<Investment>(jsonRootObject["investmentList"].AsArray,out InvestmentList);

        SetDataToList<Miner>(jsonRootObject["minerList"].AsArray,out MinerList);
        MinerList.Sort(delegate (Miner x, Miner y)
        {
            return x.Id.CompareTo(y.Id);
        });
        SetDataToList<OfflineContainer>(jsonRootObject["offlineContainerList"].AsArray, out OfflineContainerList);
        OfflineContainerList.Sort(delegate (OfflineContainer x, OfflineContainer y)
        {
            return x.Id.CompareTo(y.Id);
        });
        // Max levels equal the entry counts, so Ids are expected to run from 1 to the count.
        maxMinerLevel = MinerList.Count;
        maxOfflineContainerLevel = OfflineContainerList.Count;
        SetDataToList<Boss>(jsonRootObject["bossList"].AsArray, out BossList);
        //Check current data
        Debug.Log("MaxMinerLevel: " + maxMinerLevel);
        Debug.Log("MaxOfflineContainerLevel: " + maxOfflineContainerLevel);
    }

    private void SetQuestConfiguration()
    {
        JSONNode jsonRootObject = JSON.Parse(GameSetting.QuestConfiguration);

        // Tasks and achievements are sorted by Id after parsing, whatever their order in the JSON.
        SetDataToList<Task>(jsonRootObject["taskList"].AsArray, out TaskList);
        TaskList.Sort(delegate (Task x, Task y)
        {
            return x.Id.CompareTo(y.Id);
        });
        SetDataToList<Achievement>(jsonRootObject["achievementList"].AsArray, out AchievementList);
        AchievementList.Sort(delegate(Achievement x,Achievement y)
        {
            return x.Id.CompareTo(y.Id);
        });
        //Check current data
        Debug.Log("Task Number: " + TaskList.Count);
        Debug.Log("Achievement Number: " + AchievementList.Count);
    }

    private void SetStoreConfiguration()
    {
        SetStoreConfiguration(GameSetting.StoreConfiguration);
    }

    /// <summary>
    /// Public so store data can be swapped in later. StoreProductsDic is rebuilt on each call, but
    /// the lists are replaced only for sections present in the JSON.
    /// </summary>
    public void SetStoreConfiguration(string jsonString)
    {
        if(string.IsNullOrEmpty(jsonString))
        {
            return;
        }
        else
        {
            try
            {
                StoreProductsDic = new Dictionary<string, StoreProductType>();
                JSONNode parsedData = JSON.Parse(jsonString);
                if(parsedData["iapList"]!=null)
                {
                    SetDataToList<OnlineStoreItem>(parsedData["iapList"].AsArray,out OnlineStoreList);
                    OnlineStoreList.Sort(delegate (OnlineStoreItem x, OnlineStoreItem y)
                    {
                        return x.Id.CompareTo(y.Id);
                    });
                    for (int i = 0; i < OnlineStoreList.Count; i++)
                    {
                        // Entries with bundle ID "N/A" are left out of the product-type map.
                        if (OnlineStoreList[i].BundleID != "N/A")
                            StoreProductsDic[OnlineStoreList[i].BundleID] = StoreProductType.IAP;
                    }
                    for (int i = 0; i < OnlineStoreList.Count; i++)
                    {
                        // Unlike the loop above, this adds every item, "N/A" included. A repeated
                        // bundle ID overwrites the earlier quantity.
                        IAPGemsQuantityList[OnlineStoreList[i].BundleID] = OnlineStoreList[i].Quantity;
                    }
                }

                if (parsedData["superchargeList"] != null)
                {
                    SetDataToList<SuperCharge>(parsedData["superchargeList"].AsArray, out SuperChargeList);
                    SuperChargeList.Sort(delegate (SuperCharge x, SuperCharge y)
                    {
                        return x.Id.CompareTo(y.Id);
                    });
                    for (int i = 0; i < SuperChargeList.Count; i++)
                    {
                        if (SuperChargeList[i].BundleID != "N/A")
                            StoreProductsDic[SuperChargeList[i].BundleID] = StoreProductType.SuperCharge;
                    }
                    SuperChargeIdList = new Dictionary<string, int>();
                    for (int i = 0; i < SuperChargeList.Count; i++)
                    {
                        SuperChargeIdList[SuperChargeList[i].BundleID] = SuperChargeList[i].Quantity;
                    }
                }

                if (parsedData["exchangeList"] != null)
                {
                    SetDataToList<StoreItem>(parsedData["exchangeList"].AsArray, out ExchangeList);
                    ExchangeList.Sort(delegate (StoreItem x, StoreItem y)
                    {
                        return x.Id.CompareTo(y.Id);
                    });
                    // The premium spin product type is registered only when an exchange list is
                    // present.
                    StoreProductsDic["premiumspin"] = StoreProductType.Spin;
                }
            }
            catch(Exception e)
            {
                Debug.Log("Update Store Data Fail: " + e.Message);

            }
        }
    }

    private void SetEffectConfiguration()
    {
        // Each section appends to its list and to EffectDictionary. Dictionary.Add throws on a
        // repeated Id, which stops loading of the remaining sections.
        JSONNode jsonRootObject = JSON.Parse(GameSetting.EffectConfiguration);

        //EventCardSetting
        JSONArray jsonArray = jsonRootObject["eventCardEffectList"].AsArray;
        for (int i = 0; i < jsonArray.Count; i++)
        {
            EventCardEffect x = new EventCardEffect(jsonArray[i]);
            EventCardEffectList.Add(x);
            EffectDictionary.Add(x.Id, x);
        }

        //UFOSetting
        jsonArray = jsonRootObject["ufoEffectList"].AsArray;
        for (int i = 0; i < jsonArray.Count; i++)
        {
            BasicEffect x = new BasicEffect(jsonArray[i]);
            UFOEffectList.Add(x);
            EffectDictionary.Add(x.Id, x);
        }

        //SpinSetting
        jsonArray = jsonRootObject["spinEffectList"].AsArray;
        for (int i = 0; i < jsonArray.Count; i++)
        {
            SpinEffect x = new SpinEffect(jsonArray[i]);
            SpinEffectList.Add(x);
            EffectDictionary.Add(x.Id, x);
        }

        //PremiumSpinSetting
        jsonArray = jsonRootObject["premiumSpinEffectList"].AsArray;
        for (int i = 0; i < jsonArray.Count; i++)
        {
            BasicEffect x = new BasicEffect(jsonArray[i]);
            PremiumSpinEffectList.Add(x);
            EffectDictionary.Add(x.Id, x);
        }

        //TaskSetting
        jsonArray = jsonRootObject["questEffectList"].AsArray;
        for (int i = 0; i < jsonArray.Count; i++)
        {
            BasicEffect x = new BasicEffect(jsonArray[i]);
            QuestEffectList.Add(x);
            EffectDictionary.Add(x.Id, x);
        }

        //MailSetting
        jsonArray = jsonRootObject["mailEffectList"].AsArray;
        for (int i = 0; i < jsonArray.Count; i++)
        {
            MailEffect x = new MailEffect(jsonArray[i]);
            MailEffectList.Add(x);
            EffectDictionary.Add(x.Id, x);
        }

        //SuperchargeSetting
        jsonArray = jsonRootObject["superchargeEffectList"].AsArray;
        for (int i = 0; i < jsonArray.Count; i++)
        {
            BasicEffect x = new BasicEffect(jsonArray[i]);
            SuperchargeEffectList.Add(x);
            EffectDictionary.Add(x.Id, x);
        }
        //Check
        Debug.Log("Total Effect Number: " + EffectDictionary.Count);
    }

    private void SetStyleConfiguration()
    {
        StyleUpgradeList = new List<StyleUpgrade>();
        JSONNode jsonRootObject = JSON.Parse(GameSetting.StyleUpgradeConfiguration);
        // Styles are rebuilt from scratch and sorted by Id.
        JSONArray jsonArray = jsonRootObject["styleList"].AsArray;
        for (int i = 0; i < jsonArray.Count; i++)
        {
            StyleUpgrade x = new StyleUpgrade(jsonArray[i]);
            StyleUpgradeList.Add(x);
        }
        //sort from small to big
        StyleUpgradeList.Sort(delegate (StyleUpgrade x, StyleUpgrade y)
        {
            return x.Id.CompareTo(y.Id);
        });
    }

    private void SetPresetData()
    {
        // With progress -1 the tutorial data is not parsed and PresetTaskList keeps its previous
        // value, which is null if nothing set it.
        if (GameSave.PresetTaskProgress != -1)
        {
            JSONNode jsonRootObject = JSON.Parse(GameSetting.PresetData);
            JSONArray jsonArray = jsonRootObject["tutorialTask"].AsArray;
            PresetTaskList = new List<PresetTask>();
            for (int i = 0; i < jsonArray.Count; i++)
            {
                PresetTask x = new PresetTask(jsonArray[i]);
                PresetTaskList.Add(x);
            }
            PresetTaskList.Sort(delegate (PresetTask x, PresetTask y)
            {
                // Tutorial tasks are sorted by Order, not by Id.
                return x.Order.CompareTo(y.Order);
            });
        }
    }

    private void SetKeyLocalization()
    {
        KeyLocalizationPair = new Dictionary<string, KeyLocalization>();
        JSONNode jsonRootObject = JSON.Parse(GameSetting.KeyMessage);
        JSONArray jsonArray = jsonRootObject["keyMessage"].AsArray;
        for (int i = 0; i < jsonArray.Count; i++)
        {
            KeyLocalization x = new KeyLocalization(jsonArray[i]);
            // Add throws on a repeated key, ending the load.
            KeyLocalizationPair.Add(x.Key,x);
        }
    }

    //
    //Generic Function
    //
    private void SetDataToList<T>(JSONArray array, out List<T> list) where T : GameDataObject, new()
    {
        // Creates each item through the parameterless constructor and fills it with SetData. The
        // out list is always new, so earlier contents are discarded.
        list = new List<T>();
        for (int i = 0; i < array.Count; i++)
        {
            T obj = new T();
            obj.SetData(array[i]);
            list.Add(obj);
        }
    }

    private void SetDataToDictionary<T>(JSONArray array, out Dictionary<int,T> dic) where T : GameDataObject, new()
    {
        dic = new Dictionary<int,T>();
        for (int i = 0; i < array.Count; i++)
        {
            T obj = new T();
            obj.SetData(array[i]);
            // Keeps the first item with a given Id and silently skips later ones.
            if (!dic.ContainsKey(obj.Id))
            {
                dic.Add(obj.Id,obj);
            }
        }
    }


    #endregion
    #region LoadData
    private void LoadSave()
    {

		// If the saved string does not parse, cash is reset to 0.
		if (!double.TryParse (GameSave.Cash, out realTimeCash))
			RealTimeCash = 0;

    }
    #endregion
    #region Calculation

    private void GameBonusCalculation()
    {
        //Temporary Effect Calculation
        TemporaryInvestmentBonus = 1;
        TemporaryTapBonus = 1;

        // Each reset adds one to the multiplier. Example: 2 resets with double currency gives 1 ×
        // 2 × 3 = 6 for both investment and tap.
        double amountOfBonus = GameSave.GameResetNumber  + 1;

        if (GameSave.IsDoubleCurrency)
            DoubleCurrencyPurchased();
        investmentBonus *= amountOfBonus;
        tapBonus *= amountOfBonus;

    }

    /// <summary>
    /// Public so a purchase can apply the doubling right away. Each call multiplies again, while
    /// premiumBonus is set to 2 rather than multiplied.
    /// </summary>
    public void DoubleCurrencyPurchased()
    {
        investmentBonus *= 2;
        tapBonus *= 2;
        premiumBonus = 2;
    }
    private void InvestmentIncreaseCalculation()
    {
        basicInvestmentIncrease = 0;
        InvestmentPrices = new Dictionary<int, double>();
        foreach (KeyValuePair<int, Investment> entry in InvestmentList)
        {
            int currentLevel = GameSave.GetInvestmentAmountByKey(entry.Key);
            InvestmentPrices.Add(entry.Value.Id, entry.Value.GetCost(currentLevel));

            // Base rate is the sum of BaseCps × owned count. For example, BaseCps 2 with 5 owned
            // contributes 10. Prices are keyed by Id, which equals the key because
            // SetDataToDictionary keys by Id.
            basicInvestmentIncrease += entry.Value.BaseCps * currentLevel;
        }
        //setting check
        Debug.Log("BasicInvestmentIncrease: " + basicInvestmentIncrease);
    }

    private void UpdateInvestmentPrice(int i)
    {
        Investment currentInv = InvestmentList[i];
        // Cost is taken from the investment's current saved count, so this must run after the
        // count changes.
        InvestmentPrices[currentInv.Id] = currentInv.GetCost(GameSave.GetInvestmentAmountByKey(i));

    }



    private void UpdateMinerPrice()
    {
        if (GameSave.MinerLevel == MaxMinerLevel)
        {
            // 0 marks that no further miner can be bought.
            this.minerPrice = 0;
        }
        else
        {
            this.minerPrice = MinerList[GameSave.MinerLevel].Cost;
        }
    }

    private void UpdateOfflineContainerPrice()
    {
        if (GameSave.OfflineContainerLevel == MaxOfflineContainerLevel)
        {
            this.offlineContainerPrice = 0;
        }
        else
        {
            this.offlineContainerPrice = OfflineContainerList[GameSave.OfflineContainerLevel].Cost;
        }
    }

    private void TapIncreaseCalculation()
    {
        basicTapIncrease = 0;
        // Sums the first min(level, MaxBaseBuildingLevel) miner modifiers. For example, level 3
        // sums MinerList[0] through MinerList[2].
        int level = Mathf.Min(GameSave.MinerLevel, GameSetting.MaxBaseBuildingLevel);
        for (int i = 0; i < level; i++)
        {
            this.basicTapIncrease += MinerList[i].Modifier;
        }
        UpdateMinerPrice();

        //setting check
        Debug.Log("BasicTapIncrease: " + basicTapIncrease);
    }

    private double offlineContainerVolume;
    private void OfflineContainerVolumeCalculation()
    {
        offlineContainerVolume = 0;
        // Total volume is rebuilt from the first min(level, MaxOfflineContainerLevel) container
        // modifiers, then the next price is refreshed.
        int level = Mathf.Min(GameSave.OfflineContainerLevel, GameSetting.MaxOfflineContainerLevel);
        for (int i = 0; i < level; i++)
        {
            this.offlineContainerVolume += OfflineContainerList[i].Modifier;
        }
        UpdateOfflineContainerPrice();
        //setting check
        Debug.Log("OfflineConatinerVolume: " + offlineContainerVolume);
        Debug.Log("OfflineConatinerPrice: " + offlineContainerPrice);
    }
    #endregion
}
