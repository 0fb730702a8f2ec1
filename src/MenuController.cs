/*
 * Drives the main menu: one tween slides the whole menu in and out, and each submenu has a button
 * and a position tween at the index of its MenuContent value. SwitchMenu keeps at most one submenu
 * open, swapping its button to the pressed sprite until HideMenu restores it. The class also sends
 * callers to the store and keeps the boss fight button's fill, combo label and alert mark in step
 * with the boss fight state. Start must run before SwitchMenu or HideMenu, since it fills
 * menuButtonImages.
 */
using UnityEngine;
using UnityEngine.UI;
using CalviNor;

public class MenuController : MonoBehaviour
{
    public static MenuController Instance;

    [SerializeField]
    private UGUITweenPosition menuTween;

    [SerializeField]
    private Button[] menuButtons;
    [SerializeField]
    private UGUITweenPosition[] menuAnimations;
    [SerializeField]
    private TableViewSwitcher storeViewSwitcher;

    [SerializeField]
    private GameObject GameServiceButton;
    [SerializeField]
    private Sprite IOSGameServiceIcon;
    [SerializeField]
    private Sprite IOSGameServiceGlowingIcon;

    private Image[] menuButtonImages;

    /// <summary>
    /// Normal sprite of the open submenu's button, kept so HideMenu can put it back; one slot is
    /// enough because only one submenu is open at a time.
    /// </summary>
    private Sprite currentButtonSprite;

    /// <summary>
    /// Hiden means no submenu is open; any other value is used as an index into menuButtons,
    /// menuAnimations and menuButtonImages.
    /// </summary>
    private MenuContent currentMenu = MenuContent.Hiden;

    void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        menuButtonImages = new Image[menuButtons.Length];
        for (int i = 0; i < menuButtons.Length; i++)
        {
            menuButtonImages[i] = menuButtons[i].targetGraphic as Image;
        }
        UpdateBossFightReadyGroup();
        // Rebuilds the label after a language change because it contains localized text. The
        // handler is removed in OnDestroy.
        Localization.localizeUpdate += UpdateBossFightReadyGroup;
    }

    void OnDestroy()
    {
        Localization.localizeUpdate -= UpdateBossFightReadyGroup;
    }

    public void ShowMainMenu()
    {
        menuTween.PlayForward();
    }

    public void HideMainMenu(bool instantly = false)
    {
        // Closes any open submenu first so its button is not left showing the pressed sprite after
        // the menu slides out.
        HideMenu(instantly);
        menuTween.PlayReverse();
    }

    public MenuContent CurrentMenu
    {
        get { return currentMenu; }
    }

    public Image BossfightMenuButtonImage;
    public Text BossfightMenuButtonComboLeft;
    public CalviNor.UIAnimation.UITweenScale BossfightMenuButtonExclumationMark;

    public virtual void SwitchMenu(int menuIndex)
    {
        SwitchMenu((MenuContent)menuIndex);
    }

    public virtual void SwitchMenu(MenuContent menuName)
    {
        // Choosing the submenu that is already open acts as a toggle and closes it.
        if (menuName == currentMenu)
        {
            HideMenu();
        }
        else
        {
            if (currentMenu != MenuContent.Hiden)
            {
                // The old submenu is hidden first so its button gets its sprite back before
                // currentButtonSprite is overwritten with the new button's sprite.
                HideMenu();
            }
            int playIndex = (int)menuName;
                // A submenu hidden instantly was deactivated, so it is switched back on before its
                // tween plays.
                if (!menuAnimations[playIndex].gameObject.activeSelf)
                {
                    menuAnimations[playIndex].gameObject.SetActive(true);
                }
                menuAnimations[playIndex].PlayForward();
                currentButtonSprite = menuButtonImages[playIndex].sprite;
                menuButtonImages[playIndex].sprite = menuButtons[playIndex].spriteState.pressedSprite;                
            currentMenu = menuName;
        }
    }

    public virtual void HideMenu(bool instantly = false)
    {
        if (currentMenu != MenuContent.Hiden)
        {
            menuButtonImages[(int)currentMenu].sprite = currentButtonSprite;
            // A normal hide plays the tween backward; an instant hide deactivates the submenu at
            // once, which SwitchMenu undoes the next time it opens.
            if (!instantly)
            {
                menuAnimations[(int)currentMenu].PlayReverse();
            }
            else
            {
                menuAnimations[(int)currentMenu].gameObject.SetActive(false);
            }
            currentMenu = MenuContent.Hiden;
        }
    }

    public void RedirectToStore()
    {
        // SwitchMenu would toggle the store closed if it were already open, so it is only called
        // when another submenu or none is showing.
        if (currentMenu != MenuContent.Purchase)
        {
            SwitchMenu(MenuContent.Purchase);
        }
        storeViewSwitcher.SwitchViewByButton(0);
    }

    /// <summary>
    /// The boss button: once combos have readied the fight, it opens the boss fight entry popup.
    /// </summary>
    public void OnBossFightButtonClicked()
    {
        if (SceneInstance<BossFightController>.Instance.bossFightIsReady)
        {
            PopupManager.Instance.AddPopupToQueueAndShow(new PopupParams(PopupManager.PopupPrefab.BossFightEntryPopup));
        }
    }

    public void UpdateBossFightReadyGroup()
    {
        if (SceneInstance<BossFightController>.Instance.IsBossFightUnlocked)
        {
            if (SceneInstance<BossFightController>.Instance.bossFightIsReady)
            {
                BossfightMenuButtonComboLeft.gameObject.SetActive(false);
                BossfightMenuButtonExclumationMark.gameObject.SetActive(true);
                BossfightMenuButtonExclumationMark.PlayForward();
                BossfightMenuButtonImage.fillAmount = 1;
            }
            else
            {
                BossfightMenuButtonComboLeft.gameObject.SetActive(true);
                BossfightMenuButtonExclumationMark.gameObject.SetActive(false);
                // The fill is the share of required combos reached, for example combo 3 of 10
                // gives 0.3, and the label then shows the 7 combos still needed.
                BossfightMenuButtonImage.fillAmount = (float)PGMusic.TapWithBeat.instance.Combo / SceneInstance<BossFightController>.Instance.ComboUnlockBossFight;
                BossfightMenuButtonComboLeft.text = (Localization.Get("txt_combos") + " " + (SceneInstance<BossFightController>.Instance.ComboUnlockBossFight - PGMusic.TapWithBeat.instance.Combo).ToString());
            }
        }
        else
        {
            // While the boss fight is locked only the label is cleared; the image and alert mark
            // are left as they are.
            BossfightMenuButtonComboLeft.text = string.Empty;
        }
    }
}
