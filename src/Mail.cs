/*
 * Mail encounter that picks a Mail-sourced effect and applies it through BonusEffectController
 * when GetReward runs, then ends. Play shows the encounter, then completes and ends it at once.
 * Popup and the video result callback build hashtables of popup parameters (title, description,
 * image, dismiss action) from localized strings.
 */
using UnityEngine;
using CalviNor;
using System.Collections;
using System.Collections.Generic;

public class Mail : BasicEncounter 
{
	public GameObject reusablePopup;
	public GameObject ConfirmPopup;
	
	public Sprite testSprite;
	
	public Sprite[] rewardIcons;
	
	Hashtable offerPopupParams;	
	Hashtable rewardPopupParams;
	
	Dictionary<int,int> effectIdDictionary;
	
	private bool isVideoOn;
	
	public override void Play()
	{
		base.Play();
		
		Debug.Log("Mail Play");
		
		QueueCompleted();
		End();
	}
	
	void triggerRewardVideo()
	{
	}
	
	void rewardVideoResultCallback(bool success)
	{
		Debug.Log("rewardVideoResultCallback");
				
		rewardPopupParams = new Hashtable();
		rewardPopupParams.Add("title", Localization.Get("txt_chance"));
			
		if (success)
		{				
			
			rewardPopupParams.Add("description", Localization.Get("txt_video_reward"));
			
			rewardPopupParams.Add("simpleDismissAction", new MethodVoid(GetReward));
			
			// On success the reward popup reuses the offer popup's image, so Popup must have built
			// offerPopupParams before this callback runs.
			rewardPopupParams.Add("image", offerPopupParams["image"]);
		}
		else 
		{		
			rewardPopupParams.Add("description", Localization.Get("txt_no_video"));
			
			rewardPopupParams.Add("simpleDismissAction", new MethodVoid(End));
		}
		
		rewardPopupParams.Add("dismissText", Localization.Get("txt_ok"));
		
		rewardPopupParams.Add("prefab", reusablePopup);
	}

	public override void SetEncounter(int assignedEffectId)
	{
		// -1 draws a random Mail-source effect; any other id is used as given.
		if (assignedEffectId == -1) 
		{			
			base.SetEncounter(DataCenter.Instance.GetRandomEffectID(ActionSource.Mail, false));
		} 
		else
		{
			base.SetEncounter(assignedEffectId);
		}
	}
	
	public void Popup()
	{
		// Runs once per setting of isVideoOn, because it clears the flag, and never while another
		// popup is open.
		if (!PopupManager.Instance.haveActivePopup() && isVideoOn) {
			Debug.Log("Popup");
			isVideoOn = false;
			offerPopupParams = new Hashtable();
			
			offerPopupParams.Add("title", Localization.Get("txt_chance"));
			
			if (effectIdDictionary == null) {
				effectIdDictionary = new Dictionary<int, int>() {
					{ 29, 0 },
					{ 30, 1 },
					{ 31, 2 },
					{ 32, 3 },
					{ 33, 4 },
					{ 34, 5 }
				};
			}

			// Effect ids 29 to 34 map to icon indexes 0 to 5; any other assigned id makes the
			// lookup throw KeyNotFoundException.
			offerPopupParams.Add("image", rewardIcons[effectIdDictionary[AssignedEffectId]]);
			Debug.Log("effect id: " + AssignedEffectId);
		}
	}
		
	public void GetReward()
	{
		Debug.Log("get reward from mail");	
		// No doubling: the effect runs with multiplier 1 before the encounter ends.
		BonusEffectController.ExecuteBonusEffect(AssignedEffectId);
		End();
	}
	
	public override void End()
	{
		Debug.Log("Mail End");
		
		base.End();
	}
}
