using UnityEngine;
using CalviNor.UIAnimation;

namespace CalviNor
{
    /// <summary>
    /// A frame with an arrow that stays on TargetTransform while enabled: the target's size, or the
    /// size given by SetSpecfiedSize, around the given pivot point of the target.
    /// </summary>
    public class HighlightButton : MonoBehaviour
    {
        [HideInInspector]
        public RectTransform TargetTransform;

        [SerializeField]
        private GameObject frame;

        [SerializeField]
        private UITweenPosition arrowAnimation;

        private bool useSpecifiedSize;
        private Vector2 specifiedSize;
        private Vector2 pivot = Vector2.one * 0.5f;

        void OnEnable()
        {
            frame.SetActive(true);
        }

        void OnDisable()
        {
            frame.SetActive(false);
        }

        public void SetSpecfiedSize(Vector2 size, Vector2 pivot)
        {
            useSpecifiedSize = true;
            specifiedSize = size;
            this.pivot = pivot;
        }

        /// <summary>
        /// Shows the arrow (or hides it) and starts its animation again.
        /// </summary>
        public void ResetArrowAnimation(bool showArrow)
        {
            arrowAnimation.gameObject.SetActive(showArrow);
            if (showArrow)
                arrowAnimation.Play(null);
        }

        void LateUpdate()
        {
            if (TargetTransform == null)
                return;
            RectTransform frameTransform = frame.rectTransform();
            frameTransform.pivot = pivot;
            frameTransform.position = TargetTransform.position;
            RectTransformUtil.SetSize(frameTransform, useSpecifiedSize ? specifiedSize : RectTransformUtil.GetSize(TargetTransform));
        }
    }
}
