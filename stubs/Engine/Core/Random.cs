// Unity engine stand-in (core): Random. Range(int, int) excludes max, Range(float, float) includes it.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random generator = new System.Random();

        public static void InitState(int seed) { generator = new System.Random(seed); }

        public static int seed { set { InitState(value); } }

        public static float value { get { return (float)generator.NextDouble(); } }

        public static int Range(int min, int max)
        {
            if (max <= min) return min;
            return generator.Next(min, max);
        }

        public static float Range(float min, float max)
        {
            return min + (float)generator.NextDouble() * (max - min);
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                double angle = generator.NextDouble() * System.Math.PI * 2;
                double radius = System.Math.Sqrt(generator.NextDouble());
                return new Vector2((float)(System.Math.Cos(angle) * radius), (float)(System.Math.Sin(angle) * radius));
            }
        }

        public static Vector3 insideUnitSphere
        {
            get { return onUnitSphere * (float)System.Math.Pow(generator.NextDouble(), 1.0 / 3.0); }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                double z = generator.NextDouble() * 2 - 1;
                double angle = generator.NextDouble() * System.Math.PI * 2;
                double r = System.Math.Sqrt(1 - z * z);
                return new Vector3((float)(r * System.Math.Cos(angle)), (float)(r * System.Math.Sin(angle)), (float)z);
            }
        }

        public static Quaternion rotation
        {
            get { return Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f)); }
        }
    }
}
