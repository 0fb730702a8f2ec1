using UnityEngine;
using UnityEngine.UI;

namespace CalviNor.UIAnimation
{
    /// <summary>
    /// Tweens the color of the Graphic (Image, Text) on the object.
    /// </summary>
    public class UITweenColor : UITweener
    {
        public Color from = Color.white;
        public Color to = Color.white;

        private Graphic target;

        protected override void Sample(float factor)
        {
            if (target == null)
                target = GetComponent<Graphic>();
            if (target != null)
                target.color = Color.Lerp(from, to, factor);
        }
    }
}
