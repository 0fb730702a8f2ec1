/*
 * Holds the settings a popup is built from: its prefab, texts, icon, size values and the callbacks
 * for its confirm and dismiss buttons.
 */
using UnityEngine;

namespace CalviNor {
	public class PopupParams {
		public GameObject prefab;
		public string title;
		public string description;
		public string dismissText;
		public string confirmText;
		public Sprite icon;
		public MethodVoid simpleDismissAction;
		public MethodVoid simpleConfirmAction;
		public MethodInt intConfirmAction;
		public string contentTitle;
		public string content;
		public int descriptionHeight = -1;
		public int intConfirmActionParam = -1;
		public float height = -1;
		public bool showDismissButton = true;
		public bool enableDismissAnimation = true;

		public PopupParams(GameObject prefab) {
			this.prefab = prefab;
		}

		/// <summary>
		/// The prefab is fetched at construction, so PopupManager.Instance must already exist.
		/// </summary>
		public PopupParams(PopupManager.PopupPrefab popupType) {
			prefab = PopupManager.Instance.GetPopupPrefab(popupType);
		}

		private PopupParams() {

		}
	}
}
