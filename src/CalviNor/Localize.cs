using UnityEngine;
using UnityEngine.UI;

namespace CalviNor
{
    /// <summary>
    /// Shows the localized text of key in the Text on the same object, and again when the language
    /// changes.
    /// </summary>
    public class Localize : MonoBehaviour
    {
        public string key;

        private Text text;

        void Awake()
        {
            text = GetComponent<Text>();
        }

        void OnEnable()
        {
            Localization.localizeUpdate += OnLocalize;
            OnLocalize();
        }

        void OnDisable()
        {
            Localization.localizeUpdate -= OnLocalize;
        }

        public void LocalizeByKey(string newKey)
        {
            key = newKey;
            OnLocalize();
        }

        public void OnLocalize()
        {
            if (text == null)
                text = GetComponent<Text>();
            if (text != null && !string.IsNullOrEmpty(key))
                text.text = Localization.Get(key);
        }
    }
}
