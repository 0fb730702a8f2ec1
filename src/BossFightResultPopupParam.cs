using UnityEngine;
using CalviNor;

/// <summary>
/// Result of a boss fight shown in a popup; reward is the amount handed to the player.
/// </summary>
public class BossFightResultPopupParam : PopupParams {
	public bool isPositive;
	public int reward;

	public BossFightResultPopupParam(GameObject prefab) : base(prefab) {
	}
}
