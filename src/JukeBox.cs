using UnityEngine;
using System.Collections;
using CalviNor;
using System.Collections.Generic;
using UnityEngine.UI;

/**
 * This is the script of whole jukebox.
 * 
 * When we initial the box, firstly, active the jukebox in scene. And active the detect area(the button).
 * When we use down to click the area, play the animation.
 * When we use up the button, reset the animation.
 * When we click the down and up the button, also call the spin.
 */

public class JukeBox : SimplePopup
{
    //the 3 different kind boxes
    public GameObject[] JukeBoxObject;

    //the 3 different kind clickable area
    public GameObject[] JukeBoxDetectArea;

    //the rewardlist popup
    public SimplePopup RewardListPopup;

    //which kind should we initial
    public int MainIndex;

    //the sprite of disk icon
    public Sprite[] DiskIconSprite;

    //the image component of disk icon
    public Image[] DiskIconImage;

    //we need all animators
    public Animator[] Anim;

    //the result reward
    public Sprite ChooseDiskIcon;

    //which kind clickable area
    public GameObject[] DetectArea;

    //the icon of the rewawrd list
    public Image[] RewardListIcon;

    //the text of the rewawrd list
    public Text[] RewardListText;

    //the free spin icon
    public Sprite[] FreeSpin;
    
    //the premium spin icon
    public Sprite[] PremiumSpin;

    //the random class, we need to initial the posistion of side
    public JukeBoxRandom[] BoxRandom;

    private PopupParams spinResultPopupParam;

    private PopupParams RewardListPopupParam;

    //the sprite of the store icon
    public Image storeIconImage;
    public Sprite storeIconSprite;

    //the chosen effect ids
    public List<int> ChooseNum = new List<int>();

    /// <summary>
    /// Initial all parameters
    /// 
    /// 1 The alert popup of the result
    /// 2 The Reward popup list
    /// </summary>
    void Start()
    {
        //initial the popup of the reuslt
        spinResultPopupParam = new PopupParams(PopupManager.Instance.GetPopupPrefab(PopupManager.PopupPrefab.DrawResultPopup));
        // The title is a localization key, resolved by the popup rather than shown as is.
        spinResultPopupParam.title = ("txt_spin");

        //set the jukebox as active state
        // Dismissing the result popup hands active-popup status back to the jukebox and refreshes
        // the gem count, since the gems may have changed during the spin.
        spinResultPopupParam.simpleDismissAction = SetJukeBoxAsActivePopup;
        //initial the popup of the rewards list
        RewardListPopupParam = new PopupParams(PopupManager.Instance.GetPopupPrefab(PopupManager.PopupPrefab.RewardListPopup));
        RewardListPopupParam.title = ("txt_reward");
    }

    [SerializeField]
    private Text PremiumSpinPriceTag;

    private IEnumerator coroutine;

    //show how many currencies we have
    public Text GemText;

    //if start, update the gem text
    void OnEnable()
    {
        GemText.text = GameSave.Gem.ToString();
    }

    private IEnumerator premiumSpinThread;

    [HideInInspector]
    public static TakeoverStatus premiumSpinPurchase = TakeoverStatus.Waiting;

    public enum TakeoverStatus
    {
        Waiting,
        Success,
        Fail
    }

    public void UpdatePremiumCurrency()
    {
        GemText.text = GameSave.Gem.ToString();
    }

    private void RedirectToStore()
    {
        Debug.Log("redirect to store");
        MenuController.Instance.RedirectToStore();
        CloseThisPopup();
    }

    private void SetJukeBoxAsActivePopup()
    {
        UpdatePremiumCurrency();
        PopupManager.Instance.activePopup = this;
    }

    /// <summary>
    /// Ramdom disk icon so that we make the buttons random
    /// </summary>
    public void RandomDiskIcon()
    {
        Sprite sprite;
        // Rerolls until the pick differs from the current sprite, so the icon visibly changes. If
        // DiskIconSprite holds a single entry equal to the current sprite, this loop never ends.
        do
        {
            int index_spirte = Random.Range(0, DiskIconSprite.Length);
            sprite = DiskIconSprite[index_spirte];
        }
        while (DiskIconImage[MainIndex].sprite == sprite);
        DiskIconImage[MainIndex].sprite = sprite;
    }

    /// <summary>
    /// Ramdom disk icon so that we make the buttons random except the choose one
    /// </summary>
    public void RandomLastDiskIcon()
    {
        Sprite sprite;
        // Same as RandomDiskIcon, but the chosen reward icon is also excluded. At least one sprite
        // must differ from both the current sprite and ChooseDiskIcon, or the loop never ends.
        do
        {
            int index_spirte = Random.Range(0, DiskIconSprite.Length);
            sprite = DiskIconSprite[index_spirte];
        }
        while (DiskIconImage[MainIndex].sprite == sprite || sprite==ChooseDiskIcon);
        DiskIconImage[MainIndex].sprite = sprite;
    }

    /// <summary>
    /// Init the popup
    /// 
    /// 1 assign the index of the jukebox
    /// 2 reset the chosen effects
    /// 3 active the button of the jukebox
    /// 4 active the spin jukebox
    /// </summary>
    /// <param name="parameters"></param>
    public override void Init (PopupParams parameters)
    {
        // The price tag keeps its serialized text until the store price list has loaded.
        if(DataCenter.ProductLocalPriceList.Count!=0)
            PremiumSpinPriceTag.text= DataCenter.ProductLocalPriceList["premiumspin"];
        Debug.Log("start initialize jukebox");
        // The variant comes from CasinoView: 0 is free, 1 is standard (gems) and 2 is premium
        // (purchase). Every per-variant array is indexed by this value.
        MainIndex=CasinoView.ActiveJukeBoxIndex;
        Debug.Log("initialize jukebox index: " + MainIndex);
        ChooseNum.Clear();
        ActivationDetectArea(true);
        //the name of the jukebox depned on the index
        JukeBoxObject[MainIndex].SetActive(true);
        //the name of the clickabal area depned on the index
        JukeBoxDetectArea[MainIndex].SetActive(true);
        base.Init(parameters);
    }

    /// <summary>
    /// similar with the first init function except the 
    /// do not reset the choose number
    /// do not initial all the disk icon
    /// </summary>
    /// <param name="index"></param>
    public void InitWithoutChooseNum(int index)
    {
        // This is called after a popup has been shown over the jukebox, so it reclaims
        // active-popup status without resetting ChooseNum.
        PopupManager.Instance.activePopup = this;
        //the index of the current jukebox
        MainIndex=index;
        //active the detect area
        ActivationDetectArea(true);
        //the name of the jukebox depned on the index
        JukeBoxObject[MainIndex].SetActive(true);
        //the name of the clickabal area depned on the index
        JukeBoxDetectArea[MainIndex].SetActive(true);
    }

    //close the reward list
    public void CloseRewardList()
    {
        if(RewardListPopup!=null)
        {
            RewardListPopup.CloseThisPopup();
        } 
    }

    /// <summary>
    /// show the next reward list popup
    /// </summary>
    public void OpenRewardList()
    {
        RewardListPopup = PopupManager.Instance.showPopup(RewardListPopupParam);
    }

    /// <summary>
    /// on down the spin button, use the animation
    /// </summary>
    public void OnDownSpin()
    {
        ActivationDetectArea(false);
        // Near-zero speed freezes the idle animation on its first frame while the button is held.
        // Zero is avoided so OnUpSpin only has to restore the speed to resume.
        Anim[MainIndex].speed = 0.00001f;
        Debug.Log("Animation_jukebox0" + (MainIndex + 1) + "_idle");
        Anim[MainIndex].Play("Animation_jukebox0" + (MainIndex + 1) + "_idle", 0, 0);
    }

    /// <summary>
    /// on up the spin button, back to the first animation
    /// </summary>
    public void OnUpSpin()
    {
        ActivationDetectArea(true);
        Anim[MainIndex].speed = 1;
    }

    /// <summary>
    /// //if we click the spin button, to test whether you can use the premium spin or not.
    /// and call the spin to start the draw animation
    /// </summary>
    public void OnClickSpin()
    {

        if(MainIndex==0)//free
        {
            // A free spin restarts the one-hour countdown (3600 seconds) before the next free
            // spin.
            GameSave.GameTimeCountDown=3600;
            PluginWrapper.Instance.LogFlurryEvent("spin_free");
        }
        else if(MainIndex==1)//standard
        {
            if(GameSave.Gem>=GameSetting.StandardSpinCost)
            {
                // Charges 10 gems before the spin starts. If the player has fewer than 10, they
                // are sent to the store instead and no spin happens.
                ActionController.Instance.GainPremiumCurrency(-GameSetting.StandardSpinCost, ActionSource.Spin);
                UpdatePremiumCurrency();
                SoundManager.Instance.Play("genericClickNegative");
                Dictionary<string, string> FlurryParams = new Dictionary<string, string>();
                // Logs the order of magnitude of cash. For example, 25,000 cash gives log10 ≈ 4.4,
                // which rounds to 4.
                FlurryParams.Add("Current cash digit", Mathf.RoundToInt((float)System.Math.Log10(DataCenter.Instance.RealTimeCash)).ToString());
                FlurryParams.Add("Current gems", GameSave.Gem.ToString());
                PluginWrapper.Instance.LogFlurryEvent("spin_standard", FlurryParams);
            }
            else
            {
                PopupManager.Instance.ShowNotEnoughGemsPopup(RedirectToStore);
                return;
            }
        }
        else if(MainIndex==2)//premium
        {
            triggerPremiumSpin(PremiumSpinCallback);
            // A premium spin starts asynchronously in PremiumSpinCallback once the purchase
            // resolves, so CallSpin is skipped here.
            return;
        }
        CallSpin();
    }

    public void triggerPremiumSpin(MethodBool callback)
    {
        if (!AppDataManager.IsNetworkReachable)
        {
            PopupManager.Instance.showNoInternetWarning();
            return;
        }
        Debug.Log("start premium spin thread");
        // The timeout of 5 is passed in, but the wait loop does not read it. The loop waits until
        // premiumSpinPurchase leaves Waiting.
        premiumSpinThread = StartWaitingPremiumSpinResult(5, callback);
        StartCoroutine(premiumSpinThread);
    }

    public IEnumerator StartWaitingPremiumSpinResult(float timeOut, MethodBool callback)
    {
        // The status is static so the purchase plugin's result handler can set it. It is reset
        // first so an outcome from an earlier purchase is not reused.
        premiumSpinPurchase = TakeoverStatus.Waiting;

        PluginWrapper.Instance.PurchaseProduct("premiumspin");

        while (premiumSpinPurchase == TakeoverStatus.Waiting)
        {
            // Polls once per second, so the reaction to the purchase can lag the result by up to a
            // second.
            yield return new WaitForSeconds(1f);
        }
        PopupManager.Instance.closeLoadingPopup(false);
        if (premiumSpinPurchase == TakeoverStatus.Success)
        {
            callback(true);
        }
        else
        {
            callback(false);
        }

    }

    private void PremiumSpinCallback(bool success)
    {
        if (success)
        {
            CallSpin();
            Dictionary<string, string> FlurryParams = new Dictionary<string, string>();
            FlurryParams.Add("Current cash digit", Mathf.RoundToInt((float)System.Math.Log10(DataCenter.Instance.RealTimeCash)).ToString());
            FlurryParams.Add("Current gems", GameSave.Gem.ToString());
            PluginWrapper.Instance.LogFlurryEvent("spin_premium", FlurryParams);
        }
        else
        {
            Debug.Log("failed to start premium spin");
            SoundManager.Instance.Play("genericClickNegative");
        }
    }

    /// <summary>
    /// call the spin
    /// 
    /// 1 change the button state
    /// 2 when the disk icon is rolling, that means the animation is started, so we have to detect the position
    /// </summary>
    public void CallSpin()
    {
       
        Debug.Log("call spin");
        // The clickable area stays hidden for the whole draw, so a second spin cannot start
        // mid-animation.
        JukeBoxDetectArea[MainIndex].SetActive(false);
        Anim[MainIndex].Play("Animation_jukebox0" + (MainIndex + 1) + "_draw", 0, 0);
        ActivationDetectArea(false);
        // Stops any spin sequence still running so that two sequences never drive the same
        // animator.
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
            coroutine = null;
        }
        SoundManager.Instance.Play("luckyDrawSpin");
        coroutine = SpinMachineDrawAnimation();
        StartCoroutine(coroutine);
       
    }

    /// <summary>
    /// the spin animation
    /// 
    /// 1 first, wait until the animation is finished
    /// 2 find the position of the icon
    /// 3 set disk icon to different position
    /// 4 active all the button
    /// </summary>
    /// <returns></returns>
    private IEnumerator SpinMachineDrawAnimation()
    {
        //until the animation is finished
        do
        {
            // Yields one frame first, so the state info reflects the _draw clip that was just
            // played rather than the previous one.
            yield return 1;
        }
        while(Anim[MainIndex].GetCurrentAnimatorStateInfo(0).normalizedTime<1f);

        ActivationDetectArea(false);

        int chooseID=0;

        if(MainIndex==0 || MainIndex==1)
        {
            chooseID=DataCenter.Instance.GetRandomEffectID(ActionSource.Spin);
        }

        if(MainIndex==2)
        {
            chooseID=DataCenter.Instance.GetRandomEffectID(ActionSource.PremiumSpin);
        }

        // The effect ID must be present in EffectDictionary, or this lookup throws.
        BasicEffect  bonus = DataCenter.Instance.EffectDictionary[chooseID];

        if((EffectType)bonus.EffectType!=EffectType.BonusEffect)
        {
            // Non-bonus rewards are collected and applied when the popup closes. Bonus effects are
            // executed immediately instead.
            ChooseNum.Add(chooseID);
        }
        else
        {
           BonusEffectController.ExecuteBonusEffect(chooseID); 
        }
        //find position
        BoxRandom[MainIndex].ChooseDiskIcon=GetSpriteByID(chooseID);
        Anim[MainIndex].Play("Animation_jukebox0" + (MainIndex + 1) + "_drawing", 0, 0);
        do
        {
            yield return 1;
        }
        while (Anim[MainIndex].GetCurrentAnimatorStateInfo(0).normalizedTime < 1f);

        Anim[MainIndex].Play("Animation_jukebox0" + (MainIndex + 1) + "_reward", 0, 0);

        do
        {
            yield return 1;
        }
        while (Anim[MainIndex].GetCurrentAnimatorStateInfo(0).normalizedTime < 1f);

        //show the rerward pop
        spinResultPopupParam.icon=GetSpriteByID(chooseID);
        spinResultPopupParam.description=Localization.Get(DataCenter.Instance.EffectDictionary[chooseID].Description);
        SoundManager.Instance.Play("luckydraw");
        PopupManager.Instance.showPopup(spinResultPopupParam);

        if(MainIndex==0)//free
        {
            // The free jukebox is used up: it switches in place to the standard (gem) jukebox and
            // keeps the rewards collected so far.
            JukeBoxObject[MainIndex].SetActive(false);
            InitWithoutChooseNum(1);
        }
        else
        {
            ActivationDetectArea(true);
            JukeBoxDetectArea[MainIndex].SetActive(true);
        }
    }

    public void ActivationDetectArea(bool status)
    {
        for(int i=0;i<DetectArea.Length;i++)
        {
            DetectArea[i].SetActive(status);
        }
    }

    public Sprite GetSpriteByID(int id)
    {
        if(id>=15 && id<=20)
        {
            // IDs 15–20 map to FreeSpin[0–5], and IDs 21–26 map to PremiumSpin[0–5]. For example,
            // ID 23 maps to PremiumSpin[2]. Any other ID returns null, which gives no icon.
            return FreeSpin[id-15];
        }
        else if(id>=21 && id<=26)
        {
            return PremiumSpin[id-21];
        }
        return null;
    }

    /// <summary>
    /// we need to execute bonus effect here if we get such kind reward
    /// </summary>
    public override void CloseThisPopup()
    {
        if(ChooseNum!=null && ChooseNum.Count>0)
        {
            // The particle effect plays only when deferred rewards were collected.
            GeneralEffectWithParticle.Instance.Play();
        }
        // Applies every reward collected during this session in one call, including any carried
        // over from the free jukebox.
        BonusEffectController.ExecuteBonusEffect(ChooseNum);
        JukeBoxObject[MainIndex].SetActive(false);
        JukeBoxDetectArea[MainIndex].SetActive(false);
        base.CloseThisPopup();
    }
}
