// Stand-in for UnityEngine.Random (Unity engine): one seedable System.Random behind Unity's static calls.
using System;

namespace UnityEngine
{
    public static class Random
    {
        static System.Random s_random = new System.Random();

        /// <summary>Restarts the sequence: the same seed gives the same values.</summary>
        public static void InitState(int seed)
        {
            s_random = new System.Random(seed);
        }

        /// <summary>A float in [0, 1], both ends included.</summary>
        public static float value => s_random.Next(0, (1 << 24) + 1) / (float)(1 << 24);

        /// <summary>An int in [min, max): max is excluded; min is returned when they are equal.</summary>
        public static int Range(int min, int max)
        {
            if (min == max)
            {
                return min;
            }
            return (int)(min + s_random.NextInt64((long)max - min));
        }

        /// <summary>A float in [min, max], both ends included.</summary>
        public static float Range(float min, float max) => min + (max - min) * value;

        /// <summary>A random point inside or on a circle of radius 1.</summary>
        public static Vector2 insideUnitCircle
        {
            get
            {
                double angle = s_random.NextDouble() * 2.0 * Math.PI;
                double r = Math.Sqrt(value);
                return new Vector2((float)(Math.Cos(angle) * r), (float)(Math.Sin(angle) * r));
            }
        }
    }
}
