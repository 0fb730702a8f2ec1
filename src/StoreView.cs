using UnityEngine;
using CalviNor;
using Tacticsoft;

/// <summary>
/// One tab of the store menu: a table of the gem packages, the supercharges or the exchanges of
/// DataCenter, each row a StoreCell.
/// </summary>
public class StoreView : MonoBehaviour, ITableViewDataSource
{
	public enum StoreContent
	{
		Gems,
		SuperCharge,
		Exchange
	}

	[SerializeField]
	private StoreContent content;
	[SerializeField]
	private TableView tableView;
	[SerializeField]
	private StoreCell storeCell;

	void Awake()
	{
		tableView.dataSource = this;
	}

	// prices and the exchange amounts change while the menu is closed
	void OnEnable()
	{
		tableView.ReloadData();
	}

	#region ITableViewDataSource
	public int GetNumberOfRowsForTableView(TableView tableView)
	{
		switch (content)
		{
			case StoreContent.Gems:
				return DataCenter.Instance.OnlineStoreList.Count;
			case StoreContent.SuperCharge:
				return DataCenter.Instance.SuperChargeList == null ? 0 : DataCenter.Instance.SuperChargeList.Count;
			default:
				return DataCenter.Instance.ExchangeList == null ? 0 : DataCenter.Instance.ExchangeList.Count;
		}
	}

	public float GetHeightForRowInTableView(TableView tableView, int row)
	{
		return (storeCell.transform as RectTransform).rect.height;
	}

	public TableViewCell GetCellForRowInTableView(TableView tableView, int row)
	{
		StoreCell cell = tableView.GetReusableCell(storeCell.reuseIdentifier) as StoreCell;
		if (cell == null)
		{
			cell = Instantiate(storeCell);
		}
		cell.gameObject.name = "StoreCell_" + row;
		cell.SetData(content, row);
		return cell;
	}
	#endregion

	/// <summary>
	/// The restore button: the purchases the store account owns; PluginWrapper shows the result.
	/// </summary>
	public void RestorePurchase()
	{
		if (AppDataManager.IsNetworkReachable)
		{
			PopupManager.Instance.showLoadingPopup(false, null, true, 30);
		}
		PluginWrapper.Instance.PurchaseRestore();
	}
}
