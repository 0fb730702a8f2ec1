using UnityEngine;
using SimpleJSON;

namespace CalviNor
{
    /// <summary>
    /// Shows the steps of a tutorial for TutorialManager: Show displays the current step
    /// (TutorialData), the player's press comes to ButtonOnClick, and Hide ends the step so the
    /// manager moves on.
    /// </summary>
    public class TutorialEntry : MonoBehaviour
    {
        /// <summary>
        /// The current step as the tutorial file gives it.
        /// </summary>
        public JSONNode TutorialData;

        public virtual void Show()
        {
            gameObject.SetActive(true);
            ChangeGeneralText();
            tutorialDidShow();
        }

        public virtual void Hide()
        {
            tutorialDidHide();
        }

        public virtual void ButtonOnClick()
        {
            Hide();
        }

        public virtual void ChangeGeneralText()
        {
        }

        protected virtual void tutorialDidShow()
        {
        }

        protected virtual void tutorialDidHide()
        {
            TutorialManager.Instance.NextStep();
        }
    }
}
