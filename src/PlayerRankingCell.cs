/*
 * Fills one leaderboard row: SetData picks a background sprite from the rank and the self flag,
 * then writes the rank, name, score and reward text and the avatar.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerRankingCell : MonoBehaviour {

	[SerializeField]
	private Image cellImage;
	[SerializeField]
	private Sprite[] cellStyle;
	[SerializeField]
	private Image picture;
	[SerializeField]
	private Text nameTextField;
	[SerializeField]
	private Text rankTextField;
	[SerializeField]
	private Text scoreTextField;
	[SerializeField]
	private Sprite defaultPic;
    [SerializeField]
    private Text rewardTextfield;

	/// <summary>
	/// cellStyle needs at least three sprites: index 0 for the local player, 2 for ranks up to 3
	/// (which includes 0 or negative ranks), and 1 for all others.
	/// </summary>
	public void SetData(int rank, Sprite picture, string name, int score, int reward, bool isSelf = false)
	{
		if (isSelf)
		{
			cellImage.sprite = cellStyle[0];
		}
		else
		{
			if (rank <= 3)
				cellImage.sprite = cellStyle[2];
			else
				cellImage.sprite = cellStyle[1];
		}
		rankTextField.text = rank.ToString();
		// Unity's object-to-bool test sends both null and destroyed sprites to defaultPic.
		if (picture)
			this.picture.sprite = picture;
		else
			this.picture.sprite = defaultPic;
		nameTextField.text = name;
		scoreTextField.text = score.ToString();
        rewardTextfield.text = reward.ToString();
	}
}
