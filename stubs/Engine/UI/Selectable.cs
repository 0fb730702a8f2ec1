// Stand-in for Unity's UnityEngine.UI Selectable, Button, Toggle and InputField: they keep their state
// (interactable, isOn, text) and raise their events as Unity's do; the host delivers the clicks.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public struct SpriteState
    {
        public Sprite pressedSprite;
    }

    public class Selectable : UIBehaviour
    {
        private Graphic m_TargetGraphic;

        public bool interactable { get; set; } = true;
        public SpriteState spriteState { get; set; }

        /// <summary>The object's own Graphic unless set (as Unity's editor sets it).</summary>
        public Graphic targetGraphic
        {
            get
            {
                if (m_TargetGraphic == null)
                    m_TargetGraphic = GetComponent<Graphic>();
                return m_TargetGraphic;
            }
            set { m_TargetGraphic = value; }
        }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        private bool m_IsOn;

        public ToggleEvent onValueChanged = new ToggleEvent();

        /// <summary>Raises onValueChanged when it changes.</summary>
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value)
                    return;
                m_IsOn = value;
                onValueChanged.Invoke(m_IsOn);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && interactable)
                isOn = !isOn;
        }
    }

    public class InputField : Selectable
    {
        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        private string m_Text = string.Empty;

        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public Text textComponent { get; set; }

        /// <summary>Shown on the text component.</summary>
        public string text
        {
            get { return m_Text; }
            set
            {
                m_Text = value == null ? string.Empty : value;
                if (textComponent != null)
                    textComponent.text = m_Text;
            }
        }
    }
}
