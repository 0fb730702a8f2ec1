using UnityEngine;
using UnityEngine.EventSystems;

/**
 * This is the script for the event of the three boxes
 * 
 * see the detail function below
 * **/
public class JukeBoxEventListener : MonoBehaviour,IPointerClickHandler,IPointerUpHandler,IPointerDownHandler,IPointerEnterHandler,IPointerExitHandler                                   
{
    //jukebox script
    public JukeBox juke;

    //change the color if we push the button
    public GameObject shadow;

    /// <summary>
    /// When we use the mouse move to the detect area, the event is triggered
    /// </summary>
    public void OnPointerEnter (PointerEventData eventData)
    {
        
    }

    /// <summary>
    /// When we use the mouse move out of the detect area, the event is triggered
    /// </summary>
    public void OnPointerExit (PointerEventData eventData)
    {
      
    }

    /// <summary>
    /// When we release the press, the event is triggered
    /// 
    /// 1 not shadow
    /// 2 reset the animation
    /// </summary>
    public void OnPointerUp (PointerEventData eventData)
    {
        // Pointer up always comes before the click, so the animation resumes and the areas are
        // re-enabled before OnClickSpin can start a spin.
        shadow.SetActive(false);
        juke.OnUpSpin();
    }

    /// <summary>
    /// When press the area, the event is triggered
    /// 
    /// 1 active the shadow
    /// 2 play the idle animation
    /// </summary>
    public void OnPointerDown (PointerEventData eventData)
    {
        shadow.SetActive(true);
        juke.OnDownSpin();
    }

    /// <summary>
    /// When we click the detect area, the event is triggered
    /// 
    /// call the spin
    /// </summary>
    public void OnPointerClick (PointerEventData eventData)
    {
       // A click fires only when the press and release land on the same object. Dragging off the
       // area therefore resumes the animation without spinning.
       juke.OnClickSpin();
    }

}
