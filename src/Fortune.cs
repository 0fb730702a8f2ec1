/*
 * Fortune encounter: shows a button that opens a popup with three effect icons drawn at random
 * from event-card effects, and applies the assigned effect when a reward is claimed, optionally
 * doubled. It lets the queue go on as soon as it is shown or skipped, and ending it closes the
 * popup.
 */
using UnityEngine;
using CalviNor;
using System.Collections.Generic;
using System;

public class Fortune : BasicEncounter 
{
	public Sprite[] DiskIconSprite;
	public GameObject FortunePopUp;
	public GameObject FortuneButton;

	List<int> effectList;
	/// <summary>
	/// Returned when GenerateRandomEffectList cannot find enough distinct ids.
	/// </summary>
	List<int> defaultList = new List<int>() { 1, 3, 9 };

	public static Fortune Instance;
		
	void Awake()
	{
		Instance = this;
	}
		
	/// <summary>
	/// Skipped during the tutorial or while a boss reward is unclaimed; without a video available
	/// it stays pending and is not ended, but lets the queue go on.
	/// </summary>
	public override void Play()
	{		
		if (GameSave.IsTutorial || GameSave.UnclaimedBossFightReward != 0) {
			SkipFortune();
			return;
		}
		if (!PluginWrapper.Instance.IsVideoAvailable)
		{
			QueueCompleted();
			return;
		}
		PluginWrapper.Instance.LogFlurryEvent("fortune_appearing", null);	
		base.Play();		
		FortuneButton.SetActive(true);		
		QueueCompleted();
	}
	
	public void SkipFortune()
	{	
		FortuneButton.SetActive(false);		
		QueueCompleted();
		End();
	}
	
	public void OnPressed()
	{
		Debug.Log("Fortune Play");
		SoundManager.Instance.Play("eventAppear", false);
		
		FortunePopUp script = FortunePopUp.GetComponent<FortunePopUp>();
		
		QueueSystem.AddQueueWithExecution(script);
		
		// Icon slot i shows effectList[i], so the disks follow the order SetEncounter generated.
		for(int i = 0; i < effectList.Count; i++)
		{
			script.AssignDiskIcon(i, effectList[i]);
		}						
		
		Dictionary<string, string> Params = new Dictionary<string, string>();		
		// Sends the rounded base-10 logarithm of current cash: 12345 gives log10 ≈ 4.09, sent as
		// "4".
		Params.Add("Current cash digit", Mathf.RoundToInt((float)Math.Log10(DataCenter.Instance.RealTimeCash)).ToString());
		PluginWrapper.Instance.LogFlurryEvent("fortune_buttonPressed", Params);
	}
	
	public override void SetEncounter(int assignedEffectId)
	{		
		// The argument is ignored: the base always gets -1, and a fresh list of three ids is drawn
		// on every reset.
		base.SetEncounter(-1);
		effectList = GenerateRandomEffectList(3, false);
	}
	
	List<int> GenerateRandomEffectList(int amount, bool allowRepeat)
	{
		List<int> effect = new List<int>();		
		int count = 20;
		while(effect.Count < amount){			
			int effectId = DataCenter.Instance.GetRandomEffectID(ActionSource.EventCard, false);			
			// Each repeated draw uses one of 20 retries; on the twentieth repeat the partial list
			// is dropped and defaultList is returned instead.
			if (!allowRepeat && effect.Contains(effectId)){
				count--;
				if (count <= 0)
					return defaultList;
				continue;
			}
			effect.Add(effectId);
		}		
		
		return effect;
	}
	
	public void Popup()
	{
		End();
	}
	
	public void GetReward(bool isDouble = false)
	{		
		BonusEffectController.ExecuteBonusEffect(AssignedEffectId, isDouble);
		
		// The particle effect plays only when the assigned id matches a positive event-card
		// effect; the effect itself is applied either way.
		foreach(EventCardEffect bonusObj in DataCenter.Instance.EventCardEffectList){
			if (bonusObj.Id == AssignedEffectId && bonusObj.IsPositive) {
				GeneralEffectWithParticle.Instance.Play();
				break;
			}
		}
	}

	public void GetDoubleReward()
	{		
		GetReward(true);
	}
	
	public void Skip()
	{
		End();		
	}
	
	public override void End()
	{
		Debug.Log("Fortune End");
		FortunePopUp.GetComponent<SimplePopup>().CloseThisPopup();		
		
		base.End();
	}
}
