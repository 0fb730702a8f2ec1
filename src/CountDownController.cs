/*
 * Slides a set of UI bars on and off screen to show two timed boosts, a tap multiplier and an
 * investment effect, and writes their remaining time as mm:ss text. Start records each bar's
 * laid-out position as its target, moves the bar to x = 0 and precomputes the offset between the
 * two. The start/stop pairs run coroutines that animate bars 1 to 4 for the tap boost and bar 0
 * for the investment boost along animation curves. Each pair keeps flags that ignore repeated
 * calls, and it stops its previous coroutine before starting the next one, so an in and an out
 * animation never run on the same bars at the same time.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using CalviNor;

public class CountDownController : MonoBehaviour {

    [SerializeField]
    AnimationCurve[] inBarCurve;
    [SerializeField]
    AnimationCurve[] outBarCurve;
    [SerializeField]
    RectTransform[] barTransforms;

    [SerializeField]
    Text investmentText;
    [SerializeField]
    Text tapDescText;
    [SerializeField]
    Text tapCountText;

    [SerializeField]
    float animationInDuration = 1f;
    [SerializeField]
    float animationOutDuration = 1f;
    [SerializeField]
    float updatePeroid = 0.02f;

    /// <summary>
    /// Per-bar positions, indexed like barTransforms: inPoint is the start at x = 0, outPoint lies
    /// past the right edge, targetPoint is the laid-out spot, currentPoint is captured when an exit
    /// begins, and pointDifference is target minus in.
    /// </summary>
    Vector3[] inPoint;
    Vector3[] outPoint;
    Vector3[] targetPoint;
    Vector3[] currentPoint;
    Vector3[] pointDifference;

    string investmentDesc;
    string tapDesc;

    public static CountDownController Instance;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        int count = barTransforms.Length;
        inPoint = new Vector3[count];
        outPoint = new Vector3[count];
        targetPoint = new Vector3[count];
        currentPoint = new Vector3[count];
        pointDifference = new Vector3[count];
        // Fixed reference width. outPoint's x is this width plus the bar's own width, so a bar 300
        // wide exits to x = 1020 whatever its laid-out x, keeping its y.
        int screenWidth = 720;
        for (int index = 0; index < count; index++)
        {
            Vector3 target = barTransforms[index].localPosition;
            targetPoint[index] = target;
            inPoint[index] = new Vector3(0, target.y);
            outPoint[index] = new Vector3(screenWidth + RectTransformUtil.GetWidth(barTransforms[index]), target.y);
            // Bars stay at x = 0 until a start animation moves them toward their target.
            barTransforms[index].localPosition = inPoint[index];
            pointDifference[index] = targetPoint[index] - inPoint[index];
        }
    }

    /// <summary>
    /// Splits seconds into minutes and seconds: a time of 125 shows 02:05. Minutes are not capped,
    /// so 3600 shows 60:00. The description is the localized tap text followed by the modifier and
    /// "x", such as "3x".
    /// </summary>
    public void SetTapCountDown(int time, int modifier)
    {
        int minutes = time / 60;
        int seconds = time % 60;
        tapDescText.text = Localization.Get("txt_tap") + " " + modifier + "x";
        tapCountText.text = minutes.ToString("00") + ":" + seconds.ToString("00");
    }

    /// <summary>
    /// Uses the same split as SetTapCountDown but builds a single label: localized text, " x ", the
    /// modifier, " - " and then mm:ss.
    /// </summary>
    public void SetInvestmentCountDown(int time, int modifier)
    {
        int minutes = time / 60;
        int seconds = time % 60;
        investmentText.text = Localization.Get("txt_investmentEffect") + " x " + modifier + " - " + minutes.ToString("00") + ":" + seconds.ToString("00");
    }

    #region CountDown In/Out
    bool isTapCounting;

    IEnumerator tapCountThread;
    bool isTapCountStoping;

    bool isInvestmentCounting;

    IEnumerator investmentCountThread;
    bool isInvestmentCountStoping;

    /// <summary>
    /// Does nothing while already counting. Otherwise it plays the sound, cancels any running tap
    /// coroutine (which may be an exit animation) and animates bars 1 through 4 in. With the
    /// defaults of 1 s and 0.02 s, step is 50 ticks.
    /// </summary>
    public void TapCountDownStart()
    {
        if (isTapCounting)
        {
            return;
        }
        SoundManager.Instance.Play("activate_supercharge", false);
        if (tapCountThread != null)
        {
            StopCoroutine(tapCountThread);
        }
        isTapCounting = true;
        isTapCountStoping = false;
        int step = (int)(animationInDuration / updatePeroid);
        tapCountThread = CountDownIn(step, 1, 4);
        StartCoroutine(tapCountThread);
    }

    /// <summary>
    /// Does nothing if an exit is already under way. It clears isTapCounting so that a later start
    /// is accepted again, and it moves bars 1 to 4 from wherever they are now to their out points.
    /// </summary>
    public void TapCountDownStop()
    {
        if (isTapCountStoping)
        {
            return;
        }
        if (tapCountThread != null)
        {
            StopCoroutine(tapCountThread);
        }
        isTapCountStoping = true;
        isTapCounting = false;
        int step = (int)(animationOutDuration / updatePeroid);
        tapCountThread = CountDownOut(step, 1, 4);
        StartCoroutine(tapCountThread);
    }

    /// <summary>
    /// Same flow as the tap pair, but it drives bar 0 alone, since from and to are both 0 and the
    /// loops are inclusive.
    /// </summary>
    public void InvestmentCountDownStart()
    {
        if (isInvestmentCounting)
        {
            return;
        }
        SoundManager.Instance.Play("activate_supercharge", false);
        if (investmentCountThread != null)
        {
            StopCoroutine(investmentCountThread);
        }
        isInvestmentCounting = true;
        isInvestmentCountStoping = false;
        int step = (int)(animationInDuration / updatePeroid);
        investmentCountThread = CountDownIn(step, 0, 0);
        StartCoroutine(investmentCountThread);
    }

    public void InvestmentCountDownStop()
    {
        if (isInvestmentCountStoping)
        {
            return;
        }
        if (investmentCountThread != null)
        {
            StopCoroutine(investmentCountThread);
        }
        isInvestmentCountStoping = true;
        isInvestmentCounting = false;
        int step = (int)(animationOutDuration / updatePeroid);
        investmentCountThread = CountDownOut(step, 0, 0);
        StartCoroutine(investmentCountThread);
    }

    /// <summary>
    /// Moves bars from through to over step ticks of updatePeroid each. Progress rises by 1/step
    /// per tick and is fed to each bar's in curve, which scales the offset directly, so a curve
    /// above 1 overshoots the target. The last loop reapplies the curve at exactly 1 so that
    /// rounding in progress cannot leave a bar short. If step is 0, only that final placement runs.
    /// </summary>
    IEnumerator CountDownIn(int step, int from, int to)
    {
        float progress = 0;
        float increase = 1.0f / step;
        for (int index = 0; index < step; index++)
        {
            yield return new WaitForSeconds(updatePeroid);
            progress += increase;
            for (int _index = from; _index <= to; _index++)
            {
                barTransforms[_index].localPosition = inPoint[_index] + pointDifference[_index] * inBarCurve[_index].Evaluate(progress);
            }
        }
        for (int _index = from; _index <= to; _index++)
        {
            barTransforms[_index].localPosition = inPoint[_index] + pointDifference[_index] * inBarCurve[_index].Evaluate(1);
        }
    }

    /// <summary>
    /// Captures each bar's current position first, so an exit that interrupts an entry starts from
    /// where the bar is instead of jumping. Vector3.Lerp clamps the curve value to 0..1. The final
    /// loop snaps each bar exactly to outPoint whatever value the curve ends on.
    /// </summary>
    IEnumerator CountDownOut(int step, int from, int to)
    {
        float progress = 0;
        float increase = 1.0f / step;
        for (int _index = from; _index <= to; _index++)
        {
            currentPoint[_index] = barTransforms[_index].localPosition;
        }
        for (int index = 0; index < step; index++)
        {
            yield return new WaitForSeconds(updatePeroid);
            progress += increase;
            for (int _index = from; _index <= to; _index++)
            {
                barTransforms[_index].localPosition = Vector3.Lerp(currentPoint[_index], outPoint[_index], outBarCurve[_index].Evaluate(progress));
            }
        }
        for (int _index = from; _index <= to; _index++)
        {
            barTransforms[_index].localPosition = outPoint[_index];
        }
    }

    #endregion CountDown In/Out
}
