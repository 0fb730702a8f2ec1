// Stand-in for Unity's UnityEngine.UI ScrollRect: drags move the content rect (clamped to the view),
// a released drag keeps its velocity and slows down with time, and onValueChanged reports the
// normalized position, as Unity's does. Content is taken as anchored at the view's top-left.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }

        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        private RectTransform m_Content;
        private RectTransform m_Viewport;
        private bool m_Horizontal = true;
        private bool m_Vertical = true;
        private MovementType m_MovementType = MovementType.Elastic;
        private float m_Elasticity = 0.1f;
        private bool m_Inertia = true;
        private float m_DecelerationRate = 0.135f;
        private float m_ScrollSensitivity = 1.0f;
        private Scrollbar m_HorizontalScrollbar;
        private Scrollbar m_VerticalScrollbar;
        private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        private Vector2 m_Velocity;
        private bool m_Dragging;
        private Vector2 m_PrevPosition;

        protected ScrollRect() { }

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }
        public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
        public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }
        public MovementType movementType { get { return m_MovementType; } set { m_MovementType = value; } }
        public float elasticity { get { return m_Elasticity; } set { m_Elasticity = value; } }
        public bool inertia { get { return m_Inertia; } set { m_Inertia = value; } }
        public float decelerationRate { get { return m_DecelerationRate; } set { m_DecelerationRate = value; } }
        public float scrollSensitivity { get { return m_ScrollSensitivity; } set { m_ScrollSensitivity = value; } }
        public Scrollbar horizontalScrollbar { get { return m_HorizontalScrollbar; } set { m_HorizontalScrollbar = value; } }
        public Scrollbar verticalScrollbar { get { return m_VerticalScrollbar; } set { m_VerticalScrollbar = value; } }
        public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        /// <summary>Units per second the content moves (set by drags, slowed down by deceleration).</summary>
        public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }

        private RectTransform viewRect
        {
            get { return m_Viewport != null ? m_Viewport : GetComponent<RectTransform>(); }
        }

        /// <summary>How far the content can move on each axis (content size minus view size, at least 0).</summary>
        private Vector2 hiddenSize
        {
            get
            {
                if (m_Content == null || viewRect == null)
                    return Vector2.zero;
                Vector2 contentSize = m_Content.rect.size;
                Vector2 viewSize = viewRect.rect.size;
                return new Vector2(Mathf.Max(0f, contentSize.x - viewSize.x), Mathf.Max(0f, contentSize.y - viewSize.y));
            }
        }

        /// <summary>0 = left, 1 = right.</summary>
        public float horizontalNormalizedPosition
        {
            get
            {
                float hidden = hiddenSize.x;
                if (m_Content == null || hidden <= 0f)
                    return 0f;
                return -m_Content.anchoredPosition.x / hidden;
            }
            set { SetNormalizedPosition(value, 0); }
        }

        /// <summary>0 = bottom, 1 = top.</summary>
        public float verticalNormalizedPosition
        {
            get
            {
                float hidden = hiddenSize.y;
                if (m_Content == null || hidden <= 0f)
                    return 1f;
                return 1f - m_Content.anchoredPosition.y / hidden;
            }
            set { SetNormalizedPosition(value, 1); }
        }

        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set
            {
                SetNormalizedPosition(value.x, 0);
                SetNormalizedPosition(value.y, 1);
            }
        }

        private void SetNormalizedPosition(float value, int axis)
        {
            if (m_Content == null)
                return;
            float hidden = axis == 0 ? hiddenSize.x : hiddenSize.y;
            Vector2 position = m_Content.anchoredPosition;
            if (axis == 0)
                position.x = -value * hidden;
            else
                position.y = (1f - value) * hidden;
            SetContentAnchoredPosition(position);
        }

        public void StopMovement()
        {
            m_Velocity = Vector2.zero;
        }

        /// <summary>Moves the content, kept inside the view unless the movement is unrestricted.</summary>
        protected virtual void SetContentAnchoredPosition(Vector2 position)
        {
            if (!m_Horizontal)
                position.x = m_Content.anchoredPosition.x;
            if (!m_Vertical)
                position.y = m_Content.anchoredPosition.y;
            if (m_MovementType != MovementType.Unrestricted)
            {
                Vector2 hidden = hiddenSize;
                position.x = Mathf.Clamp(position.x, -hidden.x, 0f);
                position.y = Mathf.Clamp(position.y, 0f, hidden.y);
            }
            if (position == m_Content.anchoredPosition)
                return;
            m_Content.anchoredPosition = position;
            UpdateScrollbars();
            m_OnValueChanged.Invoke(normalizedPosition);
        }

        private void UpdateScrollbars()
        {
            if (m_HorizontalScrollbar != null)
                m_HorizontalScrollbar.value = horizontalNormalizedPosition;
            if (m_VerticalScrollbar != null)
                m_VerticalScrollbar.value = verticalNormalizedPosition;
        }

        public virtual void OnInitializePotentialDrag(PointerEventData eventData)
        {
            m_Velocity = Vector2.zero;
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || m_Content == null)
                return;
            m_Dragging = true;
            m_PrevPosition = m_Content.anchoredPosition;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive())
                return;
            SetContentAnchoredPosition(m_Content.anchoredPosition + eventData.delta);
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
                return;
            m_Dragging = false;
        }

        public virtual void OnScroll(PointerEventData data)
        {
            if (!IsActive() || m_Content == null)
                return;
            Vector2 delta = data.scrollDelta;
            // Down is positive for scroll events, while in UI system up is positive.
            delta.y *= -1;
            SetContentAnchoredPosition(m_Content.anchoredPosition + delta * m_ScrollSensitivity);
        }

        protected virtual void LateUpdate()
        {
            if (m_Content == null)
                return;
            float deltaTime = Time.unscaledDeltaTime;
            if (m_Dragging)
            {
                // The velocity follows the drag, as Unity measures it each frame.
                if (deltaTime > 0f)
                {
                    Vector2 newVelocity = (m_Content.anchoredPosition - m_PrevPosition) / deltaTime;
                    m_Velocity = Vector2.Lerp(m_Velocity, newVelocity, deltaTime * 10);
                }
            }
            else if (m_Velocity != Vector2.zero)
            {
                if (!m_Inertia)
                {
                    m_Velocity = Vector2.zero;
                }
                else
                {
                    Vector2 before = m_Content.anchoredPosition;
                    SetContentAnchoredPosition(before + m_Velocity * deltaTime);
                    m_Velocity *= Mathf.Pow(m_DecelerationRate, deltaTime);
                    // Stops when slow, or when the content reached the end of the view.
                    if (m_Velocity.magnitude < 1 || m_Content.anchoredPosition == before)
                        m_Velocity = Vector2.zero;
                }
            }
            m_PrevPosition = m_Content.anchoredPosition;
        }
    }
}
