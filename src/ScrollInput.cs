/*
 * Splits pointer input on a screen area into horizontal drags, which scroll PlanetController, and
 * taps, which go to ActionController with one of three horizontal zones. Every pointer down is
 * reported to TapWithBeat, but the other handling only runs once GameController.IsGameStart is
 * true.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using PGMusic;

public class ScrollInput : MonoBehaviour, IPointerClickHandler, IDragHandler, IPointerUpHandler , IPointerDownHandler{

    PlanetController controller;

    bool isDrag;

    float delta;

    // Use this for initialization
    void Start () {
        controller = PlanetController.Instance;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!GameController.IsGameStart)
        {
            return;
        }
        delta = eventData.delta.x;

        // A gesture counts as a drag once a single event moves more than 10 pixels horizontally,
        // and it stays a drag until the next click.
        if (!isDrag)
            if (Mathf.Abs(delta) > 10)
                isDrag = true;

        if (controller.EnableDrag)
            if (isDrag)
            {
                controller.ScrollInputControl(delta);
            }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!GameController.IsGameStart)
        {
            return;
        }
        // The EventSystem sends pointer up before click, so this reset runs after OnPointerUp has
        // already used the flag.
        isDrag = false;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (!GameController.IsGameStart)
        {
            return;
        }
        if (!isDrag)
        {
            // The press x is split into thirds; for example, with width 1080, a press at x 800
            // gives zone 2.
            float tapWidth = Screen.width / 3f;
            ActionController.Instance.TapIncreasePerTap(ActionSource.Tap, (int)(eventData.pressPosition.x / tapWidth));
        }
        else
        {
            // Passes the last drag delta so the scroll can finish with that movement.
            controller.EndScroll(delta);
        }     
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Sent before the game-start check, so beat taps register even before the game starts.
        TapWithBeat.instance.OnScreenClicked(eventData.position.x, eventData.position.y);

        if (!GameController.IsGameStart)
        {
            return;
        }
        delta = 0;
        // A new touch stops any ongoing scroll and resets the delta.
        controller.StopScroll();
    }

}
