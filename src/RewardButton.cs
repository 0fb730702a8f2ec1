/*
 * Drives a daily reward button: SetActive switches between a bright clickable look and a greyed
 * countdown, CountDown runs on each Timer update tick while the button is enabled, and clicking
 * the active button invokes Reward and plays a gem burst.
 */
using CalviNor;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class RewardButton : MonoBehaviour, IPointerClickHandler
{
	[SerializeField]
	private Image button;
	[SerializeField]
	private Text text;
	[SerializeField]
	private Sprite[] sprites;

	private bool isActive;

	public MethodVoid Reward;

	#region Mono

	private void OnEnable()
	{
		Timer.Instance.UpdateFunction += CountDown;
	}

	private void OnDisable()
	{
		Timer.Instance.UpdateFunction -= CountDown;
	}

	#endregion

	#region Public

	public void SetActive(bool isActive)
	{
		this.isActive = isActive;
		text.text = Localization.Get("txt_reward");
		if (isActive)
		{
			button.sprite = sprites[0];
			button.color = new Color32(255, 255, 255, 255);
			text.color = new Color32(255, 255, 255, 255);
		}
		else
		{
			button.sprite = sprites[1];
			button.color = new Color32(79, 79, 79, 255);
			text.color = new Color32(79, 79, 79, 255);
			// Called at once so the label changes from the reward text to the remaining time
			// without waiting for the next tick.
			CountDown();
		}
	}

	public void CountDown()
	{
		if (!isActive && Facebook.Unity.FB.IsLoggedIn)
		{
			// Seconds are split into hh:mm:ss, so 3725 gives 01:02:05; once none remain, the
			// button reactivates itself.
			int left = Timer.TimeUntilMidNight;
			if (left > 0)
				text.text = (left / 3600).ToString("00") + ":" + ((left % 3600) / 60).ToString("00") + ":" + (left % 60).ToString("00");
			else
				SetActive(true);
		}
	}

	#endregion

	#region IPointerClickHandler

	public void OnPointerClick(PointerEventData eventData)
	{
		if (isActive && Reward != null)
		{
			// Clicking does not itself make the button inactive.
			Reward();
			StartCoroutine(GemEffect(GameSave.FacebookReward, 1f));
		}
	}

	private IEnumerator GemEffect(int count, float time)
	{
		// At most ten effects are spread evenly over the time, so 5 gems over 1 second play every
		// 0.2 seconds.
		count = Mathf.Min(10, count);
		time /= count;
		int i = 0;
		while (i < count)
		{
			TapEffectController.Instance.PlayEffect(string.Empty, transform.position, null, true);
			yield return new WaitForSeconds(time);
			i++;
		}
	}

	#endregion
}
