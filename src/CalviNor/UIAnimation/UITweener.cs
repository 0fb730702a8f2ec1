using UnityEngine;

namespace CalviNor.UIAnimation
{
    /// <summary>
    /// Moves a value between two states over duration seconds: factor 0 is the "from" state and 1
    /// the "to" state. Play starts again from "from"; PlayForward and PlayReverse go on from where
    /// the tween stands. The callback given runs once the end is reached.
    /// </summary>
    public abstract class UITweener : MonoBehaviour
    {
        [SerializeField]
        protected float duration = 0.3f;

        private float factor;
        private int direction;
        private MethodVoid callback;

        public void Play()
        {
            Play(null);
        }

        public void Play(MethodVoid callback)
        {
            factor = 0f;
            PlayTowards(1, callback);
        }

        public void PlayForward()
        {
            PlayTowards(1, null);
        }

        public void PlayBackward(MethodVoid callback)
        {
            PlayTowards(-1, callback);
        }

        public void PlayReverse()
        {
            PlayTowards(-1, null);
        }

        private void PlayTowards(int towards, MethodVoid onFinished)
        {
            direction = towards;
            callback = onFinished;
            Sample(factor);
        }

        protected virtual void Update()
        {
            if (direction == 0)
                return;

            factor = duration > 0f ? factor + direction * Time.deltaTime / duration : (direction > 0 ? 1f : 0f);
            if (factor >= 1f || factor <= 0f)
            {
                factor = Mathf.Clamp01(factor);
                direction = 0;
            }
            Sample(factor);

            if (direction == 0 && callback != null)
            {
                // Cleared before it runs, so a callback may start the tween again.
                MethodVoid finished = callback;
                callback = null;
                finished();
            }
        }

        /// <summary>
        /// Applies the state at factor (0 = from, 1 = to).
        /// </summary>
        protected abstract void Sample(float factor);
    }
}
