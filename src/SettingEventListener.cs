/*
 * Forwards pointer events on one settings button to the SettingMenu singleton, which applies glow
 * and press state to the button named by nowButton and objectIndex.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SettingEventListener : MonoBehaviour, IPointerClickHandler, IPointerUpHandler, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler {
	public NowButton nowButton;
	public int objectIndex;

	public void OnPointerEnter(PointerEventData eventData) {
		SettingMenu.instance.ButtonGlow (nowButton, objectIndex, true);
	}

	public void OnPointerExit(PointerEventData eventData) {
		SettingMenu.instance.ButtonGlow (nowButton, objectIndex, false);
	}

	/// <summary>
	/// Release clears the glow before the up state is set.
	/// </summary>
	public void OnPointerUp(PointerEventData eventData){
		SettingMenu.instance.ButtonGlow (nowButton, objectIndex, false);
		SettingMenu.instance.SetUpButton (nowButton);
	}

	/// <summary>
	/// Pressing sets the down state first and then lights the glow.
	/// </summary>
	public void OnPointerDown(PointerEventData eventData){
		SettingMenu.instance.SetDownButton (nowButton);

		SettingMenu.instance.ButtonGlow (nowButton, objectIndex, true);
	}

	/// <summary>
	/// A click clears the glow again before the support action runs.
	/// </summary>
	public void OnPointerClick(PointerEventData eventData){
		SettingMenu.instance.ButtonGlow (nowButton, objectIndex, false);
		SettingMenu.instance.ClickSupportButton (nowButton);
	}
}
