/*
 * Applies reward and penalty effects looked up by id in DataCenter's effect dictionary. Effects
 * come either one at a time, optionally doubled, or as a batch in which effects of the same type
 * are merged into one scaled effect. Currency gains and losses are passed on to ActionController.
 * Tap and investment boosts are timed: their remaining seconds and modifiers are written to
 * GameSave, shown by the countdown controller, and ticked down by one shared coroutine. When a
 * period runs out, the matching temporary bonus in DataCenter goes back to 1. The static entry
 * points go through the instance set in Awake, so that Awake must have run first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BonusEffectController : MonoBehaviour {
	/// <summary>
	/// Set in Awake; every static member reads through it.
	/// </summary>
	static BonusEffectController instance;

	/// <summary>
	/// Each flag is true while its timed boost has seconds left, and the shared countdown coroutine
	/// keeps looping only while at least one is set.
	/// </summary>
	bool isTapEffectCounting = false;
	bool isInvestmentEffectCounting = false;
	
	/// <summary>
	/// Handle of the running countdown coroutine, replaced each time StartThread starts a new one.
	/// </summary>
	IEnumerator thread;
	
	private CountDownController countDown;
	/// <summary>
	/// Rebuilt on each batch call to group that batch's effects by effect type.
	/// </summary>
	Dictionary<int, List<BasicEffect>> effectMap;
	
	public static bool IsTapEffectCounting
	{
		get
		{
			return instance.isTapEffectCounting;
		}
	}
	
	public CountDownController CountDown
	{
		get
		{
			return CountDownController.Instance;
		}
	}
	
	void Awake()
	{
		instance = this;
	}
		
	public static void ExecuteBonusEffect(int id, bool isDouble = false)
	{
		Debug.Log("Execute Effect ID: " + id);
		
		// An id of -1 means no effect is assigned, so nothing runs.
		if (id != -1){
			instance.ExecuteEffect(id, isDouble);
		}
			
	}
	
	public static void ExecuteBonusEffect(List<int> idList)
	{		
		if (idList.Count > 0){
			instance.ExecuteEffectList(idList);
		}
	}
	
	void ExecuteEffect(int id, bool isDouble = false)
	{
		BasicEffect bonus = DataCenter.Instance.EffectDictionary[id];
		// isDouble gives a multiplier of exactly 2; single effects are never scaled by more.
		int multiplier = (isDouble) ? 2 : 1;
		ExecuteEffect(bonus, multiplier);
	}
	
	void ExecuteEffectList(List<int> idList)
	{
		Debug.Log("<color=red>Execute Effect count:</color> " + idList.Count);
		
		effectMap = new Dictionary<int, List<BasicEffect>>();
		
		for(int i = 0; i < idList.Count; i++){			
			BasicEffect bonus = DataCenter.Instance.EffectDictionary[idList[i]];			
			
			if (!effectMap.ContainsKey(bonus.EffectType)){
				effectMap.Add(bonus.EffectType, new List<BasicEffect>(){bonus});	
			} else {				
				effectMap[bonus.EffectType].Add(bonus);
			}						
		}		

		// Within each type only the effect with the highest EffectValue is applied, and the first
		// one wins ties. It is scaled by count × 1.5^(count−1): one effect gives 1, two give 3,
		// and three give 2.25 × 3 = 6.75.
		foreach(KeyValuePair<int, List<BasicEffect>> pair in effectMap){
			BasicEffect bonus = pair.Value[0];
			
			// Get the highest value effect. Determines if there is negative.
			float maxValue = pair.Value[0].EffectValue;
			for(int i = 1; i < pair.Value.Count; i++){				
				if (pair.Value[i].EffectValue > maxValue){
					maxValue = pair.Value[i].EffectValue;
					bonus = pair.Value[i];
				}
			}
			
			ExecuteEffect(bonus, Mathf.Pow(1.5f, pair.Value.Count-1) * pair.Value.Count);
		}
	}
	
	void ExecuteEffect(BasicEffect bonus, float multiplier)
	{
		EffectType evt = (EffectType)bonus.EffectType;
		ActionSource src = (ActionSource)bonus.EffectSource;		
		
		
		// These branches only decide what gets logged; Mail-sourced and multiplied effects also
		// send an analytics event.
		if (src == ActionSource.Mail)
		{
			Debug.Log("UFO, Event: " + evt.ToString() + ",  Source: " + src.ToString() + " Reward");
			PluginWrapper.Instance.LogFlurryEvent("Video, " + evt.ToString() + ",  Source: " + src.ToString() + " Reward", null);
		} else if (multiplier > 1) {
			Debug.Log("Multiplier, Event: " + evt.ToString() + ",  Source: " + src.ToString() + " Reward");
			PluginWrapper.Instance.LogFlurryEvent("Doubled_For_Free_Event: " + evt.ToString() + ",  Source: " + src.ToString() + " Reward", null);
		} else {
			Debug.Log("The lone red rover, Event: " + evt.ToString() + ",  Source: " + src.ToString() + " Reward");
		}
		
		
		Debug.Log("<color=red>Bonus</color>: " + bonus.EffectType + "; id: " + bonus.Id + "; x " + multiplier);
		// The multiplier reaches main-currency gains and the tap and investment boosts only;
		// premium currency, losses and the daily premium cap use the raw EffectValue. Boost
		// modifiers are truncated to int, so a value of 2 at multiplier 6.75 becomes 13.
		switch((EffectType)bonus.EffectType)
		{
			case EffectType.GainMainCurrency:
				GainMainCurrencyWithModifier(bonus.EffectValue * multiplier, (ActionSource)bonus.EffectSource);
				break;
			case EffectType.GainPremiumCurrency:
				GainPremiumCurrency((int)bonus.EffectValue, (ActionSource)bonus.EffectSource);
				break;
			case EffectType.TapEffectPeriod:
				IncreaseTemporaryTapBonusForPeriod(bonus.EffectPeriod, (int)(bonus.EffectValue * multiplier));
				break;
			case EffectType.InvestmentEffectPeroid:
				IncreaseTemporaryInvestmentBonusForPeriod(bonus.EffectPeriod, (int)(bonus.EffectValue * multiplier));
				break;
			case EffectType.LoseInvestment:
				LoseInvestment();
				break;
			case EffectType.LoseMainCurrency:
				LoseMainCurrencyWithModifier(bonus.EffectValue, (ActionSource)bonus.EffectSource);
				break;
			case EffectType.AutoTap:
				break;
			case EffectType.DoubleDailyPremium:
				GameSave.MaxDailyGemReward = (int)bonus.EffectValue;
				break;
			// Runs the purchase hook only when the saved flag was not already set, so repeating
			// the effect changes nothing.
			case EffectType.DoubleWeight:
				if (!GameSave.IsDoubleCurrency)
				{
					GameSave.IsDoubleCurrency = true;
					DataCenter.Instance.DoubleCurrencyPurchased();
				}
				break;
		}
	}
	
	public void GainMainCurrencyWithModifier(float modifier, ActionSource source)
	{
		ActionController.Instance.GainMainCurrencyWithModifier(modifier, source);
	}
	
	public void GainPremiumCurrency(int amount, ActionSource source)
	{
		ActionController.Instance.GainPremiumCurrency(amount, source);
	}
	
	public void IncreaseTemporaryInvestmentBonusForPeriod(int period, int modifier)
	{		
		// The saved period and modifier let ResumeCountDown restart the boost after a reload; the
		// coroutine counts down GameSave's copy, not the argument.
		GameSave.InvestmentEffectPeriod = period;
		GameSave.InvestmentEffectModifier = modifier;

		DataCenter.Instance.TemporaryInvestmentBonus = modifier;
		CountDown.SetInvestmentCountDown(period, modifier);
		
		CountDown.InvestmentCountDownStart();
		// If the tap boost is already counting, the running coroutine picks this boost up on its
		// next tick instead of a new one starting.
		StartThread(out isInvestmentEffectCounting);
	}
	
	void OnInvestmentEffectPeriodEnd()
	{
		DataCenter.Instance.TemporaryInvestmentBonus = 1;		
	}
	
	public void IncreaseTemporaryTapBonusForPeriod(int period, int modifier)
	{		
		GameSave.TapEffectPeriod = period;
		GameSave.TapEffectModifier = modifier;
		// Main UI stays hidden while the tap bonus texts show; SetTapEffectEnd reverses both.
		BonusStatTextsController.Instance.ToggleTextComponents(true);
		GameStartController.Instance.HideMainUI();

		CountDown.SetTapCountDown(period, modifier);
		CountDown.TapCountDownStart();
		
		DataCenter.Instance.TemporaryTapBonus = modifier;
		
		StartThread(out isTapEffectCounting);
	}
	
	void OnTapEffectPeriodEnd()
	{		
		StartCoroutine(SetTapEffectEnd());
	}

	/// <summary>
	/// Waits two seconds for the end animation before hiding the texts and restoring the bonus to
	/// 1, unless a new tap boost has started meanwhile.
	/// </summary>
	IEnumerator SetTapEffectEnd(){
		BonusStatTextsController.Instance.Parent.GetComponent<Animation>().Play("Animation_TapBonusEffect_End");
		yield return new WaitForSeconds(2.0f);
		if (isTapEffectCounting) yield break;
		BonusStatTextsController.Instance.ToggleTextComponents(false);
		
		GeneralEffectWithParticle.Instance.Play();
		GameStartController.Instance.ShowMainUI();
		
		DataCenter.Instance.TemporaryTapBonus = 1;
	}

	void StartThread(out bool flag)
	{
		// Both flags are read before the out flag is assigned, so a second coroutine is never
		// started while one is looping; in both branches the passed flag ends up true.
		if (!isTapEffectCounting && !isInvestmentEffectCounting){
			thread = DoCountDown();
			Debug.Log("BonusEffectController: Start Thread");
			flag = true;
			StartCoroutine(thread);
		} else {
			flag = true;
		}
	}

	IEnumerator DoCountDown()
	{
		// After a half-second delay, each one-second tick takes one second off every counting
		// boost, so a 3-second boost ends on its third tick, about 3.5 s after starting.
		yield return new WaitForSeconds(0.5f);
		while(isInvestmentEffectCounting || isTapEffectCounting)
		{
			yield return new WaitForSeconds(1.0f);
			
			if (isInvestmentEffectCounting)
			{
				GameSave.InvestmentEffectPeriod--;
				CountDown.SetInvestmentCountDown(GameSave.InvestmentEffectPeriod, GameSave.InvestmentEffectModifier);
				Debug.Log("InvestmentEffectPeriod: " + GameSave.InvestmentEffectPeriod);
				if (GameSave.InvestmentEffectPeriod <= 0) {
					isInvestmentEffectCounting = false;
					CountDown.InvestmentCountDownStop();
					OnInvestmentEffectPeriodEnd();
				}
			}
			
			if (isTapEffectCounting)
			{
				GameSave.TapEffectPeriod--;
				CountDown.SetTapCountDown(GameSave.TapEffectPeriod, GameSave.TapEffectModifier);
				Debug.Log("TapEffectPeriod: " + GameSave.TapEffectPeriod);
				// The flag is cleared before the end handler runs, so both the loop condition and
				// the check in SetTapEffectEnd see this boost as over.
				if (GameSave.TapEffectPeriod <= 0) {
					isTapEffectCounting = false;
					CountDown.TapCountDownStop();					
					OnTapEffectPeriodEnd();
				}
			}			
		}
		Debug.Log("BonusEffectController: Stop Thread");
		StopCoroutine(thread);
	}
	
	public static void ResumeEffect()
	{
		instance.ResumeCountDown();
	}
	
	void ResumeCountDown()
	{
		// Any period still above zero in GameSave restarts with its saved modifier; when both do,
		// the first call starts the coroutine and the second only sets its flag.
		if (GameSave.InvestmentEffectPeriod > 0){
			IncreaseTemporaryInvestmentBonusForPeriod(GameSave.InvestmentEffectPeriod, GameSave.InvestmentEffectModifier);
		}
		
		if (GameSave.TapEffectPeriod > 0) {
			IncreaseTemporaryTapBonusForPeriod(GameSave.TapEffectPeriod, GameSave.TapEffectModifier);
		}
	}
	
	public void LoseMainCurrencyWithModifier(double modifier, ActionSource source)
	{
		ActionController.Instance.LoseMainCurrencyWithModifier(modifier, source);
	}
	
	public void LoseInvestment()
	{
		ActionController.Instance.LoseInvestment();
	}
}
