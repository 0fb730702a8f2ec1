/*
 * Passes pointer events on one button to a GeneralGlow. GeneralGlow holds
 * MainUIController.nowButton as a claim so only one button is pressed at a time, and lights the
 * glow object at objectIndex only when CheckPreButton accepts this button and the index is in
 * range. Press claims the button and lights it; release darkens it and then drops the claim; click
 * darkens it. Hover lights and darkens it unless ExcludeEnterExit is set.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class GeneralGlowEventListener : MonoBehaviour, IPointerClickHandler, IPointerUpHandler, IPointerDownHandler,
    IPointerEnterHandler, IPointerExitHandler
{
    public NowButton nowButton;

    public int objectIndex;

    public GeneralGlow glow;

    /// <summary>
    /// When true, hovering no longer changes the glow; only press, release and click do.
    /// </summary>
    public bool ExcludeEnterExit;

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (!ExcludeEnterExit)
        {
        	glow.ButtonGlow(nowButton, objectIndex, true);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (!ExcludeEnterExit)
        {
			glow.ButtonGlow(nowButton, objectIndex, false);
    	}
	}

    public void OnPointerUp(PointerEventData eventData)
    {
        glow.ButtonGlow(nowButton, objectIndex, false);
        glow.SetUpButton(nowButton);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        glow.SetDownButton(nowButton);
        glow.ButtonGlow(nowButton, objectIndex, true);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        glow.ButtonGlow(nowButton, objectIndex, false);
    }
}
