// Stand-in for Unity's UnityEngine.UI ScrollRect: a drag moves the content inside the view (no inertia)
// and onValueChanged reports the normalized position; content is taken as anchored at the view's top-left.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IDragHandler
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();

        /// <summary>Units per second the content moved in the last drag.</summary>
        public Vector2 velocity { get; set; }

        public void OnDrag(PointerEventData eventData)
        {
            if (!IsActive() || content == null)
                return;
            RectTransform view = viewport != null ? viewport : GetComponent<RectTransform>();
            Vector2 hidden = new Vector2(Mathf.Max(0f, content.rect.width - view.rect.width), Mathf.Max(0f, content.rect.height - view.rect.height));
            Vector2 position = content.anchoredPosition + eventData.delta;
            position = new Vector2(Mathf.Clamp(position.x, -hidden.x, 0f), Mathf.Clamp(position.y, 0f, hidden.y));
            velocity = Time.deltaTime > 0f ? (position - content.anchoredPosition) / Time.deltaTime : Vector2.zero;
            if (position == content.anchoredPosition)
                return;
            content.anchoredPosition = position;
            Vector2 normalized = new Vector2(hidden.x > 0f ? -position.x / hidden.x : 0f, hidden.y > 0f ? 1f - position.y / hidden.y : 1f);
            onValueChanged.Invoke(normalized);
        }
    }
}
