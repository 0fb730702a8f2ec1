using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CalviNor
{
    /// <summary>
    /// Shows popups from their prefabs (one per PopupPrefab), under its own object. A popup object
    /// is kept when hidden and used again for the next showing of its prefab. Popups added to the
    /// queue show one after another through QueueSystem: the next shows when the one before hides.
    /// </summary>
    public class PopupManager : MonoBehaviour
    {
        /// <summary>
        /// Indexes popupPrefabs, so its order must match the prefabs'.
        /// </summary>
        public enum PopupPrefab
        {
            SimplePopup,
            DrawResultPopup,
            RewardListPopup,
            SettingPopup,
            VideoOfferPopup,
            ItunesPreviewPopup,
            MusicPlayerPopup,
            BossFightResultPopup,
            BossFightPausePopup,
            BossFightEntryPopup
        }

        public static PopupManager Instance;

        [SerializeField]
        private GameObject[] popupPrefabs;

        /// <summary>
        /// The popup the player is looking at; a popup sets itself here when it shows and clears it
        /// when it hides.
        /// </summary>
        [HideInInspector]
        public SimplePopup activePopup;

        private Dictionary<GameObject, List<SimplePopup>> popupObjects = new Dictionary<GameObject, List<SimplePopup>>();

        private SimplePopup loadingPopup;
        private IEnumerator loadingTimeOut;

        void Awake()
        {
            Instance = this;
        }

        public GameObject GetPopupPrefab(PopupPrefab popupType)
        {
            return popupPrefabs[(int)popupType];
        }

        public bool haveActivePopup()
        {
            return activePopup != null && activePopup.gameObject.activeSelf;
        }

        #region Show
        /// <summary>
        /// Shows the popup now, over whatever shows; a popup of that prefab already showing is
        /// filled again instead of opening a second one.
        /// </summary>
        public SimplePopup showPopup(PopupParams parameters)
        {
            SimplePopup popup = GetShowingPopup(parameters.prefab);
            if (popup == null)
                popup = GetFreePopup(parameters.prefab);
            popup.Init(parameters);
            return popup;
        }

        /// <summary>
        /// Queues the popup; it shows when the popups queued before it have hidden.
        /// </summary>
        public SimplePopup AddPopupToQueueAndShow(PopupParams parameters)
        {
            SimplePopup popup = GetFreePopup(parameters.prefab);
            popup.popupparams = parameters;
            popup.Status = QueueStatus.Waiting;
            QueueSystem.AddQueueWithExecution(popup);
            return popup;
        }

        private SimplePopup GetShowingPopup(GameObject prefab)
        {
            List<SimplePopup> popups;
            if (popupObjects.TryGetValue(prefab, out popups))
            {
                foreach (SimplePopup popup in popups)
                {
                    if (popup != null && popup.gameObject.activeSelf)
                        return popup;
                }
            }
            return null;
        }

        /// <summary>
        /// A popup object of the prefab that is neither showing nor waiting in the queue, made from
        /// the prefab when there is none.
        /// </summary>
        private SimplePopup GetFreePopup(GameObject prefab)
        {
            List<SimplePopup> popups;
            if (!popupObjects.TryGetValue(prefab, out popups))
            {
                popups = new List<SimplePopup>();
                popupObjects[prefab] = popups;
            }
            popups.RemoveAll(p => p == null);
            foreach (SimplePopup popup in popups)
            {
                if (!popup.gameObject.activeSelf && popup.Status == QueueStatus.Completed)
                    return popup;
            }

            GameObject popupObject = Instantiate(prefab, transform, false) as GameObject;
            // Numbered after the first, so each popup object has its own path.
            popupObject.name = prefab.name + (popups.Count > 0 ? popups.Count.ToString() : "");
            SimplePopup newPopup = popupObject.GetComponent<SimplePopup>();
            newPopup.Status = QueueStatus.Completed;
            popupObject.SetActive(false);
            popups.Add(newPopup);
            return newPopup;
        }
        #endregion

        #region Ready-made popups
        /// <summary>
        /// A simple popup with a title, a description and an OK button.
        /// </summary>
        public PopupParams MessageParams(string title, string description)
        {
            PopupParams parameters = new PopupParams(GetPopupPrefab(PopupPrefab.SimplePopup));
            parameters.title = title;
            parameters.description = description;
            parameters.dismissText = "txt_ok";
            return parameters;
        }

        /// <summary>
        /// Offers the store: confirm runs redirectToStore (no store button when null).
        /// </summary>
        public void ShowNotEnoughGemsPopup(MethodVoid redirectToStore)
        {
            PopupParams parameters = MessageParams("txt_oops", "txt_not_enough_gems");
            if (redirectToStore != null)
            {
                parameters.confirmText = "txt_store";
                parameters.simpleConfirmAction = redirectToStore;
                parameters.dismissText = "txt_cancel";
            }
            showPopup(parameters);
        }

        public void showNoInternetWarning()
        {
            showPopup(MessageParams("txt_oops", "txt_no_internet"));
        }

        /// <summary>
        /// result: 1 goods restored, 0 nothing to restore, -1 the restore failed.
        /// </summary>
        public void showRestoreResultPopup(int result)
        {
            string description = "txt_restore_failed";
            if (result > 0)
                description = "txt_restore_success";
            else if (result == 0)
                description = "txt_restore_nothing";
            showPopup(MessageParams("txt_restore", description));
        }

        public void ShowLikeFacebookPage()
        {
            PopupParams parameters = MessageParams("txt_notice", "txt_like_facebook_page");
            parameters.confirmText = "txt_like";
            parameters.simpleConfirmAction = () =>
            {
                GameSave.FacebookPageWent = true;
                PluginWrapper.Instance.ShowFacebookPage();
            };
            parameters.dismissText = "txt_later";
            AddPopupToQueueAndShow(parameters);
        }

        public void ShowBossFightPausePopup()
        {
            showPopup(new PopupParams(GetPopupPrefab(PopupPrefab.BossFightPausePopup)));
        }

        public void ShowSettingPopup()
        {
            showPopup(new PopupParams(GetPopupPrefab(PopupPrefab.SettingPopup)));
        }
        #endregion

        #region Loading
        /// <summary>
        /// A loading popup with no buttons, or with a cancel button that runs cancelAction. With
        /// closeOnTimeOut it closes by itself after timeOut seconds (running cancelAction).
        /// </summary>
        public void showLoadingPopup(bool showCancelButton, MethodVoid cancelAction, bool closeOnTimeOut, float timeOut)
        {
            closeLoadingPopup(false);

            PopupParams parameters = MessageParams("txt_loading", "txt_please_wait");
            parameters.showDismissButton = showCancelButton;
            parameters.dismissText = "txt_cancel";
            parameters.simpleDismissAction = cancelAction;
            loadingPopup = GetFreePopup(parameters.prefab);
            loadingPopup.Init(parameters);

            if (closeOnTimeOut)
            {
                loadingTimeOut = LoadingTimeOut(timeOut);
                StartCoroutine(loadingTimeOut);
            }
        }

        public void closeLoadingPopup(bool executeDismissAction)
        {
            if (loadingTimeOut != null)
            {
                StopCoroutine(loadingTimeOut);
                loadingTimeOut = null;
            }
            if (loadingPopup != null && loadingPopup.gameObject.activeSelf)
                loadingPopup.CloseThisPopup(executeDismissAction);
            loadingPopup = null;
        }

        IEnumerator LoadingTimeOut(float timeOut)
        {
            yield return new WaitForSeconds(timeOut);
            loadingTimeOut = null;
            Debug.Log("Loading popup timed out");
            closeLoadingPopup(true);
        }
        #endregion
    }
}
