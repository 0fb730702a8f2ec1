/*
 * UITweener supplies a factor from 0 to 1 each frame, and Sample turns it into a point between
 * from and to.
 */
using UnityEngine;

namespace CalviNor.UIAnimation
{
    /// <summary>
    /// Tweens the object's local position.
    /// </summary>
    public class UITweenPosition : UITweener
    {
        public Vector3 from;
        public Vector3 to;

        protected override void Sample(float factor)
        {
            // Vector3.Lerp clamps the factor, so factor 0.5 from (0,0,0) to (10,0,0) gives
            // (5,0,0).
            transform.localPosition = Vector3.Lerp(from, to, factor);
        }
    }
}
