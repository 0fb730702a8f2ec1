/*
 * SetRowNumber picks the row and fills its texts through RefreshInformations, which reads the
 * levels from GameSave and the values from DataCenter. UpdateInformations then sets the price bar
 * and the button, and OnClickBuy hands the purchase to ActionController. Both update methods
 * return early until a row is set and DataCenter.MinerList exists; isRefreshed lets the first
 * update after that fill texts that SetRowNumber could not. Any row number other than 0 is treated
 * as the offline container.
 */
using UnityEngine;
using UnityEngine.UI;
using CalviNor;

/// <summary>
/// A row of the base upgrade view: row 0 buys the next miner (tap increase), row 1 the next
/// offline container (offline volume).
/// </summary>
public class UpgradeCell : MonoBehaviour
{
    [SerializeField]
    private Text nameText;
    [SerializeField]
    private Text descriptionText;
    [SerializeField]
    private Text priceText;
    [SerializeField]
    private Image icon;
    [SerializeField]
    private Image priceBar;
    [SerializeField]
    private Button buyButton;

    /// <summary>
    /// -1 means no row yet; RefreshInformations and UpdateInformations do nothing while it is -1.
    /// </summary>
    private int rowNumber = -1;
    private bool isRefreshed;

    void Awake()
    {
        buyButton.onClick.AddListener(OnClickBuy);
    }

    public void SetRowNumber(int rowNumber)
    {
        this.rowNumber = rowNumber;
        RefreshInformations();
    }

    bool IsMaxLevel
    {
        get
        {
            // A level at or above the data's maximum counts as maxed, so the max text shows and no
            // next-level value is read for display.
            if (rowNumber == 0)
                return GameSave.MinerLevel >= DataCenter.Instance.MaxMinerLevel;
            return GameSave.OfflineContainerLevel >= DataCenter.Instance.MaxOfflineContainerLevel;
        }
    }

    /// <summary>
    /// The texts of the current and next level (after a purchase or a language change).
    /// </summary>
    public void RefreshInformations()
    {
        if (rowNumber < 0 || DataCenter.Instance.MinerList == null)
            return;
        isRefreshed = true;
        if (rowNumber == 0)
        {
            nameText.text = Localization.Get("txt_miner_name") + " " + GameSave.MinerLevel;
            if (IsMaxLevel)
                descriptionText.text = Localization.Get("txt_per_tap") + " " + Calculation.GetSignificantDisplay(DataCenter.Instance.BasicTapIncrease, 3);
            else
                descriptionText.text = Localization.Get("txt_per_tap") + " " + Calculation.GetSignificantDisplay(DataCenter.Instance.BasicTapIncrease, 3) + " > " + Calculation.GetSignificantDisplay(DataCenter.Instance.NextBasicTapIncrease, 3);
            icon.sprite = BaseUpgradeView.Instance.BaseUpgradeImages.GetSpriteByName(DataCenter.Instance.CurrentMiner.IconName);
            priceText.text = IsMaxLevel ? Localization.Get("txt_max") : Calculation.GetSignificantDisplay(DataCenter.Instance.NextMinerPrice, 3);
        }
        else
        {
            nameText.text = Localization.Get("txt_offline_container_name") + " " + GameSave.OfflineContainerLevel;
            if (IsMaxLevel)
                descriptionText.text = Localization.Get("txt_volume") + " " + Calculation.GetSignificantDisplay(DataCenter.Instance.OfflineContainerVolume, 3);
            else
                descriptionText.text = Localization.Get("txt_volume") + " " + Calculation.GetSignificantDisplay(DataCenter.Instance.OfflineContainerVolume, 3) + " > " + Calculation.GetSignificantDisplay(DataCenter.Instance.NextOfflineContainerVolume, 3);
            // Levels count from 1, so level n's container is at index n - 1; level 1 reads
            // OfflineContainerList[0].
            icon.sprite = BaseUpgradeView.Instance.BaseUpgradeImages.GetSpriteByName(DataCenter.Instance.OfflineContainerList[GameSave.OfflineContainerLevel - 1].IconName);
            priceText.text = IsMaxLevel ? Localization.Get("txt_max") : Calculation.GetSignificantDisplay(DataCenter.Instance.NextOfflineContainerPrice, 3);
        }
    }

    /// <summary>
    /// Each second: how much of the price the cash covers; the button works once it does.
    /// </summary>
    public void UpdateInformations()
    {
        if (rowNumber < 0 || DataCenter.Instance.MinerList == null)
            return;
        // The view can show before DataCenter has loaded; the texts follow on the first tick.
        if (!isRefreshed)
            RefreshInformations();
        // The share of the next price that the cash covers; 1 or more means the price is met.
        float percentage = rowNumber == 0 ? DataCenter.Instance.MinerPricePercentage : DataCenter.Instance.OfflineContainerPricePercentage;
        priceBar.fillAmount = percentage;
        // A maxed row stays disabled even with a full bar, so clicks reach OnClickBuy only when
        // the price is covered and a next level exists.
        buyButton.interactable = !IsMaxLevel && percentage >= 1;
    }

    public void OnClickBuy()
    {
        if (rowNumber == 0)
            ActionController.Instance.MinerPurchase();
        else
            ActionController.Instance.OfflineContainerPurchase();
    }
}
