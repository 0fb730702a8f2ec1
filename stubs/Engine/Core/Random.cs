// Unity engine stand-in (core): Random. Range(int, int) excludes max, Range(float, float) includes it.
namespace UnityEngine
{
    public static class Random
    {
        /// <summary>
        /// The seed of this generator can't be set, unlike Unity's Random.InitState.
        /// </summary>
        static readonly System.Random s_Generator = new System.Random();

        public static int Range(int min, int max) { return max <= min ? min : s_Generator.Next(min, max); }

        public static float Range(float min, float max) { return min + (float)s_Generator.NextDouble() * (max - min); }

        public static Vector2 insideUnitCircle
        {
            get
            {
                double angle = s_Generator.NextDouble() * System.Math.PI * 2;
                double radius = System.Math.Sqrt(s_Generator.NextDouble());
                return new Vector2((float)(System.Math.Cos(angle) * radius), (float)(System.Math.Sin(angle) * radius));
            }
        }
    }
}
