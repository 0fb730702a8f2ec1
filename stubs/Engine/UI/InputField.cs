// Stand-in for Unity's UnityEngine.UI InputField: keeps the text (shown on its Text component) and
// raises onValueChanged when it changes and onEndEdit when editing ends, as Unity's does. There is no
// keyboard: the text is set by the code (or the host).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class InputField : Selectable, IPointerClickHandler
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }

        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        private string m_Text = string.Empty;
        private Text m_TextComponent;
        private Graphic m_Placeholder;
        private int m_CharacterLimit;
        private ContentType m_ContentType = ContentType.Standard;
        private SubmitEvent m_OnEndEdit = new SubmitEvent();
        private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        private bool m_AllowInput;

        protected InputField() { }

        public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }
        public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public Text textComponent { get { return m_TextComponent; } set { m_TextComponent = value; UpdateLabel(); } }
        public Graphic placeholder { get { return m_Placeholder; } set { m_Placeholder = value; UpdateLabel(); } }
        public ContentType contentType { get { return m_ContentType; } set { m_ContentType = value; } }
        public int characterLimit { get { return m_CharacterLimit; } set { m_CharacterLimit = value; } }

        /// <summary>True between ActivateInputField and DeactivateInputField.</summary>
        public bool isFocused { get { return m_AllowInput; } }

        public string text
        {
            get { return m_Text; }
            set
            {
                string newText = value == null ? string.Empty : value;
                if (m_CharacterLimit > 0 && newText.Length > m_CharacterLimit)
                    newText = newText.Substring(0, m_CharacterLimit);
                if (m_Text == newText)
                    return;
                m_Text = newText;
                UpdateLabel();
                m_OnValueChanged.Invoke(m_Text);
            }
        }

        /// <summary>Shows the text on the text component; the placeholder while it is empty.</summary>
        private void UpdateLabel()
        {
            if (m_TextComponent != null)
                m_TextComponent.text = m_Text;
            if (m_Placeholder != null)
                m_Placeholder.enabled = string.IsNullOrEmpty(m_Text);
        }

        public void ActivateInputField()
        {
            if (!IsActive() || !IsInteractable())
                return;
            m_AllowInput = true;
        }

        /// <summary>Ends editing: onEndEdit gets the text.</summary>
        public void DeactivateInputField()
        {
            if (!m_AllowInput)
                return;
            m_AllowInput = false;
            m_OnEndEdit.Invoke(m_Text);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
                return;
            ActivateInputField();
        }

        protected override void OnDisable()
        {
            DeactivateInputField();
        }
    }
}
