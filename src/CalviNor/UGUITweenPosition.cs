using UnityEngine;
using CalviNor.UIAnimation;

namespace CalviNor
{
    /// <summary>
    /// Tweens a RectTransform's anchored position (a plain Transform's local position).
    /// </summary>
    public class UGUITweenPosition : UITweener
    {
        public Vector3 from;
        public Vector3 to;

        protected override void Sample(float factor)
        {
            transform.SetCorrectPosition(Vector3.Lerp(from, to, factor));
        }
    }
}
