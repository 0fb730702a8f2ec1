using UnityEngine;
using CalviNor;

/// <summary>
/// Result of a boss fight shown in a popup; reward is the amount handed to the player. Claiming
/// (the popup's only button) pays a won fight's reward in gems and counts the boss defeated, which
/// creates the next boss; either way the result is no longer unclaimed.
/// </summary>
public class BossFightResultPopupParam : PopupParams {
	public bool isPositive;
	public int reward;

	public BossFightResultPopupParam(GameObject prefab) : base(prefab) {
		confirmText = "txt_ok";
		showDismissButton = false;
		simpleConfirmAction = Claim;
	}

	void Claim() {
		// A lost fight has reward -1.
		if (reward >= 0) {
			ActionController.Instance.GainPremiumCurrency(reward, ActionSource.Gift);
			GameSave.BossDefeated++;
		}
		GameSave.UnclaimedBossFightReward = 0;
		Debug.Log("Boss fight result claimed: reward " + reward + ", bosses defeated " + GameSave.BossDefeated);
	}
}
