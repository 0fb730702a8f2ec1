using UnityEngine;
using UnityEngine.UI;
using CalviNor;

/// <summary>
/// A row of the investment view: one building (id = row + 1) with its amount, income and price;
/// the buy button buys one more. Buildings beyond GameSave.AvailableBuildingCount are hidden.
/// </summary>
public class InvestmentCell : MonoBehaviour
{
    [SerializeField]
    private Text nameText;
    [SerializeField]
    private Text amountText;
    [SerializeField]
    private Text incomeText;
    [SerializeField]
    private Text priceText;
    [SerializeField]
    private Image priceBar;
    [SerializeField]
    private Button buyButton;

    private int investmentId = -1;
    private bool isRefreshed;

    void Awake()
    {
        buyButton.onClick.AddListener(OnClickBuy);
    }

    public void SetRowNumber(int rowNumber)
    {
        investmentId = rowNumber + 1;
        RefreshInformations();
    }

    public void RefreshInformations()
    {
        if (investmentId < 0 || DataCenter.Instance.InvestmentPrices == null || !DataCenter.Instance.InvestmentList.ContainsKey(investmentId))
            return;
        isRefreshed = true;
        gameObject.SetActive(investmentId <= GameSave.AvailableBuildingCount);

        Investment investment = DataCenter.Instance.GetInvestmentById(investmentId);
        nameText.text = Localization.Get(investment.Name);
        amountText.text = GameSave.GetInvestmentAmountByKey(investmentId).ToString();
        incomeText.text = "+" + Calculation.GetSignificantDisplay(DataCenter.Instance.GetInvestmentCPSById(investmentId), 3) + " /s";
        priceText.text = Calculation.GetSignificantDisplay(DataCenter.Instance.GetInvestmentPriceById(investmentId), 3);
    }

    /// <summary>
    /// Each second: how much of the price the cash covers; the button works once it does.
    /// </summary>
    public void UpdateInformations()
    {
        if (investmentId < 0 || DataCenter.Instance.InvestmentPrices == null || !DataCenter.Instance.InvestmentList.ContainsKey(investmentId))
            return;
        if (!isRefreshed)
            RefreshInformations();
        float percentage = DataCenter.Instance.GetInvestmentPricePercentageById(investmentId);
        priceBar.fillAmount = percentage;
        buyButton.interactable = percentage >= 1;
    }

    public void OnClickBuy()
    {
        ActionController.Instance.InvestmentPurchase(investmentId);
    }
}
