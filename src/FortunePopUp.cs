/*
 * Runs a fortune-drawing popup. After PlaySymbolAnimation enables input, the player presses one of
 * the disks in CD_Trans (OnDownCD), and Update makes it follow the pointer's vertical movement
 * between its pressed height and maxYLocation. Releasing it (OnClickCD) either snaps it back or,
 * if it reached the top, records that disk's effect id on the Fortune object and fills in the
 * result texts. The player then accepts with Okay, or doubles a positive effect or skips a
 * negative one through Free (rewarded video) or Money (2 gems); both end in GetDoubleOrSkip.
 * chooseNum, set on a successful draw, picks the EventCardEffectList entry that every later text,
 * log and branch reads.
 */
#region

using System.Collections;
using System.Collections.Generic;
using CalviNor;
using UnityEngine;
using UnityEngine.UI;

#endregion

public class FortunePopUp : SimplePopup
{
    /// <summary>
    /// Upper clamp for a dragged disk, and the height a release must have reached to count as a
    /// draw.
    /// </summary>
    private const float maxYLocation = 105f;

    /// <summary>
    /// Offset added to the pointer's vertical travel to get the disk's y, so a draw needs 105 - 50
    /// = 55 units of upward travel.
    /// </summary>
    private const float startingPoint = 50f;
    
    /// <summary>
    /// Set in Awake so the disk event listeners can reach this popup.
    /// </summary>
    public static FortunePopUp instance;

    /// <summary>
    /// Index into CD_Trans of the disk most recently pressed.
    /// </summary>
    private int MainIndex;
    
    public CanvasGroup[] LuckyCookie;

    public GameObject[] LuckyCookie_Symbol;

    public Image[] FortuneSymbol1;
    public Image[] FortuneSymbol2;
    public Image[] FortuneSymbol3;

    /// <summary>
    /// One-based effect id shown on each disk, written by AssignDiskIcon; one is subtracted before
    /// it indexes EventCardEffectList.
    /// </summary>
    public int[] DiskIconNumebr = { 1, 1, 1 };

    public RectTransform[] CD_Trans;

    public RectTransform doubleOrSkipForFreeTransform;
    public RectTransform payForDoubleOrSkipTransform;

    public RectTransform titleTransform;
    public RectTransform contentTransform;

    private IEnumerator coroutine;

    private bool onDrag;
    private float startPosition;
    private float clickStartPosition;

    public Canvas myCanvas;
    private Vector2 pos;

    private float LocationYDif;

    public AnimationClip[] SuccesClick;

    public Image[] DiskIconImage;
    public Fortune fortune;

    public Image DiskGlow;

    public GameObject DoubleForFree;

    private PopupParams doubleOrSkipPopupParam;

    private List<int> ImageIndex;

    private int chooseNum;

    /// <summary>
    /// False after FadeIn and true after PlaySymbolAnimation; OnDownCD and OnClickCD ignore input
    /// while it is false.
    /// </summary>
    private bool isFadedIn;

    protected override void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    private void Start()
    {
        // Reusable SimplePopup parameters that rewardVideoResultCallback fills with either the
        // reward message or the no-video message.
        doubleOrSkipPopupParam = new PopupParams(
            PopupManager.Instance.GetPopupPrefab(PopupManager.PopupPrefab.SimplePopup));
        // Canvas whose rect and camera turn screen pointer positions into local positions for the
        // drag.
        myCanvas = MainUIController.Instance.MainCanvas;
    }

    // Update is called once per frame
    private void Update()
    {
        if (onDrag)
        {
            // mouse position convert to local position
            RectTransformUtility.ScreenPointToLocalPointInRectangle(myCanvas.transform as RectTransform,
                Input.mousePosition, myCanvas.worldCamera,
                out pos);
            // Vertical travel since the press; it stays set after release and is what OnClickCD
            // tests. Example: press at local y 200 and pointer now at 240 give a difference of 40
            // and a disk y of 90.
            LocationYDif = pos.y - clickStartPosition;
            CD_Trans[MainIndex].anchoredPosition3D = new Vector3(CD_Trans[MainIndex].anchoredPosition3D.x,
                LocationYDif + startingPoint, CD_Trans[MainIndex].anchoredPosition3D.z);

            // Example: a pointer at local y 270 gives 70 + 50 = 120, which is held at 105.
            if (CD_Trans[MainIndex].anchoredPosition3D.y >= maxYLocation)
            {
                CD_Trans[MainIndex].anchoredPosition3D = new Vector3(CD_Trans[MainIndex].anchoredPosition3D.x,
                    maxYLocation,
                    CD_Trans[MainIndex].anchoredPosition3D.z);
            }

            // The lower clamp keeps the disk from being pulled below the height it had when
            // pressed.
            if (CD_Trans[MainIndex].anchoredPosition3D.y <= startPosition)
            {
                CD_Trans[MainIndex].anchoredPosition3D = new Vector3(CD_Trans[MainIndex].anchoredPosition3D.x,
                    startPosition, CD_Trans[MainIndex].anchoredPosition3D.z);
            }
        }
    }

    public void FadeIn()
    {
        isFadedIn = false;
    }

    public void PlaySymbolAnimation()
    {
        // Enables input and restarts the symbol loop, stopping any earlier one so only one
        // coroutine writes the symbol colours.
        isFadedIn = true;
        
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
            coroutine = null;
        }

        coroutine = UpdateSymbol();
        StartCoroutine(coroutine);
    }

    public override void Init(PopupParams parameters)
    {
        // The glow is hidden on each Init and shown only after a successful draw.
        DiskGlow.enabled = false;
    }

    public void CheckVideoAvail()
    {
        // The free button is shown only while a video ad is available.
        DoubleForFree.SetActive(PluginWrapper.Instance.IsVideoAvailable);
    }

    public void OnClickCD(int index)
    {
        if (!isFadedIn)
            return;
        
        // Only a release on the held disk ends the drag; the height test below runs either way.
        if (index == MainIndex)
        {
            onDrag = false;
        }

        // A draw succeeds when the last drag reached the top, that is, when the travel was 55 or
        // more.
        if (LocationYDif + startingPoint >= maxYLocation)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("Drawing index", index.ToString());
            PluginWrapper.Instance.LogFlurryEvent("fortune_drawing", parameters);

            DiskGlow.enabled = true;
            Debug.Log("Succes OnClickCD");
            // Example: a disk with id 3 sets AssignedEffectId to 3 and chooseNum to 2.
            fortune.AssignedEffectId = DiskIconNumebr[index];
            chooseNum = DiskIconNumebr[index] - 1;

            // The animation is picked by the held disk, while the effect id comes from the
            // released one.
            GetComponent<Animation>().Play(SuccesClick[MainIndex].name);
            // The localized description is a format string: {0} gets the effect's value from
            // EffectDictionary, and {1} the localized name of the highest investment level.
            contentTransform.GetComponent<Text>().text =
                string.Format(
                    Localization.Get(DataCenter.Instance.EventCardEffectList[chooseNum].Description),
                    DataCenter.Instance.EffectDictionary[fortune.AssignedEffectId].EffectValue,
                    Localization.Get("txt_investment_name_" + GameSave.HighestInvestmentLevel));

            // Positive effects offer doubling and negative ones offer skipping, with the title and
            // both button texts set to match.
            if (DataCenter.Instance.EventCardEffectList[chooseNum].IsPositive)
            {
                titleTransform.GetComponent<Text>().text = Localization.Get("txt_congrat");
                doubleOrSkipForFreeTransform.GetComponent<Text>().text =
                    Localization.Get("txt_double") + " " + Localization.Get("txt_forFree");
                payForDoubleOrSkipTransform.GetComponent<Text>().text = Localization.Get("txt_double");
            }
            else
            {
                titleTransform.GetComponent<Text>().text = Localization.Get("txt_oops");
                doubleOrSkipForFreeTransform.gameObject.GetComponent<Text>().text =
                    Localization.Get("txt_skip") + " " + Localization.Get("txt_forFree");
                payForDoubleOrSkipTransform.gameObject.GetComponent<Text>().text = Localization.Get("txt_skip");
            }
                
        }
        else
        {
            // A release short of the top puts the disk back at its pressed height.
            CD_Trans[MainIndex].anchoredPosition3D = new Vector3(CD_Trans[MainIndex].anchoredPosition3D.x,
                startPosition, CD_Trans[MainIndex].anchoredPosition3D.z);
        }
        
        
        
        
    }

    public void OnDownCD(int index)
    {
        if (!isFadedIn)
            return;
        
        // Records which disk is held and starts the drag that Update follows.
        MainIndex = index;
        onDrag = true;
        // The y of the anchored position becomes the lower bound that Update compares with y.
        startPosition = CD_Trans[MainIndex].anchoredPosition.y;

        // get click start position (Local) x,y
        RectTransformUtility.ScreenPointToLocalPointInRectangle(myCanvas.transform as RectTransform,
            Input.mousePosition, myCanvas.worldCamera,
            out pos);
        // Pointer y at press time; Update measures travel from here.
        clickStartPosition = pos.y;
    }

    public void AssignDiskIcon(int index, int SpriteID)
    {
        // Sprite ids are one-based: id 1 uses DiskIconSprite[0].
        DiskIconImage[index].sprite = Fortune.Instance.DiskIconSprite[SpriteID - 1];
        DiskIconNumebr[index] = SpriteID;
    }

    public void isDiskPositive()
    {
    }

    public void Okay()
    {
        logFlurryEvent("fortune_accept_good", "fortune_accept_bad");
        // Accepting takes the reward without doubling and ends the fortune.
        fortune.GetReward(false);
        fortune.End();
    }

    public void Free()
    {
        Debug.Log("Doubling for free " + ((EffectType)DataCenter.Instance.EffectDictionary[fortune.AssignedEffectId].EffectType).ToString());
        
        // Each event name carries the effect type after a comma: the positive name for doubling,
        // the negative name for skipping.
        logFlurryEvent("fortune_double_free, "+ ((EffectType)DataCenter.Instance.EffectDictionary[fortune.AssignedEffectId].EffectType).ToString(), "fortune_skip_free, "+ ((EffectType)DataCenter.Instance.EffectDictionary[fortune.AssignedEffectId].EffectType).ToString());

        // The result comes back through rewardVideoCallback and is handled by
        // rewardVideoResultCallback.
        PluginWrapper.Instance.ShowVideoAd();
        PluginWrapper.rewardVideoCallback = rewardVideoResultCallback;
    }

    private void rewardVideoResultCallback(bool success)
    {
        if (success)
        {
            // After a watched video, the dismiss button runs GetDoubleOrSkip, so the double or
            // skip is applied only when this popup is dismissed.
            doubleOrSkipPopupParam.title = "txt_reward";
            doubleOrSkipPopupParam.description = "txt_video_reward";
            doubleOrSkipPopupParam.dismissText = "txt_ok";
            doubleOrSkipPopupParam.simpleDismissAction = GetDoubleOrSkip;
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("source", "fortune");
            PluginWrapper.Instance.LogFlurryEvent("rewardedFromVideo", parameters);
        }
        else
        {
            doubleOrSkipPopupParam.title = "txt_oops";
            doubleOrSkipPopupParam.description = "txt_no_video";
            // With no video there is no dismiss action, and dismissText keeps whatever it held
            // before.
            doubleOrSkipPopupParam.simpleDismissAction = null;
        }

        PopupManager.Instance.showPopup(doubleOrSkipPopupParam);
    }

    public void Money()
    {
        // Costs 2 gems; the event is logged before they are taken, so "Current gems" is the
        // balance before payment.
        if (GameSave.Gem >= 2)
        {
            logFlurryEvent("fortune_double_gems", "fortune_skip_gems");
            ActionController.Instance.GainPremiumCurrency(-2, ActionSource.EventCard);
            GetDoubleOrSkip();
        }
        else
        {
            PopupManager.Instance.ShowNotEnoughGemsPopup(null);
        }
    }

    public void GetDoubleOrSkip()
    {
        // A positive effect plays the particle, grants the doubled reward and ends the fortune; a
        // negative effect is skipped.
        if (DataCenter.Instance.EventCardEffectList[chooseNum].IsPositive)
        {
            GeneralEffectWithParticle.Instance.Play();
            fortune.GetReward(true);
            fortune.End();
        }
        else
        {
            fortune.Skip();
        }
    }

    private IEnumerator UpdateSymbol()
    {
        int index = 0;
        
        
        // init
        for (int i = 0; i < FortuneSymbol1.Length; i++)
        {
            Color asignColor;

            // Starts with the first symbol opaque and the rest hidden in all three symbol arrays,
            // which are all indexed by FortuneSymbol1's length.
            asignColor = i == 0
                ? new Color(1, 1, 1, 1)
                : new Color(1, 1, 1, 0);

            FortuneSymbol1[i].color = asignColor;
            FortuneSymbol2[i].color = asignColor;
            FortuneSymbol3[i].color = asignColor;
        }
        
        // Runs until stopped, moving one symbol forward every 0.2 seconds and wrapping to 0 after
        // the last.
        for (;;)
        {
            // loop index
            if (index >= FortuneSymbol1.Length)
            {
                index = 0;
            }

            for (int i = 0; i < FortuneSymbol1.Length; i++)
            {
                Color asignColor = new Color(1, 1, 1, 0);


                // Symbols behind the current one lose 0.33 alpha per step: with index 2, symbols
                // 0, 1 and 2 get 0.34, 0.67 and 1, and later ones get 0.
                if (i < index)
                {
                    asignColor = new Color(1, 1, 1, 1 - ((index - i) * 0.33f));
                }

                if (i == index)
                {
                    asignColor = new Color(1, 1, 1, 1);
                }

                if (i > index)
                {
                    asignColor = new Color(1, 1, 1, 0);
                }

                FortuneSymbol1[i].color = asignColor;
                FortuneSymbol2[i].color = asignColor;
                FortuneSymbol3[i].color = asignColor;
            }

            yield return new WaitForSeconds(0.2f);
            index++;
        }
    }

    private void logFlurryEvent(string eventNamePositive, string eventNameNegetive)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        // Logged with the drawn effect index and the gem balance; the event name depends on
        // whether that effect is positive.
        parameters.Add("Event index", chooseNum.ToString());
        parameters.Add("Current gems", GameSave.Gem.ToString());

        if (DataCenter.Instance.EventCardEffectList[chooseNum].IsPositive)
        {
            PluginWrapper.Instance.LogFlurryEvent(eventNamePositive, parameters);
        }
        else
        {
            PluginWrapper.Instance.LogFlurryEvent(eventNameNegetive, parameters);
        }
    }
}
