/*
 * Shows the offline claim amount as a shortened number with its unit each time it is enabled.
 * Collecting plays a tap effect and a burst at the button, then closes the popup. Hiding
 * unregisters any back handler, completes the queue entry and destroys the object.
 */
using System;
using CalviNor;
using UnityEngine;
using UnityEngine.UI;

public class OfflineBonus : SimplePopup
{
	public Text OfflineBonusValue;

	public Text OfflineBonusTitle;

	public Text OfflineBonusDescription;

	public Text OfflineBonusButtonText;

	public RectTransform Button_Collect;

	public void OpenUpgradeMenu()
	{
	}

	private void OnEnable()
	{
		try
		{
			string unit;
			// If the saved amount fails to parse, the error is logged and the text keeps its
			// previous value.
			OfflineBonusValue.text = Calculation.GetSignificantDisplay(double.Parse(GameSave.OfflineClaimAmount), out unit, 3) + " " + unit;
		}
		catch (Exception ex)
		{
			Debug.Log("OfflineBonus: Double Parse Fail !!!" + ex);
		}
	}

	public void CollectOfflineBonus()
	{
		Debug.Log("collect bonus");
		TapEffectController.Instance.PlayEffect(string.Empty, Button_Collect.position, null, false);
		BurstEffect.Instance.Emit(Button_Collect.position);
		CloseThisPopup();
	}

	public override void PopupDidHide()
	{
		if (popupparams.showDismissButton)
		{
			BackController.Remove(backControllerIndex);
		}
		QueueCompleted();
		UnityEngine.Object.Destroy(base.gameObject);
	}
}
