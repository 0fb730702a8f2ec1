using UnityEngine;

/// <summary>
/// Turns on a menu button glow only for the button that holds the current press.
/// </summary>
public class GeneralGlow : MonoBehaviour
{
    public GameObject[]  MenuButtonGlowEffect;

    public void SetDownButton(NowButton nowbutton)
    {
        // if Current button is empty  set now button is nowbutton
        if (MainUIController.Instance.CheckNowButtonEmpty())
        {
            MainUIController.Instance.nowButton = nowbutton;
        }
    }

    public void ButtonGlow(NowButton nowbutton, int objectIndex, bool status)
    {
        // current buttn is it?
        if (MainUIController.Instance.CheckPreButton(nowbutton))
        {
        	// An index past the array is ignored rather than thrown.
        	if(objectIndex < MenuButtonGlowEffect.Length)
            	MenuButtonGlowEffect[objectIndex].SetActive(status);
        }
    }

    public void SetUpButton(NowButton nowbutton)
    {
        // Not empty and is that button
        if (!MainUIController.Instance.CheckNowButtonEmpty() && MainUIController.Instance.nowButton == nowbutton)
        {
            MainUIController.Instance.nowButton = NowButton.None;
        }
    }
}
