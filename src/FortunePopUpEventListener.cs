/*
 * Relays pointer presses and releases on one disk to FortunePopUp.instance, with Index naming the
 * disk. On press, MainUIController.nowButton is claimed only when no other button holds it, which
 * stops two disks being dragged at once. On release, the claim is cleared.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class FortunePopUpEventListener : MonoBehaviour, IPointerClickHandler, IPointerUpHandler, IPointerDownHandler,
    IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// Disk index passed to OnDownCD and OnClickCD.
    /// </summary>
    public int Index;
    
    public NowButton nowButton;

    public void OnPointerEnter(PointerEventData eventData)
    {
        
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        MainUIController.Instance.nowButton = NowButton.None;

        // nowButton is cleared first, then OnClickCD runs only if CheckPreButton accepts this
        // listener's button.
        if (MainUIController.Instance.CheckPreButton(nowButton))
        {
            MainUIController.Instance.nowButton = NowButton.None;
            FortunePopUp.instance.OnClickCD(Index);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        
        // set the current button
        if (MainUIController.Instance.CheckNowButtonEmpty())
        {
            MainUIController.Instance.nowButton = nowButton;
            FortunePopUp.instance.OnDownCD(Index);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        
    }
}
