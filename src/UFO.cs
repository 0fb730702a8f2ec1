/*
 * Runs one encounter in which a UFO circles the planet by rotating this object's z angle, while
 * its child ufoTransform bobs along animationCurve. Play resets it and starts a coroutine that
 * asks SpineAnimationController for a target angle every five seconds. Once a target is found the
 * UFO turns toward it, and Update starts the catch when within a degree of it; GoAway, the catch
 * callback, lifts the UFO off and ends the encounter. A tap breaks it instead: ExplodeAnimation
 * runs, then type 0 pays its bonus and type 1 offers a reward video through popups.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class UFO : BasicEncounter
{
	public AnimationCurve animationCurve;
	public AnimationCurve fleeCurve;
	
	/// <summary>
	/// Multiplies the unit axis in flyDirection, so the orbit turns at 10 degrees per second.
	/// </summary>
	const float xSpeed = 10f;
	/// <summary>
	/// Vertical scale of the bob: animationCurve's value times 0.3 is added to ufoPosition.y each
	/// frame.
	/// </summary>
	const float ySpeed = 0.3f;
	const float findTargetDuration = 5f;
	/// <summary>
	/// Step interval of the explode and flee coroutines; together with their per-step sizes it sets
	/// their speed.
	/// </summary>
	const float updatePeroid = 0.04f;
	/// <summary>
	/// Total downward yDistance at which the explosion fall ends.
	/// </summary>
	const float distance = 0.6f;
	const float downSpeed = 0.05f;
	const float fleeSpeed = 2f;
	const float fleeHeight = 15f;
	
	[SerializeField] SpriteRenderer ufoImage;
	[SerializeField] Transform ufoTransform;
	[SerializeField] GameObject explode;
	[SerializeField] GameObject glow;
	[SerializeField] BoxCollider buttonDetect;
	[SerializeField] GameObject ufoPictureObject;
	[SerializeField] SpriteRenderer ufoPicture;
	[SerializeField] Sprite[] uiSprites;
	WarningController warningMessage;
	UFOStatus ufoStatus;
	CalviNor.PopupParams offerPopupParam;
	CalviNor.PopupParams rewardPopupParam;
	CalviNor.SimplePopup _offerPopup;
	public Sprite[] rewardIcons;
	Dictionary<int, int> effectIdDictionary;
	public static UFO Instance;
	
	/// <summary>
	/// Rotation axes: leftSide raises this object's z angle each frame and rightSide lowers it;
	/// SetUFODirection maps flag 1 to leftSide.
	/// </summary>
	readonly Vector3 leftSide = new Vector3(0, 0, 1);
	readonly Vector3 rightSide = new Vector3(0, 0, -1);
	Vector3 flyDirection;
	float totalAngle;
	float screenWidth;
	float animationCurveLength = 1f;
	float angleRange;
	float targetAngle;
	float positionHight = 10.5f;
	
	[HideInInspector]
	public bool IsBlockUFO;

	IEnumerator getTargetThread;

	void Awake ()
	{
		Instance = this;
	}
	
	void Start ()
	{
		warningMessage = WarningController.Instance;
	}

	public float PositionAngle
	{
		get {
			return ufoTransform.eulerAngles.z;
		}
	}
	
	public override void Play ()
	{
		Debug.Log ("UFO");
		base.Play ();

		// cacheType freezes the type chosen in SetEncounter, so the reward path taken later
		// matches the sprite shown now.
		cacheType = innerType;
		// QueueCompleted runs before the tutorial and boss-fight check, so it is called even when
		// the UFO does not appear.
		this.QueueCompleted ();	
		if (GameSave.IsTutorial || SceneInstance<BossFightController>.Instance.IsBattleStarted)
			return;

		warningMessage.Play ();
		ufoImage.gameObject.SetActive (true);
		ufoPosition = new Vector3 (0, positionHight);
		ufoTransform.localPosition = ufoPosition;
		ufoTransform.localEulerAngles = Vector3.zero;
		buttonDetect.enabled = true;
		SetUI (cacheType);

		SetPicture();
		ufoImage.color = new Color (1, 1, 1, 1);
		
		// The int overload of Range excludes its maximum, so the start angle is a whole degree
		// from 60 to 299.
		transform.eulerAngles = new Vector3 (0, 0, UnityEngine.Random.Range (60, 300));
		// Odd results (50 of the 100 values) give flag 1 and even ones give -1, so each direction
		// is equally likely.
		SetUFODirection (UnityEngine.Random.Range (0, 100) % 2 == 1 ? 1 : -1);
		ufoStatus = UFOStatus.Flying;
		getTargetThread = TargetFindingListener ();
		StartCoroutine (getTargetThread);
		SoundManager.Instance.Play ("UFO_appear");
		PluginWrapper.Instance.LogFlurryEvent("ufo_appear");
	}

	/// <summary>
	/// type 0 is the plain bonus UFO and type 1 the video-offer one, as set in innerType; it
	/// indexes uiSprites and the warning's UI.
	/// </summary>
	void SetUI(int type = 0)
	{
		ufoImage.sprite = uiSprites [type];
		warningMessage.SetUI (type);
	}

	void SetPicture()
	{
		var sprite = LeaderBoard.Instance.GetPicture ();
		if (sprite) {
			ufoPictureObject.SetActive (true);
			ufoPicture.sprite = sprite;
		} else {
			ufoPictureObject.SetActive (false);
		}
	}
	
	/// <summary>
	/// Loops until stopped, either by FindTargetAndChangeDirection once a target is found or by
	/// FinishActions; ticks in any state other than Flying do nothing.
	/// </summary>
	IEnumerator TargetFindingListener ()
	{
		while (true) {
			yield return new WaitForSeconds (findTargetDuration);
			if (ufoStatus == UFOStatus.Flying) {
				FindTargetAndChangeDirection ();
			}
		}
	}

	float timeDuration;
	/// <summary>
	/// Wraps to 0, not to the remainder, once past animationCurveLength, so the bob curve restarts
	/// about every second: 0.98 plus a 0.03 frame gives 0, not 0.01.
	/// </summary>
	public float TimeDuration
	{
		get {
			return timeDuration;
		}
		set {
			if (value > animationCurveLength) {
				timeDuration = 0;
			} else {
				timeDuration = value;
			}
		}
	}
	Vector3 ufoPosition;
	float selfAngle;
	int direction;
	void Update ()
	{
		// Idle and Broken freeze all per-frame motion; Catching keeps bobbing but stops orbiting,
		// so the UFO hovers over its target.
		if (ufoStatus != UFOStatus.Idle && ufoStatus != UFOStatus.Broken) {
			TimeDuration += Time.deltaTime;
			if (ufoStatus == UFOStatus.Chasing || ufoStatus == UFOStatus.Flying) {
				transform.Rotate (flyDirection * Time.deltaTime * xSpeed);
			} 
			ufoTransform.localPosition = ufoPosition + new Vector3 (0, animationCurve.Evaluate (TimeDuration) * ySpeed);
			
			selfAngle = transform.localEulerAngles.z;
			
			WarningMessageChecking (transform.localEulerAngles.z);
			// The catch starts when the raw z angle is within 1 degree of targetAngle, and
			// switching to Catching keeps it from starting twice. StartCatch receives GoAway and a
			// height 0.5 below the UFO.
			if (ufoStatus == UFOStatus.Chasing && Mathf.Abs (selfAngle - targetAngle) <= 1f && ufoStatus != UFOStatus.Catching) {
				Debug.Log ("Start catch people!!!" + ufoStatus.ToString ());
				ufoStatus = UFOStatus.Catching;
				glow.SetActive (true);
				SpineAnimationController.Instance.StartCatch (GoAway, ufoTransform.localPosition.y - 0.5f, transform.localEulerAngles.z);
				SoundManager.Instance.Play ("UFO_kidnap");
			}
		}
	}

	void FindTargetAndChangeDirection ()
	{
		// A negative angle means no target; the status stays Flying and the coroutine tries again
		// five seconds later.
		targetAngle = SpineAnimationController.Instance.RandomCatch ();
		if (targetAngle >= 0) {
			StopCoroutine (getTargetThread);
			Debug.Log ("Start chasing");
			// Picks the shorter turn: flag 1 raises the angle, so it is used when the target lies
			// in the half circle ahead of currentAngle. With current 300, opposite 480 wraps to
			// offset 120; a target of 200 lies between 120 and 300 and gets -1, while 50 gets 1.
			// With current 100, a target of 200 lies below 280 and gets 1.
			float currentAngle = transform.localEulerAngles.z;
			float oppositeAngle = currentAngle + 180;
			if (oppositeAngle > 360) {
				float offset = oppositeAngle - 360;
				if (targetAngle > offset && targetAngle < currentAngle) {
					SetUFODirection (-1);
				} else {
					SetUFODirection (1);
				}
			} else {
				if (targetAngle > currentAngle && targetAngle < oppositeAngle) {
					SetUFODirection (1);
				} else {
					SetUFODirection (-1);
				}
			}
			ufoStatus = UFOStatus.Chasing;
		}
	}
	
	void SetUFODirection (int flyDirectionFlag)
	{
		flyDirection = flyDirectionFlag == 1 ? leftSide : rightSide;
		// Flips the sprite horizontally so it faces the way it turns.
		ufoTransform.localScale = new Vector3 (flyDirectionFlag, 1);
	}
	
	void WarningMessageChecking (float angle)
	{
		if (ufoStatus == UFOStatus.Idle && warningMessage.IsPlaying) {
			warningMessage.Stop ();
			return;
		}
		// Angle relative to the planet's rotation, made positive by
		// Calculation.ConvertToPositiveAngle; values strictly between 0 and 180 pick scale 1, all
		// others pick -1.
		totalAngle = Calculation.ConvertToPositiveAngle (angle - PlanetController.Instance.PlanetRotation);
		if (totalAngle > 0 && totalAngle < 180) {
			SetWarningDirection (1);
		} else {
			SetWarningDirection (-1);
		}
		
	}
	
	void SetWarningDirection (int d)
	{
		if (direction != d) {
			warningMessage.transform.localScale = new Vector3 (d, 1);
		}
	}
	
	/// <summary>
	/// The caller passes whether the UFO is visible: the warning plays only while it is not, and
	/// nothing changes while Idle or Broken.
	/// </summary>
	public void OnUfoShow (bool isShow)
	{
		if (ufoStatus == UFOStatus.Idle || ufoStatus == UFOStatus.Broken) {
			return;
		}
		if (isShow && warningMessage.IsPlaying) {
			warningMessage.Stop ();
		} else if (!isShow && !warningMessage.IsPlaying) {
			warningMessage.Play ();
		}
	}
	
	public void OnClick ()
	{
		// Taps are ignored while IsBlockUFO is set or any popup is open, and only a UFO that is
		// Flying, Chasing or Catching can be broken.
		if (IsBlockUFO) {
			return;
		}
		if(CalviNor.PopupManager.Instance.haveActivePopup())
		{
			Debug.Log("UFO is ignored!");
			return;
		}

		if (ufoStatus != UFOStatus.Idle && ufoStatus != UFOStatus.Broken) {
			ufoStatus = UFOStatus.Broken;
			ufoPictureObject.SetActive(false);
			if (warningMessage.IsPlaying) {
				warningMessage.Stop ();
			}
			explode.SetActive (true);
			glow.SetActive (false);
			// Ends any catch that may be running, with a false result.
			SpineAnimationController.Instance.CatchEnd (false);
			thread = ExplodeAnimation ();
			StartCoroutine (thread);
			SoundManager.Instance.Play ("UFO_destroyed");
			TapWithPatternMarqueeController.shouldUseUFOSprite = true;			
		}
	}

	IEnumerator thread;
	
	/// <summary>
	/// After a 0.2 s flash, the UFO spins in 25 degree steps until past 180, which takes 8 steps
	/// and ends at 200. yDistance grows by 0.05 per step and is subtracted whole each time, so the
	/// drop speeds up. With yDistance near 0.4, dif is 0.6 − 0.4 = 0.2, and about four more steps
	/// fade the alpha through 0.75, 0.5 and 0.25 to about 0.
	/// </summary>
	IEnumerator ExplodeAnimation ()
	{
		yield return new WaitForSeconds (0.2F);
		explode.SetActive (false);
		float rotate = 0;
		float yDistance = 0;
		while (rotate < 180) {
			yield return new WaitForSeconds (updatePeroid);
			rotate += 25;
			yDistance += downSpeed;
			ufoTransform.localEulerAngles = rightSide * rotate;
			ufoTransform.position -= new Vector3 (0, yDistance, 0);
		}
		float dif = distance - yDistance;
		float count = dif;
		while (yDistance < distance) {
			yield return new WaitForSeconds (updatePeroid);
			yDistance += downSpeed;
			count -= downSpeed;
			ufoTransform.position -= new Vector3 (0, yDistance, 0);
			ufoImage.color = new Color (1, 1, 1, count / dif);
		}
			
			
		// Type 0 shows a floating amount when the effect's value exceeds 1: a value of 5 with
		// BasicInvestmentIncrease 3 shows 15 to three significant digits, and an increase below 1
		// counts as 1. ExecuteEffect is handed to PlayEffect rather than called here, and End runs
		// right away.
		if (cacheType == 0) {
			BasicEffect bonus = DataCenter.Instance.EffectDictionary [AssignedEffectId];
			if (bonus.EffectValue > 1) {
				double amount = bonus.EffectValue * Math.Max (1, DataCenter.Instance.BasicInvestmentIncrease);
				TapEffectController.Instance.PlayEffect (Calculation.GetSignificantDisplay(amount, 3), ufoTransform.position, ExecuteEffect, false);
				BurstEffect.Instance.Emit (ufoTransform.position);
			} else {
				TapEffectController.Instance.PlayEffect (string.Empty, ufoTransform.position, ExecuteEffect, true);
			}
			End ();
		} else {
			// Type 1 goes straight to the video offer in ExecuteEffect.
			ExecuteEffect();
		}
		StopCoroutine (thread);
	}
	
	void GoAway ()
	{
		// Guards against a second start from the catch callback or from EndUFO; the flag is
		// cleared when the flight finishes.
		if (isGoingAway) {
			return;
		}
		Debug.Log ("Start Go Away");
		buttonDetect.enabled = false;
		isGoingAway = true;
		// Idle stops Update's motion and warning checks and leaves the flight to the coroutine.
		ufoStatus = UFOStatus.Idle;
		glow.SetActive (false);
		thread = GoingAway ();
		StartCoroutine (thread);
	}
	bool isGoingAway;
	IEnumerator GoingAway ()
	{
		float fleeCount = 0f;
		// Lifts the UFO from its current height to fleeHeight along fleeCurve. fleeCount rises by
		// 0.08 per 0.04 s step, so the loop takes about 13 steps, and the last one samples the
		// curve near 1.04.
		Vector3 difVector = new Vector3 (0, fleeHeight - ufoTransform.localPosition.y, 0);
		Vector3 startPosition = ufoTransform.localPosition;
		while (fleeCount <= 1) {
			yield return new WaitForSeconds (updatePeroid);
			fleeCount += 0.08f;
			ufoTransform.localPosition = startPosition + difVector * fleeCurve.Evaluate (fleeCount);
		}
		isGoingAway = false;
		End ();
		StopCoroutine (thread);
	}
	
	int innerType;
	int cacheType;
	public override void SetEncounter (int assignedEffectId)
	{
		// While a video offer is pending, new assignments are ignored until End clears
		// isTriggerVideo.
		if (isTriggerVideo) {
			return;
		}
		if (assignedEffectId != -1) {
			innerType = 0;
			base.SetEncounter (assignedEffectId);
		} else {
			// Range(0, 100) gives 0 to 99, so values 0 to 13 are a 14 percent chance of a video
			// UFO, and only when a video is available. That case draws its effect for the Mail
			// source, and the other case draws it for the UFO source.
			int randomPercent = UnityEngine.Random.Range (0, 100);
			if (randomPercent < 14 && PluginWrapper.Instance.IsVideoAvailable) {
				innerType = 1;
				base.SetEncounter (DataCenter.Instance.GetRandomEffectID (ActionSource.Mail, false));
			} else {
				innerType = 0;
				base.SetEncounter (DataCenter.Instance.GetRandomEffectID (ActionSource.UFO, false));
			}
		}
	}
	
	bool isTriggerVideo;
	protected override void ExecuteEffect ()
	{
		if (cacheType == 0) {
			base.ExecuteEffect ();
		} else {
			Debug.Log("Popup");
			// The offer is shown only when no other popup is open; otherwise the encounter just
			// ends with no reward.
			if (!CalviNor.PopupManager.Instance.haveActivePopup()) {
				Debug.Log ("Popup");
				offerPopupParam = new CalviNor.PopupParams (CalviNor.PopupManager.Instance.GetPopupPrefab (CalviNor.PopupManager.PopupPrefab.VideoOfferPopup));
				offerPopupParam.title = "txt_chance";
				// Built once, it maps effect ids 29 to 34 to rewardIcons slots 0 to 5; any other
				// AssignedEffectId makes the lookup below throw KeyNotFoundException.
				if (effectIdDictionary == null) {
					effectIdDictionary = new Dictionary<int, int> ();
					effectIdDictionary.Add (29, 0);
					effectIdDictionary.Add (30, 1);
					effectIdDictionary.Add (31, 2);
					effectIdDictionary.Add (32, 3);
					effectIdDictionary.Add (33, 4);
					effectIdDictionary.Add (34, 5);
				}
				
				Debug.Log ("VideoRewarassignedEffectId: " + AssignedEffectId);
				offerPopupParam.icon = rewardIcons [effectIdDictionary [AssignedEffectId]];

				offerPopupParam.description = CalviNor.Localization.Get(DataCenter.Instance.EffectDictionary [AssignedEffectId].Description);
				// Set before the popup shows, so SetEncounter leaves AssignedEffectId alone while
				// the player decides; confirming runs triggerRewardVideo and dismissing runs End.
				isTriggerVideo = true;
				offerPopupParam.simpleConfirmAction = triggerRewardVideo;
				offerPopupParam.simpleDismissAction = End;
				_offerPopup = CalviNor.PopupManager.Instance.AddPopupToQueueAndShow (offerPopupParam);
			} else {
				End ();
			}
		}
	}

	void triggerRewardVideo ()
	{
		if (isTriggerVideo) {
			Dictionary<string, string> param = new Dictionary<string, string> ();
			// The cash digit is log10 of the cash, rounded: 12345 gives 4.09 and logs 4.
			param.Add ("Current cash digit", Mathf.RoundToInt ((float)Math.Log10 (DataCenter.Instance.RealTimeCash)).ToString ());
			param.Add ("Current gems", GameSave.Gem.ToString ());
			PluginWrapper.Instance.LogFlurryEvent ("UFO_video, " + ((EffectType)DataCenter.Instance.EffectDictionary [AssignedEffectId].EffectType).ToString (), param);
			PluginWrapper.Instance.ShowVideoAd ();
            // The outcome arrives in rewardVideoResultCallback, which is stored as PluginWrapper's
            // static callback.
            PluginWrapper.rewardVideoCallback = rewardVideoResultCallback;
		}
	}

	void rewardVideoResultCallback (bool success)
	{
        if (GameSave.Music == 1 && !PGMusic.MusicPlayerNew.Instance.audioIsPlaying())
        {
            PGMusic.MusicPlayerNew.Instance.resumeAudio();
        }

		// The offer popup is closed and the UFO hidden before the outcome popup shows. On success,
		// dismissing that popup pays through GetReward; otherwise it just ends the encounter.
		_offerPopup.CloseThisPopup (false);
		FinishActions();
		Debug.Log ("rewardVideoResultCallback");
		rewardPopupParam = new CalviNor.PopupParams (CalviNor.PopupManager.Instance.GetPopupPrefab (CalviNor.PopupManager.PopupPrefab.SimplePopup));
		rewardPopupParam.title = "txt_chance";
		if (success) {
			rewardPopupParam.description = "txt_video_reward";
			rewardPopupParam.simpleDismissAction = GetReward;
			// Reuses the icon chosen for the offer.
			rewardPopupParam.icon = offerPopupParam.icon;
			rewardPopupParam.height = 70f;

			Dictionary<string, string> param = new Dictionary<string, string>();
			param.Add("source", "ufo");
			PluginWrapper.Instance.LogFlurryEvent("rewardedFromVideo", param);

		} else {
			rewardPopupParam.description = "txt_no_video";
			rewardPopupParam.simpleDismissAction = End;
		}
		rewardPopupParam.dismissText = "txt_ok";
		CalviNor.PopupManager.Instance.showPopup (rewardPopupParam);
	}

	public void GetReward ()
	{
		Debug.Log ("get reward from satellite");
		GeneralEffectWithParticle.Instance.Play ();
		// Applies the effect picked in SetEncounter, then End releases the encounter.
		BonusEffectController.ExecuteBonusEffect (AssignedEffectId, false);
		End ();
	}

	/// <summary>
	/// Stops the warning and the target search and hides the UFO without changing ufoStatus. End
	/// calls it, and the video callback calls it directly to hide the UFO while the outcome popup
	/// is open.
	/// </summary>
	public void FinishActions()
	{
		if (warningMessage.IsPlaying) {
			warningMessage.Stop ();
		}
		StopCoroutine (getTargetThread);
		ufoImage.gameObject.SetActive (false);
	}
	
	public override void End ()
	{
		// Clearing isTriggerVideo lets SetEncounter assign new effects again.
		isTriggerVideo = false;
		FinishActions();
		base.End ();
	}

	public void EndUFO()
	{
		// Analytics are logged on every skip request, even when the state check below ignores the
		// request.
		Dictionary<string, string> param = new Dictionary<string, string> ();
		param.Add ("Current cash digit", Mathf.RoundToInt ((float)Math.Log10 (DataCenter.Instance.RealTimeCash)).ToString ());
		param.Add ("Current gems", GameSave.Gem.ToString ());
		PluginWrapper.Instance.LogFlurryEvent ("ufo_skip", param);
		// Skip has no effect while catching or broken, because the catch animation or the explosion
		// ends the encounter itself.
		if (ufoStatus != UFOStatus.Idle && ufoStatus != UFOStatus.Catching && ufoStatus != UFOStatus.Broken) {
			GoAway ();
		}
	}
	/// <summary>
	/// Idle covers both the hidden UFO and its flight away after a catch.
	/// </summary>
	enum UFOStatus
	{
		Idle,
		Flying,
		Chasing,
		Catching,
		Broken,
	}
}
