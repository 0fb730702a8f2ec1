// Unity engine stand-in (core): Time, simulated: it moves only when EngineLoop runs a frame.
namespace UnityEngine
{
    public static class Time
    {
        static float s_TimeScale = 1f;
        // Sums kept in double so that hours of small frames do not drift.
        static double s_Time;
        static double s_UnscaledTime;
        static double s_LevelLoadTime;

        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get { return (float)s_Time; } }
        public static float unscaledTime { get { return (float)s_UnscaledTime; } }
        public static float timeSinceLevelLoad { get { return (float)(s_Time - s_LevelLoadTime); } }
        public static float realtimeSinceStartup { get { return (float)s_UnscaledTime; } }
        public static int frameCount { get; private set; }
        public static float fixedDeltaTime { get; set; }
        public static float fixedTime { get { return time; } }
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float maximumDeltaTime { get; set; }

        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = value < 0f ? 0f : value; }
        }

        static Time()
        {
            fixedDeltaTime = 0.02f;
            maximumDeltaTime = 0.3333333f;
        }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            deltaTime = dt * s_TimeScale;
            s_UnscaledTime += dt;
            s_Time += (double)dt * s_TimeScale;
        }

        internal static void LevelLoaded() { s_LevelLoadTime = s_Time; }
    }
}
