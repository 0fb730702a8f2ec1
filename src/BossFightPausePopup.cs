/*
 * Runs the boss-fight pause popup, with a main page and a flee page. Both close overloads clear
 * BossFightController.IsPaused before closing. Each page swaps the inherited back handler: on the
 * main page back closes the popup, and on the flee page it returns to the main page.
 */
using UnityEngine;
using UnityEngine.UI;

using PGMusic;
using CalviNor;


public class BossFightPausePopup : SimplePopup
{
    public static BossFightPausePopup Instance;

    [SerializeField] private BossFightPatternCell bossFightPatternCell;

    [SerializeField] private GameObject mainPageGroup;
    [SerializeField] private GameObject fleePageGroup;

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    public override void CloseThisPopup()
    {
        SceneInstance<BossFightController>.Instance.IsPaused = false;
        // Passes false, so closing through this overload never asks the base to run the dismiss
        // action.
        base.CloseThisPopup(false);
    }

    public override void CloseThisPopup(bool executeDismissAction)
    {
        SceneInstance<BossFightController>.Instance.IsPaused = false;
        base.CloseThisPopup(executeDismissAction);
    }

    public override void Init(PopupParams parameters)
    {
        bossFightPatternCell.SetPattern(SceneInstance<BossFightController>.Instance.Boss.PatternWeakness);
        base.Init(parameters);
    }

    public void DisplayMainPage()
    {
        mainPageGroup.SetActive(true);
        fleePageGroup.SetActive(false);
        // Removing first leaves a single handler registered for this popup.
        BackController.Remove(backControllerIndex);
        backControllerIndex = BackController.AddWithHash(CloseThisPopup);
    }

    public void DisplayFleePage()
    {
        mainPageGroup.SetActive(false);
        fleePageGroup.SetActive(true);
        BackController.Remove(backControllerIndex);
        // The back key on the flee page returns to the main page instead of closing.
        backControllerIndex = BackController.AddWithHash(DisplayMainPage);
    }
}
