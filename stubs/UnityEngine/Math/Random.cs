// Stands in for UnityEngine.Random: one seedable generator (Range(int, int) excludes max,
// Range(float, float) includes both ends, value is in [0, 1]).
using System;

namespace UnityEngine
{
    public static class Random
    {
        static System.Random s_rng = new System.Random();
        static int s_seed;

        public static void InitState(int seed)
        {
            s_seed = seed;
            s_rng = new System.Random(seed);
        }

        public static float value { get { return (float)(s_rng.Next(0, 16777217) / 16777216.0); } }

        public static int Range(int min, int max)
        {
            if (min == max) return min;
            if (min < max) return s_rng.Next(min, max);
            // Unity: with min > max the result lies in (max, min].
            return max + 1 + s_rng.Next(0, min - max);
        }

        public static float Range(float min, float max) { return min + (max - min) * value; }

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (v.sqrMagnitude <= 1f) return v;
                }
            }
        }
    }
}
