/*
 * Raises a static tick event once per second of elapsed time. By default that time follows the
 * scaled Time.deltaTime, and with ignoreTimescale set it follows real time instead. Update feeds
 * each frame's elapsed time to UpdateTime. While enabled, each instance subscribes its two virtual
 * hooks to the shared event.
 */
using UnityEngine;

namespace CalviNor
{
    public class InGameTimer : Singleton<InGameTimer>
    {
        public const float TimerUpdateFrequency = 1; //per second

        public static event TimeUpdate TimeUpdateEvent;

        [SerializeField]
        private bool ignoreTimescale;
        private float lastRealTime;
        private float lastUpdateTime;
        /// <summary>
        /// Running total of elapsed time. Start seeds it from realtimeSinceStartup so that it is
        /// compared against lastUpdateTime on the same clock.
        /// </summary>
        private float timeCount; // time tmp for update events;

        public static int CurrentTime
        {
            // Whole seconds elapsed since the Unix epoch, read from the UTC clock and truncated to
            // int.
            get { return (int)(System.DateTime.UtcNow - new System.DateTime(1970, 1, 1)).TotalSeconds; }
        }

        // Use this for initialization
        void Start()
        {
            lastRealTime = Time.realtimeSinceStartup;
            lastUpdateTime = lastRealTime;
            timeCount = lastRealTime;
        }

        void OnEnable()
        {
            TimeUpdateEvent += UpdatePerSecond;
            TimeUpdateEvent += UpdateInLowFrequency;
        }

        void OnDisable()
        {
            TimeUpdateEvent -= UpdatePerSecond;
            TimeUpdateEvent -= UpdateInLowFrequency;
        }

        // Update is called once per frame
        void Update()
        {
            float deltaTime = Time.deltaTime;
            if (ignoreTimescale)
            {
                deltaTime = Time.realtimeSinceStartup - lastRealTime;
                lastRealTime = Time.realtimeSinceStartup;
            }
            UpdateTime(deltaTime);
        }

        protected virtual void UpdateTime(float deltaTime)
        {
            timeCount += deltaTime;
            // At most one tick fires per frame, and lastUpdateTime moves on by one second rather
            // than jumping to timeCount, so a long frame is caught up over later frames. For
            // example, with a start at 3.2, a 2.5 s frame brings timeCount to 5.7; one tick fires
            // and lastUpdateTime becomes 4.2, so the next frame fires again.
            if (timeCount >= lastUpdateTime + TimerUpdateFrequency)
            {
                if (TimeUpdateEvent != null)
                    TimeUpdateEvent(TimerUpdateFrequency);
                lastUpdateTime++;
            }
        }

        protected virtual void UpdatePerSecond(float deltaTime) { }
        protected virtual void UpdateInLowFrequency(float deltaTime) { }
    }
}
