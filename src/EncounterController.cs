/*
 * Drives the UFO and fortune encounters from the Timer's update callbacks while the component is
 * enabled. As a queue item it sets up and resets both encounters and marks itself completed within
 * the same call. On each update it resets finished encounters and advances their countdowns. It
 * then plays any ready encounter unless a tap boost, sleeping mode, the tutorial or a boss battle
 * is in progress.
 */
using UnityEngine;
using CalviNor;

public class EncounterController : QueueObject, TimerCallback {

	[SerializeField]
	private UFO	ufo;

	[SerializeField]
	private Fortune fortune;
	
	public static EncounterController Instance;

	void Awake()
	{
		Instance = this;
	}
	
	void OnEnable()
	{			
		Timer.Instance.UpdateFunction += OnTimerUpdate;		
		Timer.Instance.LowFrequencyUpdateFunction += OnLowFrequencyTimerUpdate;
	}
	
	void OnDisable()
	{
		Timer.Instance.UpdateFunction -= OnTimerUpdate;		
		Timer.Instance.LowFrequencyUpdateFunction -= OnLowFrequencyTimerUpdate;
	}	
	
	public override void QueueStart()
	{
		Status = QueueStatus.Executing;
		InitEncounter();
		ResumeEncounter();
		QueueCompleted();		
	}
	
	public override void QueueCompleted()
	{
		Status = QueueStatus.Completed;
	}
	
	public void	OnTimerUpdate()
	{
		// Passing -1 lets each encounter choose its own next effect.
		if (ufo.EncounterStatus == EncunterStatus.EndProcessing){
			ufo.SetEncounter(-1);
		}

		if (fortune.EncounterStatus == EncunterStatus.EndProcessing){
			fortune.SetEncounter(-1);
		}

		// Countdowns advance even while playing is blocked, so a ready encounter plays on the
		// first update after the block lifts.
		bool isUfoReady = ufo.CountDown();		
		bool isFortuneReady = fortune.CountDown();
		
		if (!BonusEffectController.IsTapEffectCounting && !Timer.Instance.IsSleepingMode && !GameSave.IsTutorial && !SceneInstance<BossFightController>.Instance.IsBattleStarted){
			if (isUfoReady){
				ufo.Play();
			}
			
			if(isFortuneReady){
				fortune.Play();
			}
		}		
	}
		
	public void	OnLowFrequencyTimerUpdate()
	{
		

	}
	
	public void InitEncounter()
	{
		ufo.InitEncounter(EncounterType.UFO);
		// Falls back to the Fortune on the popup manager's GameObject when none is assigned in the
		// inspector.
		if (fortune == null)
			fortune = PopupManager.Instance.gameObject.GetComponent<Fortune>();	
		fortune.InitEncounter(EncounterType.Events);
	}
	
	public void ResumeEncounter()
	{
		Debug.Log("Resume Encounter");
		ufo.SetEncounter(-1);
		fortune.SetEncounter(-1);
	}

	public void EndUFO() {
		ufo.EndUFO();
	}

	public void DismissFortune() {
		fortune.SkipFortune();
	}
}
