/*
 * Rotates through tips in the information bar. Every 30 seconds it shows the next key, from
 * "txt_gameInfo_0" to "txt_gameInfo_13", for duration seconds. While tap-with-pattern mode shows a
 * marquee outside calibration, the bar is stopped every frame and the countdown pauses.
 */
#region

using System;
using PGMusic;
using CalviNor;
using UnityEngine;
using Random = UnityEngine.Random;

#endregion

public class GameInfoController : MonoBehaviour
{
    /// <summary>
    /// How long each tip stays visible; this is separate from the fixed 30 second gap between tips.
    /// </summary>
    [SerializeField] private float duration = 30f;
    
    private float counter;

    private int index;

    private string infoKey = "txt_gameInfo_";
    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
        if (TapWithBeat.instance.CalibrationMode == false && TapWithBeat.instance.TapWithPatternMode == true &&
            TapWithPatternMarqueeController.Instance.MarqueeDisplayMode !=
            TapWithPatternMarqueeController.MarqueeMode.None)
        {
            InformationBarController.Instance.Stop();
        }
        else
        {
            // counter starts at 0, so the first tip appears on the first frame that is not
            // blocked.
            if (counter > 0)
            {
                counter -= Time.deltaTime;
            }
            else
            {
                counter = 30f;
                InformationBarController.Instance.Stop();
                InformationBarController.Instance.Play(infoKey + index, duration);
                Debug.Log("showing: " + index);
                // Wraps after 13, giving 14 tips in turn.
                if (index < 13)
                {
                    index ++;
                }
                else
                {
                    index = 0;
                }
            }
        }
    }
}
