using UnityEngine;
using UnityEngine.UI;

namespace CalviNor
{
    /// <summary>
    /// A tutorial entry with a dialog text and one button to press. A step that names a target
    /// (the '/'-path of a scene object) gets a clone of that object on top of the tutorial, with the
    /// highlight on it: pressing the clone presses the real button and ends the step. Other steps
    /// end with the entry's continue button.
    /// Step keys: "dialog_txt" (localization key), "target", "command" (see TutorialManager).
    /// </summary>
    public class SimpleTutorialEntry : TutorialEntry
    {
        public const string KEY_DIALOG_TXT = "dialog_txt";
        private const string KEY_TARGET = "target";

        [SerializeField]
        protected Text dialogText;

        [SerializeField]
        protected Button continueButton;

        [SerializeField]
        protected HighlightButton HighlightButton;

        /// <summary>
        /// The button the player presses in this step: the target's clone, or the continue button.
        /// </summary>
        protected GameObject CloneButtonObj;

        private GameObject targetObj;

        public override void Show()
        {
            string targetPath = TutorialData[KEY_TARGET];
            targetObj = string.IsNullOrEmpty(targetPath) ? null : GameObject.Find(targetPath);
            if (targetObj != null)
            {
                CloneButtonObj = Instantiate(targetObj, transform, false) as GameObject;
                CloneButtonObj.name = targetObj.name;
                CloneButtonObj.transform.position = targetObj.transform.position;
                Button cloneButton = CloneButtonObj.GetComponent<Button>();
                if (cloneButton == null)
                    cloneButton = CloneButtonObj.AddComponent<Button>();
                cloneButton.onClick.RemoveAllListeners();
                cloneButton.onClick.AddListener(ButtonOnClick);
                continueButton.gameObject.SetActive(false);

                HighlightButton.TargetTransform = CloneButtonObj.rectTransform();
                HighlightButton.enabled = true;
            }
            else
            {
                if (!string.IsNullOrEmpty(targetPath))
                    Debug.LogWarning("Tutorial: no target " + targetPath);
                CloneButtonObj = continueButton.gameObject;
                continueButton.onClick.RemoveAllListeners();
                continueButton.onClick.AddListener(ButtonOnClick);
                continueButton.gameObject.SetActive(true);
                HighlightButton.enabled = false;
            }
            base.Show();
        }

        /// <summary>
        /// Presses the real target (when the step has one), then ends the step.
        /// </summary>
        public override void ButtonOnClick()
        {
            if (targetObj != null)
            {
                Button targetButton = targetObj.GetComponent<Button>();
                if (targetButton != null)
                    targetButton.onClick.Invoke();
            }
            Hide();
        }

        public override void Hide()
        {
            if (CloneButtonObj != null && CloneButtonObj != continueButton.gameObject)
                Destroy(CloneButtonObj);
            HighlightButton.enabled = false;
            base.Hide();
        }

        public override void ChangeGeneralText()
        {
            string txtKey = TutorialData[KEY_DIALOG_TXT];
            if (!string.IsNullOrEmpty(txtKey))
            {
                dialogText.text = Localization.Get(txtKey);
            }
        }
    }
}
