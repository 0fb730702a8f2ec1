/*
 * UITweener advances the factor each frame and calls Sample, which sets the scale between the two
 * vectors.
 */
using UnityEngine;

namespace CalviNor.UIAnimation
{
    /// <summary>
    /// Tweens the object's local scale.
    /// </summary>
    public class UITweenScale : UITweener
    {
        /// <summary>
        /// Both ends default to one, so an unset tween keeps the normal scale.
        /// </summary>
        public Vector3 from = Vector3.one;
        public Vector3 to = Vector3.one;

        protected override void Sample(float factor)
        {
            transform.localScale = Vector3.Lerp(from, to, factor);
        }
    }
}
