using UnityEngine;
using UnityEngine.UI;
using CalviNor;
using Tacticsoft;

/// <summary>
/// One row of the store: a gem package or a supercharge bought with real money through
/// PluginWrapper, or an exchange of gems for cash.
/// </summary>
public class StoreCell : TableViewCell
{
	[SerializeField]
	private Text nameText;
	[SerializeField]
	private Text quantityText;
	[SerializeField]
	private Text priceText;
	[SerializeField]
	private Button buyButton;

	private StoreView.StoreContent content;
	private StoreItem item;
	private string bundleID;

	void Awake()
	{
		buyButton.onClick.AddListener(OnClickBuy);
	}

	public void SetData(StoreView.StoreContent content, int row)
	{
		this.content = content;
		switch (content)
		{
			case StoreView.StoreContent.Gems:
				OnlineStoreItem gems = DataCenter.Instance.OnlineStoreList[row];
				item = gems;
				bundleID = gems.BundleID;
				quantityText.text = gems.Quantity.ToString();
				priceText.text = GetLocalPrice(gems.BundleID, gems.Price);
				break;
			case StoreView.StoreContent.SuperCharge:
				SuperCharge superCharge = DataCenter.Instance.SuperChargeList[row];
				item = superCharge;
				bundleID = superCharge.BundleID;
				quantityText.text = string.Empty;
				priceText.text = GetLocalPrice(superCharge.BundleID, superCharge.Price);
				break;
			default:
				item = DataCenter.Instance.ExchangeList[row];
				bundleID = null;
				// as DataCenter.Exchange pays it
				string unit;
				quantityText.text = Calculation.GetSignificantDisplay(System.Math.Max(1, DataCenter.Instance.BasicInvestmentIncrease) * item.Quantity, out unit, 3) + " " + unit;
				priceText.text = item.PremiumPrice.ToString();
				break;
		}
		nameText.text = Localization.Get(item.Name);
	}

	// the store's own price once PluginWrapper has it, else the catalogue's
	private string GetLocalPrice(string bundleID, float price)
	{
		if (DataCenter.ProductLocalPriceList.ContainsKey(bundleID))
		{
			return DataCenter.ProductLocalPriceList[bundleID];
		}
		return price.ToString("0.00");
	}

	public void OnClickBuy()
	{
		if (content == StoreView.StoreContent.Exchange)
		{
			ActionController.Instance.Exchange(item.Id);
			return;
		}

		if (!AppDataManager.IsNetworkReachable)
		{
			PopupManager.Instance.showNoInternetWarning();
		}
		else if (!PluginWrapper.Instance.CheckIsIAPAvailable())
		{
			// the product details are asked again; the player may try again once they come
			PluginWrapper.Instance.RequestProductDetail(PluginSetting.ProductIds);
			PopupManager.Instance.showPopup(PopupManager.Instance.MessageParams("txt_oops", "txt_store_unavailable"));
		}
		else
		{
			// PluginWrapper closes it when the store answers
			PopupManager.Instance.showLoadingPopup(false, null, true, 30);
			PluginWrapper.Instance.PurchaseProduct(bundleID);
		}
	}
}
