// Unity engine stand-in (core): Time, simulated: it moves only when EngineLoop runs a frame.
namespace UnityEngine
{
    public static class Time
    {
        static double s_Time;

        public static float deltaTime { get; private set; }
        public static float time { get { return (float)s_Time; } }
        public static float realtimeSinceStartup { get { return (float)s_Time; } }
        internal static int frameCount { get; private set; }

        // The sum is kept in double so that hours of small frames do not drift.
        internal static void Advance(float dt)
        {
            frameCount++;
            deltaTime = dt;
            s_Time += dt;
        }
    }
}
