/*
 * Runs a rhythm tutorial in two practice phases. In calibration, taps are counted until
 * TapWithBeat's calibration counter reaches zero. In pattern practice, the player taps along an
 * eight-step pattern while a guide finger and highlight march through the steps. ButtonOnClick
 * sends each tap by the startCalibration and startFollowPattern flags, which StartCalibrationGuide
 * and StartFollowPattern set. TutorialManager's current step index selects the text target,
 * highlights and UI changes in ChangeGeneralText, tutorialDidShow and tutorialDidHide. Awake puts
 * the game into tutorial mode, and OnDisable clears the tutorial flag.
 */
using PGMusic;
using CalviNor;
using Spine.Unity;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 0414

public class TapWithPatternsTutorialEntry : SimpleTutorialEntry
{
    public enum anmState
    {
        anm_tutorial1,
        anm_tutorial2,
        anm_walk1
    }

    /// <summary>
    /// Each entry is one step of the pattern; true marks a step that expects a tap. Here 5 of the 8
    /// steps expect a tap.
    /// </summary>
    bool[] pattern = new bool[] { true, true, false, true, true, false, false, false};

    #region define

    #endregion

    #region Member
    [SerializeField]
    SkeletonAnimation mainCharacter;

    [SerializeField]
    GameObject blackScreen;

    [SerializeField]
    GameObject tapWithBeatGuiding;

    [SerializeField]
    Text practiceGuideText;

    [SerializeField]
    Text practiceFeedbackText;

    [SerializeField]
    TapCountAnimation[] tapCountAnimation;

    [SerializeField]
    Sprite originalSprite;

    [SerializeField]
    Sprite tickSprite;

    [SerializeField]
    RectTransform highlightButtonTransform;

    [SerializeField]
    RectTransform arrowTransform;
    Vector3 arrowOriginalPosition;

    #endregion

    #region Private fields
    GameObject guideFinger;

    /// <summary>
    /// Counts correct taps in the current pass through the pattern; ResetGuide sets it back to
    /// zero.
    /// </summary>
    int patternInput;
    int patternTaps;

    /// <summary>
    /// Step that the ShowGuideFingerInPattern coroutine is on; ButtonOnClick checks the player's
    /// tap against this step.
    /// </summary>
    int patternIndex;
    #endregion

    #region Init
    void Awake()
    {
        GameSave.IsTutorial = true;
        GameSave.HaveDonePatternTutorial = true;
        TapWithBeat.instance.TapWithPatternMode = true;
        EncounterController.Instance.DismissFortune();

        for (int i = 0; i < pattern.Length; ++i)
        {
            // Counts the true steps; with this pattern patternTaps ends at 5, the number of
            // correct taps needed to finish.
            patternTaps += pattern[i] ? 1 : 0;
        }

        // The counter starts at the full tap count and counts down as taps are registered.
        TapWithBeat.instance.CalibrationCounter = TapWithBeat.NumberOfTapsForCalibration;
        TapWithBeat.instance.CalibrationMode = true;
        MusicPlayerNew.Instance.Play(0);
        GameStartController.Instance.HideMainUI();

        // Saved so tutorialDidHide can put the arrow back after step 3 reparents it.
        arrowOriginalPosition = arrowTransform.anchoredPosition3D;
    }

    void OnDisable()
    {
        GameSave.IsTutorial = false;
    }
    #endregion

    #region Events
    public override void ButtonOnClick()
    {
        if (TutorialManager.Instance.CurrentTutorialIndex == 6)
        {
            AchievementViewSwitcher.Instance.SwitchViewByButton(1);
        }

        if (startCalibration)
        {
            // Simulates a tap at screen centre, then shows the taps done so far: the total minus
            // the counter that remains.
            TapWithBeat.instance.OnScreenClicked(Screen.width * 0.5f, Screen.height * 0.5f);
            SetTapCount(TapWithBeat.NumberOfTapsForCalibration - TapWithBeat.instance.CalibrationCounter);
        }
        else if (startFollowPattern)
        {
            // A tap counts only on a step that expects one and is not ticked yet; a tap on a rest
            // step or a repeat tap on a ticked step resets the whole pass.
            if (pattern[patternIndex] && tapCountAnimation[patternIndex].GetComponent<Image>().sprite != tickSprite)
            {
                TapWithBeat.instance.OnScreenClicked(Screen.width * 0.5f, Screen.height * 0.5f);
                tapCountAnimation[patternIndex].GetComponent<Image>().sprite = tickSprite;
                ++patternInput;
                // When all expected steps are ticked, the guide stops and the finish effect
                // flashes only the pattern's tap steps.
                if (patternInput == patternTaps)
                {
                    // Stopping by name works only because StartFollowPattern starts this coroutine
                    // by the same string.
                    StopCoroutine("ShowGuideFingerInPattern");
                    ReuseableObjectManager.Flush(guideFinger.name, 0u);
                    startFollowPattern = false;
                    highlightButtonTransform.gameObject.SetActive(false);
                    practiceGuideText.text = Localization.Get("txt_pattern_tutorial_7");
                    StartCoroutine(FinishTaskEffect(false));
                }
            }
            else
            {
                ResetGuide();
            }
        }
        else
        {
            // Outside the practice phases, steps 2 and 5 ignore the button, so those steps cannot
            // be advanced by clicking.
            if (TutorialManager.Instance.CurrentTutorialIndex == 2 || TutorialManager.Instance.CurrentTutorialIndex == 5)
                return;

            base.ButtonOnClick();
        }
    }
    #endregion

    #region Method
    public override void ChangeGeneralText()
    {
        // Steps 2 and 5 write to the guide text and steps 3, 4, 7 and 8 to the feedback text.
        // Steps 2, 3 and 5 insert the calibration tap count into the localized string.
        switch (TutorialManager.Instance.CurrentTutorialIndex)
        {
            case 2:
            case 5:
				string txtKey = TutorialData[KEY_DIALOG_TXT];
				if (!string.IsNullOrEmpty(txtKey))
				{
					practiceGuideText.text = string.Format(Localization.Get(txtKey), TapWithBeat.NumberOfTapsForCalibration);
				}
                break;
            case 4:			
            case 7:
            case 8:
				txtKey = TutorialData[KEY_DIALOG_TXT];
				if (!string.IsNullOrEmpty(txtKey))
				{
					practiceFeedbackText.text = Localization.Get(txtKey);
				}
				break;
            case 3:
				txtKey = TutorialData[KEY_DIALOG_TXT];
				if (!string.IsNullOrEmpty(txtKey))
				{
					practiceFeedbackText.text = string.Format(Localization.Get(txtKey), TapWithBeat.NumberOfTapsForCalibration);
				}
                break;
            default:
                base.ChangeGeneralText();
                break;
        }
        if (!CloneButtonObj.activeSelf)
        {
            CloneButtonObj.SetActive(true);
        }
    }

    public void SetTapCount(int count)
    {
        // Once the counter hits zero, every light flashes instead of showing progress, and
        // calibration ends.
        bool flashAll = TapWithBeat.instance.CalibrationCounter == 0;
        for (int i = 0; i < tapCountAnimation.Length; ++i)
        {
            if (flashAll)
            {
                tapCountAnimation[i].TurnOff();
                tapCountAnimation[i].Flash();
            }
            else if (i < count)
            {
                tapCountAnimation[i].TurnOn();
            }
            else
            {
                tapCountAnimation[i].TurnOff();
            }
        }

        if (flashAll)
        {
            startCalibration = false;
            TapWithBeat.instance.CalibrationMode = false;
            // Stops the InvokeRepeating that StartCalibrationGuide began.
            CancelInvoke("ShowGuideFinger");
            StartCoroutine(FinishTaskEffect());
        }
    }

    /// <summary>
    /// Flashes either every light or only the pattern's tap steps for 2 seconds, then turns all
    /// lights off and hides the tutorial.
    /// </summary>
    IEnumerator FinishTaskEffect(bool flashAll = true)
    {
        for (int i = 0; i < tapCountAnimation.Length; ++i)
        {
            tapCountAnimation[i].TurnOff();
            if (flashAll)
            {
                tapCountAnimation[i].Flash();
            }
            else if (i < pattern.Length && pattern[i])
            {
                tapCountAnimation[i].Flash();
            }
        }
        yield return new WaitForSeconds(2);
        for (int i = 0; i < tapCountAnimation.Length; ++i)
        {
            tapCountAnimation[i].StopFlash();
            tapCountAnimation[i].TurnOff();
        }
        Hide();
    }

    void ShowGuideFinger()
    {
        Vector3 guidingPosition = tapWithBeatGuiding.rectTransform().anchoredPosition3D;
        // Takes a guide finger from the reuse pool and parents it to the tutorial canvas without
        // keeping its world position, then copies the template's anchored position onto it.
        guideFinger = ReuseableObjectManager.Instantiate(tapWithBeatGuiding, Vector3.down * 3.2f, Quaternion.identity);
        guideFinger.transform.SetParent(TutorialManager.Instance.TargetCanvasTransform, false);
        guideFinger.rectTransform().anchoredPosition3D = guidingPosition;
    }

    IEnumerator ShowGuideFingerInPattern()
    {
        patternIndex = 0;
        // Each pattern step lasts four note lengths.
        float interval = TapWithBeat.NoteLength * 4;
        highlightButtonTransform.gameObject.SetActive(true);
        while (true)
        {
            if (pattern[patternIndex])
            {
                ShowGuideFinger();
            }
            highlightButtonTransform.transform.position = tapCountAnimation[patternIndex].transform.position;
            yield return new WaitForSeconds(interval);
            // After the eighth step the index wraps to 0 and the progress resets, so the pattern
            // must be completed within a single pass.
            if ((patternIndex = (patternIndex + 1) % pattern.Length) == 0)
            {
                ResetGuide();
            }
        }
    }

    void ResetGuide()
    {
        patternInput = 0;
        for (int i = 0; i < pattern.Length; ++i)
        {
            Image img = tapCountAnimation[i].GetComponent<Image>();
            if (pattern[i])
            {
                img.sprite = originalSprite;
                tapCountAnimation[i].TurnOn();
            }
            else
            {
                // Rest steps are hidden by making their image fully transparent; tap steps get
                // their untouched sprite back.
                img.color = Color.clear;
                tapCountAnimation[i].TurnOff();
            }
        }
    }
    #endregion

    #region Override
    public override void Show()
    {
        if (TutorialManager.Instance.CurrentTutorialIndex == 6)
        {
            // Step 6 opens the main menu before the base class shows the tutorial.
            MenuController.Instance.ShowMainMenu();
        }
        base.Show();
    }
    protected override void tutorialDidShow()
    {
        if (TutorialManager.Instance.CurrentTutorialIndex == 6)
        {
            // At step 6, clicking the highlighted button also switches the "Toggles" view to its
            // second tab and sets the matching toggle.
            HighlightButton.TargetTransform.GetComponent<Button>().onClick.AddListener(() =>
            {
                Transform tb = transform.root.FindRecursively("Toggles");
                tb.GetComponent<TableViewSwitcher>().SwitchView(1);
                tb.GetChild(0).GetComponent<Toggle>().isOn = false;
                tb.GetChild(1).GetComponent<Toggle>().isOn = true;
            });
        }
        else if (TutorialManager.Instance.CurrentTutorialIndex == 3)
        {
            highlightButtonTransform.gameObject.SetActive(true);
            // At step 3, the highlight sits on the calibrated icon at 1.2 times its frame size.
            // The arrow is parented to the highlight so it moves with it.
            highlightButtonTransform.transform.position = TapWithBeat.instance.IconCalibrated.transform.position;
            RectTransformUtil.SetSize(highlightButtonTransform, RectTransformUtil.GetSize(TapWithBeat.instance.IconCalibratedFrame.rectTransform()) * 1.2f);

            arrowTransform.gameObject.SetActive(true);
            arrowTransform.transform.SetParent(highlightButtonTransform.transform);
        }
        base.tutorialDidShow();
    }

    protected override void tutorialDidHide()
    {
        if (highlightButtonTransform.gameObject.activeSelf)
        {
            highlightButtonTransform.gameObject.SetActive(false);
        }

        if (TutorialManager.Instance.CurrentTutorialIndex == 3)
        {
            arrowTransform.gameObject.SetActive(false);
            // Moves the arrow up to the highlight's parent and restores the anchored position
            // saved in Awake.
            arrowTransform.transform.SetParent(arrowTransform.parent.parent);
            arrowTransform.anchoredPosition3D = arrowOriginalPosition;
        }
        else if (TutorialManager.Instance.CurrentTutorialIndex == 8)
        {
            // The final step restores the main UI that Awake hid.
            GameStartController.Instance.ShowMainUI();
        }

        base.tutorialDidHide();
    }
    #endregion

    #region Character
    void SetAnimation(anmState state)
    {
        // The enum member's name is used as the Spine animation name, looped on track 0.
        mainCharacter.state.SetAnimation(0, state.ToString(), true);
    }
    #endregion

    #region CommandsForAnimationTimeline
    void SetPlanetInit()
    {
    }
    #endregion


    bool startCalibration;

    void StartCalibrationGuide()
    {
        startCalibration = true;
        float interval = 0.46874997f;
        // The first guide finger appears at once, then repeats every interval seconds until
        // SetTapCount cancels it.
        InvokeRepeating("ShowGuideFinger", 0, interval);
    }

    bool startFollowPattern;

    void StartFollowPattern()
    {
        startFollowPattern = true;
        ResetGuide();
        // Sizes the highlight to match one step's light.
        RectTransformUtil.SetSize(highlightButtonTransform, RectTransformUtil.GetSize(tapCountAnimation[0].GetComponent<RectTransform>()));
        StartCoroutine("ShowGuideFingerInPattern");
    }
}
