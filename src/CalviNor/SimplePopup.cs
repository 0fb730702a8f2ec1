using UnityEngine;
using UnityEngine.UI;

namespace CalviNor
{
    /// <summary>
    /// A popup filled from PopupParams: title, description, icon, confirm and dismiss buttons with
    /// their texts (localization keys) and actions. As a QueueObject it shows when its queue entry
    /// starts and completes the entry once hidden. The back key dismisses it while its dismiss
    /// button shows.
    /// </summary>
    public class SimplePopup : QueueObject
    {
        public PopupParams popupparams;

        /// <summary>
        /// This popup's handler in BackController, -1 when none.
        /// </summary>
        public int backControllerIndex = -1;

        [SerializeField] protected Text titleText;
        [SerializeField] protected Text descriptionText;
        [SerializeField] protected Image iconImage;
        [SerializeField] protected Button confirmButton;
        [SerializeField] protected Text confirmButtonText;
        [SerializeField] protected Button dismissButton;
        [SerializeField] protected Text dismissButtonText;

        private GeneralPopupAnimation popupAnimation;

        protected virtual void Awake()
        {
            popupAnimation = GetComponent<GeneralPopupAnimation>();
            if (confirmButton != null)
                confirmButton.onClick.AddListener(Confirm);
            if (dismissButton != null)
                dismissButton.onClick.AddListener(CloseThisPopup);
        }

        #region Queue
        public override void QueueStart()
        {
            Status = QueueStatus.Executing;
            gameObject.SetActive(true);
            Init(popupparams);
        }

        public override void QueueCompleted()
        {
            Status = QueueStatus.Completed;
        }
        #endregion

        #region Show and hide
        public virtual void Init(PopupParams parameters)
        {
            popupparams = parameters;
            gameObject.SetActive(true);
            PopupManager.Instance.activePopup = this;

            if (popupparams != null)
            {
                SetText(titleText, popupparams.title);
                SetText(descriptionText, popupparams.description);
                if (iconImage != null)
                {
                    iconImage.sprite = popupparams.icon;
                    iconImage.gameObject.SetActive(popupparams.icon != null);
                }
                if (confirmButton != null)
                {
                    confirmButton.gameObject.SetActive(!string.IsNullOrEmpty(popupparams.confirmText)
                        || popupparams.simpleConfirmAction != null || popupparams.intConfirmAction != null);
                    SetText(confirmButtonText, popupparams.confirmText);
                }
                if (dismissButton != null)
                {
                    dismissButton.gameObject.SetActive(popupparams.showDismissButton);
                    SetText(dismissButtonText, popupparams.dismissText);
                }
                if (popupparams.showDismissButton)
                {
                    BackController.Remove(backControllerIndex);
                    backControllerIndex = BackController.AddWithHash(CloseThisPopup);
                }
            }

            if (popupAnimation != null)
                popupAnimation.Open(PopupDidShow);
            else
                PopupDidShow();
        }

        public virtual void PopupDidShow()
        {
        }

        /// <summary>
        /// Dismisses the popup and runs its dismiss action.
        /// </summary>
        public virtual void CloseThisPopup()
        {
            CloseThisPopup(true);
        }

        public virtual void CloseThisPopup(bool executeDismissAction)
        {
            if (executeDismissAction && popupparams != null && popupparams.simpleDismissAction != null)
                popupparams.simpleDismissAction();

            if (popupAnimation != null && popupAnimation.isActiveAndEnabled && (popupparams == null || popupparams.enableDismissAnimation))
                popupAnimation.Close(PopupDidHide);
            else
                PopupDidHide();
        }

        /// <summary>
        /// The popup is gone: its back handler is dropped, its queue entry completed, and the object
        /// is kept (inactive) for the next showing.
        /// </summary>
        public virtual void PopupDidHide()
        {
            BackController.Remove(backControllerIndex);
            backControllerIndex = -1;
            if (PopupManager.Instance != null && PopupManager.Instance.activePopup == this)
                PopupManager.Instance.activePopup = null;
            QueueCompleted();
            gameObject.SetActive(false);
        }
        #endregion

        #region Buttons
        /// <summary>
        /// The confirm button: runs the confirm actions and closes without the dismiss action.
        /// </summary>
        public void Confirm()
        {
            if (popupparams != null)
            {
                if (popupparams.simpleConfirmAction != null)
                    popupparams.simpleConfirmAction();
                if (popupparams.intConfirmAction != null)
                    popupparams.intConfirmAction(popupparams.intConfirmActionParam);
            }
            CloseThisPopup(false);
        }
        #endregion

        private void SetText(Text text, string key)
        {
            if (text != null)
                text.text = string.IsNullOrEmpty(key) ? string.Empty : Localization.Get(key);
        }
    }
}
