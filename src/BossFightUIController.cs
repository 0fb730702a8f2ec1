/*
 * Drives the on-screen boss-fight interface: the HP bar, the countdown and song progress, the
 * off-screen boss pointer, the result message and popup, and a short upward camera and background
 * shift during the fight. InitiateNewFight resets the bars and texts and starts the progress and
 * camera coroutines, which poll the scene's BossFightController timer. UpdateHPBar and
 * OnBossVisibilityChanged push updates during play. OnBossFightEnd stops progress, shows the
 * message, and after a delay shows the result popup and moves the camera back down. Coroutine
 * handles are kept in fields so each routine is stopped before it is restarted.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using CalviNor;
using CalviNor.UIAnimation;

public class BossFightUIController : SceneInstance<BossFightUIController>
{ 
	[SerializeField]
	private GameObject HPBarBackground;
	[SerializeField]
	private Image HPBarFilling;
	[SerializeField]
	private Text CurrentHPText;
	[SerializeField]
	private Text MaxHPText;
	[SerializeField]
	private Text BossNameText;
	[SerializeField]
	private Text TimeLimitMinText;
	[SerializeField]
	private Text TimeLimitSecText;
	[SerializeField]
	private Image SongPlayProgress;
	[SerializeField]
	private Text TotalForce;
    [SerializeField]
    private UITweenPosition[] BossFightInfoBars;
    [SerializeField]
    private GameObject BossLocationPointer;
    [SerializeField]
    private Image[] Pointers;
	[SerializeField]
	private GameObject RecordingStatus;
	[SerializeField]
	private GeneralPopupAnimation BossFightResultMessageAnimation;
	[SerializeField]
	private Text BossFightResultMessageText;
	[SerializeField]
	private GameObject MainCamera;
	[SerializeField]
	private GameObject[] BackgroundObjects;
    
    /// <summary>
    /// Total vertical distance, in world units, that the camera and the two background objects
    /// travel in one move.
    /// </summary>
    public const float CameraDisplacement = 1f;
    /// <summary>
    /// Step size per iteration; with a CameraDisplacement of 1 this gives about 20 steps of 0.05.
    /// </summary>
    private float displacementPerIteration = 0.05f;
    private BossFightResultPopupParam resultPopupParam;
	private double _currentHP;
	private double _maxHP;
	/// <summary>
	/// True once an upward move has started; decides whether the end of a fight moves the camera
	/// back down.
	/// </summary>
	private bool isPlanetMovedUp = false;
    private PGMusic.Song currentSong;
    /// <summary>
    /// Handles to running coroutines, kept so a routine can be stopped before a new copy starts,
    /// leaving at most one of each running.
    /// </summary>
    private IEnumerator playProgressUpdate = null;
    private IEnumerator pointersAlphaValueUpdate = null;
	private IEnumerator cameraAndBackgroundMovement = null;
    /// <summary>
    /// Shared across instances and loaded on first use.
    /// </summary>
    private static SpriteReference ufoPreview = null;
    
    void Awake()
    {
        // Registers this object as the scene-wide instance so other code reaches it through
        // SceneInstance.
        SceneInstance<BossFightUIController>.instance = this;
    }

    public static SpriteReference UfoPreview
    {
        get
        {
            if (ufoPreview == null)
            {
                // Loads the prefab under Resources once and keeps its SpriteReference component.
                ufoPreview = (Resources.Load("TableViewImages/UFOPreviewImages") as GameObject).GetComponent<SpriteReference>();
            }
            // Runs on every access, not only after the first load.
            ufoPreview.GenerateSpriteDictionary();
            return ufoPreview;
        }
    }
    
    private IEnumerator UpdateSongPlayProgress()
    {
        // Runs once per frame until the fight timer reaches zero.
        while(SceneInstance<BossFightController>.Instance.Timer > 0)
        {
            UpdateTimeText();
            // With t of 1, Lerp returns the target, so the fill equals remaining time over total
            // fight time; for example, 45 s left of 90 gives 0.5.
            SongPlayProgress.fillAmount = Mathf.Lerp(SongPlayProgress.fillAmount, SceneInstance<BossFightController>.Instance.Timer / GameSetting.BossFightTime, 1);
            yield return 1;
        }
    }
    
    public void UpdateTimeText()
    {
        // Splits the remaining seconds into whole minutes and seconds, dropping fractions: 125.7
        // gives 2 and 5. Negative timers are clamped to 0, and seconds are written without
        // padding.
        int min = Mathf.Max(0, (int)(SceneInstance<BossFightController>.Instance.Timer / 60));
        int sec = Mathf.Max(0, (int)(SceneInstance<BossFightController>.Instance.Timer % 60));
        
        
        TimeLimitMinText.text = min.ToString();
        TimeLimitSecText.text = sec.ToString();
    }
    
    public void InitiateNewFight(int force, bool enabledRecording = false)
    {
        BossNameText.text = Localization.Get(SceneInstance<BossFightController>.Instance.Boss.Name);
        // Resets the bar to the boss's full health; this stores the maximum that UpdateHPBar
        // divides by, so it has to run before any HP update.
        ResetHPBar(SceneInstance<BossFightController>.Instance.Boss.Health);
        ResetPlayProgressBar();
        TotalForce.text = Localization.Get("txt_power")+": " + force.ToString();

		if(enabledRecording)
		{
			RecordingStatus.SetActive(true);
		}
		else
		{
			RecordingStatus.SetActive(false);
		}
		Fortune.Instance.SkipFortune();
		// Stops a camera move still running from a previous fight so two moves don't act on the
		// camera at once.
		if (cameraAndBackgroundMovement != null)
			StopCoroutine(cameraAndBackgroundMovement);
        // If the boss starts off-screen, the pointer is shown and mirrored on x when
        // GetBossDirection returns true; the blinking coroutine is started only by
        // OnBossVisibilityChanged.
        if(!SceneInstance<BossFightController>.Instance.IsBossVisible)
        {
            BossLocationPointer.SetActive(true);
            if(SceneInstance<BossFightController>.Instance.GetBossDirection())
            {
                BossLocationPointer.transform.localScale = new Vector3(-1, 1, 1);
            }
            else
            {
                BossLocationPointer.transform.localScale = new Vector3(1, 1, 1);
            }
        }

		// Raises the camera and backgrounds by CameraDisplacement for the fight;
		// DelayAndShowResultPopup lowers them again.
		cameraAndBackgroundMovement = MoveCameraAndBackground (true);
		StartCoroutine (cameraAndBackgroundMovement);
		
    }
    
    
    public void UpdateHPBar(double currentHP)
    {
		_currentHP = currentHP;
        // Fill is the fraction of health left, e.g. 250 of 1000 gives 0.25, using the maximum
        // stored by ResetHPBar.
        HPBarFilling.fillAmount = (float)_currentHP / (float)_maxHP;
		CurrentHPText.text = Calculation.GetDecimalDisplay(_currentHP, 2);
    }
    
    private void ResetHPBar(double maxHP)
    {
		_maxHP = maxHP;
		_currentHP = maxHP;
        HPBarFilling.fillAmount = 1;
		CurrentHPText.text = Calculation.GetDecimalDisplay(_currentHP, 2);
		MaxHPText.text = Calculation.GetDecimalDisplay(maxHP, 2);
    }
    
    private void ResetPlayProgressBar()
    {
        // Stops the previous progress coroutine before starting a fresh one for the new fight's
        // timer.
        if (playProgressUpdate != null)
        StopCoroutine(playProgressUpdate);
        playProgressUpdate = UpdateSongPlayProgress();
        StartCoroutine(playProgressUpdate);
    }
    
    
    public void ShowInfoBar()
    {
        foreach (UITweenPosition infoBar in BossFightInfoBars)
        {
            infoBar.gameObject.SetActive(true);
            infoBar.Play(null);
        }
    }
    
    public void HideInfoBar()
    {
        foreach (UITweenPosition infoBar in BossFightInfoBars)
        {
            // Starts the reverse tween and then deactivates the bar in the same frame.
            infoBar.PlayBackward(null);
            infoBar.gameObject.SetActive(false);
            if (playProgressUpdate != null)
                StopCoroutine(playProgressUpdate);
        }
        BossLocationPointer.SetActive(false);
    }
    
    public void OnBossVisibilityChanged(bool visible)
    {
        if (visible)
        {
            BossLocationPointer.SetActive(false);
            if (pointersAlphaValueUpdate != null)
            {
                // Stops the blinking and clears the handle once the boss is on screen.
                StopCoroutine(pointersAlphaValueUpdate);
                pointersAlphaValueUpdate = null;
            }
        }
        else
        {
            BossLocationPointer.SetActive(true);
            // Restarts the blinking from phase 0 each time the boss leaves the screen.
            if (pointersAlphaValueUpdate != null)
                StopCoroutine(pointersAlphaValueUpdate);
            pointersAlphaValueUpdate = UpdatePointersAlphaValue();
            StartCoroutine(pointersAlphaValueUpdate);
            // Mirroring on x points the arrow the other way when GetBossDirection returns true.
            if (SceneInstance<BossFightController>.Instance.GetBossDirection())
            {
                BossLocationPointer.transform.localScale = new Vector3(-1, 1, 1);
            }
            else
            {
                BossLocationPointer.transform.localScale = new Vector3(1, 1, 1);
            }
        }
    }
    
    private IEnumerator UpdatePointersAlphaValue()
    {
        int phase = 0;
        // Moves the fully opaque highlight from pointer 0 to 1 to 2, with the previous pointer at
        // half alpha and the next hidden, then wraps; each phase lasts 0.25 s, so one cycle takes
        // 0.75 s. Runs until stopped and needs at least three Pointers.
        while(true)
        {
            switch(phase)
            {
            case 0:
                Pointers[0].color = new Color(1, 1, 1, 1);
                Pointers[1].color = new Color(1, 1, 1, 0);
                Pointers[2].color = new Color(1, 1, 1, 0.5f);
                break;
            case 1:
                Pointers[0].color = new Color(1, 1, 1, 0.5f);
                Pointers[1].color = new Color(1, 1, 1, 1);
                Pointers[2].color = new Color(1, 1, 1, 0);
                break;
            default:
                Pointers[0].color = new Color(1, 1, 1, 0);
                Pointers[1].color = new Color(1, 1, 1, 0.5f);
                Pointers[2].color = new Color(1, 1, 1, 1);
                break;
            }
            phase++;
            if(phase > 2)
				phase = 0;
            yield return new WaitForSeconds(0.25f);
        }
    }
    
    
    public void OnBossFightEnd(bool win, int reward)
    {
        // Freezes the progress bar at its current fill.
        if (playProgressUpdate != null)
            StopCoroutine(playProgressUpdate);
        // The popup param is built once and reused, with the reward and texts overwritten per fight.
        if (resultPopupParam == null)
            resultPopupParam = new BossFightResultPopupParam(PopupManager.Instance.GetPopupPrefab(PopupManager.PopupPrefab.BossFightResultPopup));
        
        BossFightResultMessageAnimation.gameObject.SetActive(true);
        // Maps the stage number onto the boss list and wraps when there are more stages than
        // bosses: stage 7 with 5 bosses gives (7 - 1) % 5 = 1.
        int bossIndex = (BossFightController.Stage - 1) % DataCenter.Instance.BossList.Count;
        if(win)
            BossFightResultMessageText.text = string.Format(Localization.Get("txt_boss_defeated"), Localization.Get(DataCenter.Instance.BossList[bossIndex].Name));
        else
            BossFightResultMessageText.text = string.Format(Localization.Get("txt_boss_survived"), Localization.Get(DataCenter.Instance.BossList[bossIndex].Name));
        // The delayed popup starts only after the message's open animation has finished.
        BossFightResultMessageAnimation.Open(()=>
        {
            StartCoroutine(DelayAndShowResultPopup(win, reward));
        });
    }


    private IEnumerator DelayAndShowResultPopup(bool win, int reward)
    {
        // Hides the info bars at once, while the result message stays up for 4 seconds before
        // closing.
        HideInfoBar();
        yield return new WaitForSeconds(4);
        
        BossFightResultMessageAnimation.Close(()=>
        {
            // The shared param's fields are overwritten before each showing.
            resultPopupParam.reward = reward;
            resultPopupParam.title = win ? "txt_congrat" : "txt_oops";
            // A win describes the reward through a localized format string; a loss reuses the
            // message text set in OnBossFightEnd.
            resultPopupParam.description = win ? string.Format(Localization.Get("txt_effect_desc_3"), reward) : BossFightResultMessageText.text;
            PopupManager.Instance.showPopup(resultPopupParam);
            GameStartController.Instance.ShowMainUI();
			if(cameraAndBackgroundMovement != null)
				StopCoroutine(cameraAndBackgroundMovement);
			// Lowers the camera only if an upward move was started, so it is not lowered twice.
			if(isPlanetMovedUp)
            {
				cameraAndBackgroundMovement = MoveCameraAndBackground(false);
				StartCoroutine(cameraAndBackgroundMovement);
			}
			BossFightResultMessageAnimation.gameObject.SetActive(false);
            return;
        });
    }
    
    
    private IEnumerator MoveCameraAndBackground(bool upward)
    {
        // Counts down the distance still to move; each 0.05 s step shifts the camera and both
        // backgrounds by the same amount, so with the defaults a move takes about 20 steps,
        // roughly one second.
        float count = CameraDisplacement;
        if(upward)
        {
            // The flag is set before the first step, so it records the requested direction even if
            // the move is stopped part way.
            isPlanetMovedUp = true;
            while(count > 0)
            {
                MainCamera.transform.position = new Vector3(MainCamera.transform.position.x, MainCamera.transform.position.y + displacementPerIteration, MainCamera.transform.position.z);
                // Only the first two BackgroundObjects are moved, so the array needs at least two
                // entries.
                BackgroundObjects[0].transform.position = new Vector3(BackgroundObjects[0].transform.position.x, BackgroundObjects[0].transform.position.y + displacementPerIteration, BackgroundObjects[0].transform.position.z);
                BackgroundObjects[1].transform.position = new Vector3(BackgroundObjects[1].transform.position.x, BackgroundObjects[1].transform.position.y + displacementPerIteration, BackgroundObjects[1].transform.position.z);
                count -= displacementPerIteration;
                yield return new WaitForSeconds(0.05f);
            }
        }
        else
        {
            isPlanetMovedUp = false;
            while(count > 0)
            {
                MainCamera.transform.position = new Vector3(MainCamera.transform.position.x, MainCamera.transform.position.y - displacementPerIteration, MainCamera.transform.position.z);
                BackgroundObjects[0].transform.position = new Vector3(BackgroundObjects[0].transform.position.x, BackgroundObjects[0].transform.position.y - displacementPerIteration, BackgroundObjects[0].transform.position.z);
                BackgroundObjects[1].transform.position = new Vector3(BackgroundObjects[1].transform.position.x, BackgroundObjects[1].transform.position.y - displacementPerIteration, BackgroundObjects[1].transform.position.z);
                count -= displacementPerIteration;
                yield return new WaitForSeconds(0.05f);
            }
        }
        yield break;
    }
}
