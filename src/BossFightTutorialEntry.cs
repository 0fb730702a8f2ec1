/*
 * Runs the boss-fight tutorial as a SimpleTutorialEntry whose hooks branch on
 * TutorialManager.Instance.CurrentTutorialIndex. Awake puts the game into tutorial mode, hides the
 * main UI, unlocks the boss fight and records the level-1 boss HP. Show and tutorialDidShow do
 * per-step setup, such as moving the dialogue, pausing the fight or highlighting a named UI
 * object, before calling the base versions. ButtonOnClick holds back the base click on steps 3 and
 * 16 until a condition is met. State spans steps: the fight paused at step 13 resumes when step 18
 * hides, and the guide-finger coroutine started at step 16 stops when step 16 hides.
 */
using System.Collections.Generic;
using System.Collections;

using UnityEngine;
using UnityEngine.UI;
using CalviNor;

using Spine;

public class BossFightTutorialEntry : CalviNor.SimpleTutorialEntry
{
    /// <summary>
    /// SetAnimation passes these names to Spine as strings, so each enum name must match an
    /// animation in the skeleton.
    /// </summary>
    public enum anmState
    {
        anm_tutorial1,
        anm_tutorial2,
        anm_walk1
    }

    /// <summary>
    /// The ordinals 0, 1 and 2 index messagePositions and scale the dialogue's vertical anchor to
    /// 0, 0.5 and 1.
    /// </summary>
    private enum MessagePosition { Down, Centre, Up }

    /// <summary>
    /// Set in Awake, so the most recently awakened entry is the one referenced.
    /// </summary>
    public static BossFightTutorialEntry Instance;

    [SerializeField]
    private SkeletonAnimation mainCharacter;
    [SerializeField]
    private GameObject blackScreen;

    [SerializeField]
    private GameObject tapWithBeatGuiding;
    [SerializeField]
    private Text messageText;

    [SerializeField]
    private RectTransform dialogueBoxTransform;
    /// <summary>
    /// Offsets in MessagePosition order: Down 300, Centre -100, Up -200.
    /// </summary>
    private readonly float[] messagePositions = { 300.0f, -100.0f, -200f };

    /// <summary>
    /// Step 16 compares the live boss health with this value to tell whether the boss has taken any
    /// damage yet.
    /// </summary>
    double bossHP;

    /// <summary>
    /// Holds only the most recently spawned finger; each spawn overwrites it.
    /// </summary>
    GameObject guideFinger;

    private void Awake()
    {
        Instance = this;

        // Cleared again in OnDisable, so tutorial mode lasts as long as this entry stays enabled.
        GameSave.IsTutorial = true;
        GameSave.BossDefeated = 0;

        EncounterController.Instance.DismissFortune();
        GameStartController.Instance.HideMainUI();

        GameSave.IsBossFightUnlocked = true;
        MenuController.Instance.UpdateBossFightReadyGroup();

        PGMusic.MusicPlayerNew.Instance.SongsCoolDown.Clear();

        // The HP the boss has at level 1, computed once before any step runs.
        bossHP = BossFightController.Instance.CalculateHP(1);
    }

    private void OnDisable()
    {
        GameSave.IsTutorial = false;
    }

    // This method will override from , whenever user click button.
    public override void ButtonOnClick()
    {
        switch (CalviNor.TutorialManager.Instance.CurrentTutorialIndex)
        {
            // Each click acts as a tap at screen centre, and the step ends only when Combo reads
            // exactly 10 after that tap.
            case 3:
                PGMusic.TapWithBeat.instance.OnScreenClicked(Screen.width * 0.5f, Screen.height * 0.5f);
                ActionController.Instance.TapIncreasePerTap(ActionSource.Tap, 0);
                if (PGMusic.TapWithBeat.instance.Combo == 10)
                    base.ButtonOnClick();
                break;
            case 16:
                // Until the boss loses health, clicks act as attack taps; the first click after
                // any damage goes to the base handler.
                if (BossFightController.Instance.Boss.Health == bossHP)
                {
                    PGMusic.TapWithBeat.instance.OnScreenClicked(Screen.width * 0.5f, Screen.height * 0.5f);
                    ActionController.Instance.TapIncreasePerTap(ActionSource.Tap, 0);
                }
                else base.ButtonOnClick();

                break;
            default:
                base.ButtonOnClick();
                break;
        }
    }
    /// <summary>
    /// Call this function for change tutorial dialog text
    /// </summary>
    public override void ChangeGeneralText()
    {
        switch (CalviNor.TutorialManager.Instance.CurrentTutorialIndex)
        {
            // These steps write the localized dialogue straight into messageText; an empty or
            // missing key leaves the previous text on screen.
            case 3:
            case 4:
            case 5:
            case 6:
            case 7:
            case 9:
            case 11:
            case 13:
            case 14:
            case 15:
            case 16:
            case 17:
            case 18:
                string strMessage = TutorialData[SimpleTutorialEntry.KEY_DIALOG_TXT];
                if (!string.IsNullOrEmpty(strMessage))
                {
                    messageText.text = CalviNor.Localization.Get(strMessage);
                }
                break;
            default:
                base.ChangeGeneralText();
                break;
        }
        // The clone button may have been hidden earlier, so it is switched back on whenever the
        // text changes.
        if (CloneButtonObj != null && !CloneButtonObj.activeSelf)
            CloneButtonObj.SetActive(true);
    }
    /// <summary>
    /// Spawns a copy of the guiding template on the tutorial canvas, then copies the template's
    /// anchored position onto it so the copy appears where the template sits.
    /// </summary>
    private void ShowGuideFinger()
    {
        Vector3 toPos = tapWithBeatGuiding.rectTransform().anchoredPosition3D;
        guideFinger = ReuseableObjectManager.Instantiate(
            tapWithBeatGuiding,
            Vector3.down * 3.2f,
            Quaternion.identity
        );
        guideFinger.transform.SetParent(TutorialManager.Instance.TargetCanvasTransform, false);
        guideFinger.rectTransform().anchoredPosition3D = toPos;
    }
    IEnumerator ShowGuideFingerInPattern()
    {
        // One finger every four note lengths; for example, a NoteLength of 0.5 s gives a 2 s
        // interval. The loop ends only when the coroutine is stopped.
        float interval = PGMusic.TapWithBeat.NoteLength * 4;
        while (true)
        {
            ShowGuideFinger();
            yield return new WaitForSeconds(interval);
        }
    }
    public override void Show()
    {
        switch (CalviNor.TutorialManager.Instance.CurrentTutorialIndex)
        {
            case 3:
                // Step 3 moves the dialogue to the top edge: anchor y 1, offset -200.
                AdjustMessagePosition(MessagePosition.Up);

                break;
            case 4:
                MenuController.Instance.ShowMainMenu();
                break;
            case 13:
                // The fight stays paused through the following steps until tutorialDidHide at step
                // 18 clears the flag.
                BossFightController.Instance.IsPaused = true;
                break;
            case 16:
                // Started by name so that tutorialDidHide can stop it with the same string.
                StartCoroutine("ShowGuideFingerInPattern");
                break;
            default:
                break;
        }
        base.Show();
    }
    protected override void tutorialDidShow()
    {
        switch (TutorialManager.Instance.CurrentTutorialIndex)
        {
            case 7:
                {
                    // Highlight targets are found by GameObject name, so renaming those objects in
                    // the scene breaks these steps.
                    HighlightButton.TargetTransform = GameObject.Find("Weakness").rectTransform();
                    HighlightButton.enabled = true;
                    HighlightButton.SetSpecfiedSize(new Vector2(300.0f, 60.0f), Vector2.one * 0.5f);
                    HighlightButton.ResetArrowAnimation(true);
                    break;
                }
            case 10:
                {
                    // Step 10 sets the cloned song cell's row number to 0.
                    CloneButtonObj.GetComponent<BossFightSongCell>().SetRowNumber(0);
                    break;
                }
            case 11:
                {
                    HighlightButton.TargetTransform = GameObject.Find("PopulationIcon").rectTransform();
                    HighlightButton.enabled = true;
                    HighlightButton.SetSpecfiedSize(Vector2.one * 60.0f, new Vector2(1.0f, 0.5f));
                    HighlightButton.ResetArrowAnimation(true);
                    break;
                }
            case 14:
                {
                    HighlightButton.TargetTransform = GameObject.Find("Timer").rectTransform();
                    HighlightButton.enabled = true;
                    HighlightButton.ResetArrowAnimation(false);
                    break;
                }
            case 15:
            case 17:
                {
                    HighlightButton.TargetTransform = GameObject.Find("HPInfo").rectTransform();
                    HighlightButton.enabled = true;
                    HighlightButton.SetSpecfiedSize(new Vector2(250.0f, 64.0f), Vector2.one * 0.5f);
                    HighlightButton.ResetArrowAnimation(false);
                    break;
                }
        }

        // Must call this function after tutorial did show
        // To make sure TutorialManager.IsInteractable already be set
        base.tutorialDidShow();
    }

    protected override void tutorialDidHide()
    {
        switch (TutorialManager.Instance.CurrentTutorialIndex)
        {
            case 16:
                {
                    // Stops the finger spawner started in Show; fingers already spawned are left
                    // in place.
                    StopCoroutine("ShowGuideFingerInPattern");
                    break;
                }
            case 18:
                BossFightController.Instance.IsPaused = false;
                break;
        }

        base.tutorialDidHide();
    }

    void SetPlanetInit()
    {
    }

    void SetAnimation(anmState state)
    {
        // Plays the animation on track 0 and loops it.
        mainCharacter.state.SetAnimation(0, state.ToString(), true);
    }

    void AdjustMessagePosition(MessagePosition position)
    {
        RectTransform dialogueRectTransform = dialogueBoxTransform;
        // Down gives anchor y 0 (bottom), Centre 0.5 and Up 1 (top); the x anchors stretch across
        // the full width.
        dialogueRectTransform.anchorMin = new Vector2(0.0f, 0.5f * (int)position);
        dialogueRectTransform.anchorMax = new Vector2(1.0f, 0.5f * (int)position);
        dialogueRectTransform.anchoredPosition = Vector2.up * messagePositions[(int)position];
    }
}
