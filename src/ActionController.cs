using UnityEngine;
using System.Collections;
using CalviNor;

/// <summary>
/// Joins the player to DataCenter: every gain, loss and purchase goes through DataCenter and then
/// raises its event for the listeners (tasks, achievements, views). It also claims the offline
/// earnings on start and on resume.
/// </summary>
public class ActionController : MonoBehaviour
{
    static ActionController instance;

    /// <summary>
    /// Set in Awake. Listeners subscribe in their OnEnable, which can come before this Awake (the
    /// editor ran this script first), so until then the scene's one is looked up.
    /// </summary>
    public static ActionController Instance
    {
        get
        {
            if (instance == null)
                instance = FindObjectOfType(typeof(ActionController)) as ActionController;
            return instance;
        }
    }

    public delegate void MainCurrencyChangeEvent(double amount, ActionSource source);
    public delegate void PremiumCurrencyChangeEvent(int amount, ActionSource source);
    public delegate void BoughtEvent(int id);

    public event MainCurrencyChangeEvent MainCurrencyChange;
    public event PremiumCurrencyChangeEvent PremiumCurrencyChange;
    public event BoughtEvent InvestmentBought;
    public event BoughtEvent MinerBought;
    public event BoughtEvent OfflineContainerBought;

    /// <summary>
    /// Where the tap reward rises from: one point per screen column (left, middle, right).
    /// </summary>
    [SerializeField]
    private Transform[] tapPoints;

    [SerializeField]
    private GameObject offlineBonusPrefab;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// The offline claim needs the rates, so it waits until DataCenter's queue has run.
    /// </summary>
    IEnumerator Start()
    {
        while (DataCenter.Instance.Status != QueueStatus.Completed)
            yield return null;
        CheckOfflineClaim();
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (DataCenter.Instance == null || DataCenter.Instance.Status != QueueStatus.Completed)
            return;
        if (pauseStatus)
            SaveProgress();
        else
            CheckOfflineClaim();
    }

    void OnApplicationQuit()
    {
        if (DataCenter.Instance != null && DataCenter.Instance.Status == QueueStatus.Completed)
            SaveProgress();
    }

    #region Currency
    /// <summary>
    /// column is the screen third the tap was in (0, 1 or 2); the reward rises from there.
    /// </summary>
    public void TapIncreasePerTap(ActionSource source, int column)
    {
        double increase = DataCenter.Instance.TapIncreasePerTap();
        // A matched pattern multiplies the tap on top of the tap and combo bonuses.
        if (DataCenter.Instance.PatternTapBonus != 1)
        {
            double patternIncrease = increase * (DataCenter.Instance.PatternTapBonus - 1);
            DataCenter.Instance.RealTimeCash += patternIncrease;
            increase += patternIncrease;
        }
        GameSave.TapCountForGame++;

        if (MainCurrencyChange != null)
            MainCurrencyChange(increase, source);

        if (PlanetController.Instance != null)
            PlanetController.Instance.ShakePlanet();
        if (tapPoints != null && tapPoints.Length > 0)
        {
            Transform point = tapPoints[Mathf.Clamp(column, 0, tapPoints.Length - 1)];
            TapEffectController.Instance.PlayEffect(Calculation.GetSignificantDisplay(increase, 3), point.position, null, false);
        }
    }

    public void GainMainCurrencyWithModifier(float modifier, ActionSource source)
    {
        double amount = DataCenter.Instance.GainMainCurrencyWithModifier(modifier);
        Debug.Log("ActionController: Gain " + amount + " cash from " + source);
        SaveCash();
        if (MainCurrencyChange != null)
            MainCurrencyChange(amount, source);
    }

    /// <summary>
    /// A negative amount spends gems (the caller checks the balance first).
    /// </summary>
    public void GainPremiumCurrency(int amount, ActionSource source)
    {
        int gem = DataCenter.Instance.GainPremiumCurrency(amount);
        Debug.Log("ActionController: Gem " + gem + " from " + source + ", now " + GameSave.Gem);
        if (PremiumCurrencyChange != null)
            PremiumCurrencyChange(gem, source);
    }

    /// <summary>
    /// modifier is the fraction of the cash that is lost.
    /// </summary>
    public void LoseMainCurrencyWithModifier(double modifier, ActionSource source)
    {
        double amount = DataCenter.Instance.LoseMainCurrencyWithModifier(modifier);
        Debug.Log("ActionController: Lose " + (-amount) + " cash from " + source);
        SaveCash();
        if (MainCurrencyChange != null)
            MainCurrencyChange(amount, source);
    }

    public void LoseInvestment()
    {
        DataCenter.Instance.LoseInvestment();
    }
    #endregion

    #region Purchase
    public void InvestmentPurchase(int id)
    {
        double price;
        if (!DataCenter.Instance.InvestmentPurchase(id, out price))
        {
            Debug.Log("ActionController: Not enough cash for investment " + id + " (" + price + ")");
            return;
        }
        Debug.Log("ActionController: Investment " + id + " bought for " + price + ", owned " + GameSave.GetInvestmentAmountByKey(id));
        SaveCash();
        PlanetController.Instance.UpdateBuildingMap(id);
        if (InvestmentBought != null)
            InvestmentBought(id);
    }

    /// <summary>
    /// A miner of a higher building level upgrades the base building.
    /// </summary>
    public void MinerPurchase()
    {
        if (GameSave.MinerLevel >= DataCenter.Instance.MaxMinerLevel)
            return;
        double price;
        if (!DataCenter.Instance.MinerPurchase(out price))
        {
            Debug.Log("ActionController: Not enough cash for miner " + (GameSave.MinerLevel + 1) + " (" + price + ")");
            return;
        }
        Miner miner = DataCenter.Instance.CurrentMiner;
        Debug.Log("ActionController: Miner " + miner.Id + " bought for " + price + ", tap increase " + DataCenter.Instance.BasicTapIncrease);
        SaveCash();
        if (miner.BuildingLevel > GameSave.BaseBuildingLevel)
            PlanetController.Instance.UpgradeBaseBuilding(miner.BuildingLevel);
        if (MinerBought != null)
            MinerBought(miner.Id);
    }

    public void OfflineContainerPurchase()
    {
        if (GameSave.OfflineContainerLevel >= DataCenter.Instance.MaxOfflineContainerLevel)
            return;
        double price;
        if (!DataCenter.Instance.OfflineContainerPurchase(out price))
        {
            Debug.Log("ActionController: Not enough cash for offline container " + (GameSave.OfflineContainerLevel + 1) + " (" + price + ")");
            return;
        }
        Debug.Log("ActionController: Offline container " + GameSave.OfflineContainerLevel + " bought for " + price + ", volume " + DataCenter.Instance.OfflineContainerVolume);
        SaveCash();
        if (OfflineContainerBought != null)
            OfflineContainerBought(GameSave.OfflineContainerLevel);
    }

    /// <summary>
    /// Gems for cash (the store's exchange list); too few gems offers the store instead.
    /// </summary>
    public void Exchange(int id)
    {
        double cash;
        int gem;
        if (!DataCenter.Instance.Exchange(id, out cash, out gem))
        {
            Debug.Log("ActionController: Not enough gems for exchange " + id);
            PopupManager.Instance.ShowNotEnoughGemsPopup(MenuController.Instance.RedirectToStore);
            return;
        }
        Debug.Log("ActionController: Exchanged " + gem + " gems for " + cash + " cash");
        SaveCash();
    }
    #endregion

    #region Store
    /// <summary>
    /// message is set for a purchase made in an earlier session.
    /// </summary>
    public void OnIAPSuccess(int quantity, string message)
    {
        if (message != null)
            Debug.Log("ActionController: Purchase from last session: " + message);
        GainPremiumCurrency(quantity, ActionSource.Gift);
        ShowStoreResult("txt_purchase_success");
    }

    public void OnIAPFail()
    {
        Debug.Log("ActionController: Purchase failed");
        ShowStoreResult("txt_purchase_fail");
    }

    public void OnSuperchargePurchaseSuccess(int effectId)
    {
        BonusEffectController.ExecuteBonusEffect(effectId);
        ShowStoreResult("txt_purchase_success");
    }

    void ShowStoreResult(string description)
    {
        PopupParams popupParams = new PopupParams(PopupManager.PopupPrefab.SimplePopup);
        popupParams.title = "txt_notice";
        popupParams.description = description;
        popupParams.dismissText = "txt_ok";
        PopupManager.Instance.showPopup(popupParams);
    }
    #endregion

    #region Offline Claim
    /// <summary>
    /// Away for at least MinimumOfflineClaimDuration seconds earns the investment income of that
    /// time (up to the container volume); an unclaimed amount is offered again.
    /// </summary>
    void CheckOfflineClaim()
    {
        int duration = Timer.CurrentTime - GameSave.LastActiveTime;
        if (duration >= GameSetting.MinimumOfflineClaimDuration)
            DataCenter.Instance.OfflineClaimCalculation(duration);
        // The free spin's hour runs while the player is away too.
        GameSave.GameTimeCountDown -= duration;
        GameSave.LastActiveTime = Timer.CurrentTime;

        if (GameSave.IsOfflineClaim)
        {
            PopupParams popupParams = new PopupParams(offlineBonusPrefab);
            popupParams.simpleDismissAction = CollectOfflineClaim;
            PopupManager.Instance.AddPopupToQueueAndShow(popupParams);
        }
    }

    void CollectOfflineClaim()
    {
        double amount = DataCenter.Instance.OfflineClaimCollect();
        Debug.Log("ActionController: Offline claim collected: " + amount);
        SaveCash();
    }
    #endregion

    void SaveCash()
    {
        GameSave.Cash = DataCenter.Instance.RealTimeCash.ToString();
    }

    void SaveProgress()
    {
        SaveCash();
        GameSave.LastActiveTime = Timer.CurrentTime;
        PlayerPrefs.Save();
    }
}
