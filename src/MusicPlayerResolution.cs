using CalviNor;
using UnityEngine;

public class MusicPlayerResolution : MonoBehaviour
{
	public RectTransform[] ResolutionPopUpObjects;

	/// <summary>
	/// Height added per unit of screen aspect above 4:3.
	/// </summary>
	private const float RangeIncrease = 718.2189f;

	[SerializeField]
	private RectTransform background;

	[SerializeField]
	private RectTransform bottomLine;

	private void Start()
	{
		for (int i = 0; i < ResolutionPopUpObjects.Length; i++)
		{
			// Grows each object's height by RangeIncrease × (height/width − 4/3). At 16:9 portrait
			// (1080×1920), this is about 718.2 × 0.444 ≈ 319. At 4:3 it adds nothing, and wider
			// screens shrink the height.
			ResolutionPopUpObjects[i].sizeDelta = new Vector2(ResolutionPopUpObjects[i].sizeDelta.x, ResolutionPopUpObjects[i].sizeDelta.y + RangeIncrease * ((float)Screen.height / Screen.width - 1.33333337f));
		}
		// Places the bottom line 45% of the background height below its centre; the background
		// size is read as it is at Start.
		bottomLine.localPosition = new Vector3(bottomLine.localPosition.x, -background.sizeDelta.y * 45f / 100f, bottomLine.localPosition.z);
	}
}
