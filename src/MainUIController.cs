/*
 * Keeps a scene-wide record of the current and previous NowButton: setting nowButton moves the old
 * value into preB, and Awake publishes the component through the static Instance.
 */
using UnityEngine;

public class MainUIController : MonoBehaviour
{
    public static MainUIController Instance;

    public Canvas MainCanvas;

    NowButton nowB=NowButton.None;
    NowButton preB=NowButton.None;
    public NowButton nowButton
    {
        get
        {
            return nowB;
        }
        set
        {
            preB = nowB;
            nowB = value;
        }
    }

    public NowButton preButton
    {
        get
        {
            return preB;
        }
    }

	// Use this for initialization
	void Awake ()
    {
        Instance=this;
        
	}

    public bool CheckNowButtonEmpty()
    {
        if (nowB == NowButton.None)
            return true;
        else
            return false;
    }

    public bool CheckPreButton(NowButton nowButton)
    {
        // True when the argument is the current button, or when nothing is current and the
        // argument was the previous one.
        if (nowButton == nowB|| (nowButton==preB && nowB==NowButton.None))
            return true;
        else
            return false;
    }

}
