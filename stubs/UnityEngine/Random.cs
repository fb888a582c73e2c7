// Stands in for the engine's UnityEngine.Random (one seedable generator).
using System;

namespace UnityEngine
{
    /// <summary>Random numbers from one shared, seedable generator.</summary>
    public static class Random
    {
        private static int s_Seed = Environment.TickCount;
        private static System.Random s_Generator = new System.Random(s_Seed);

        /// <summary>The seed; setting it restarts the sequence.</summary>
        public static int seed
        {
            get { return s_Seed; }
            set
            {
                s_Seed = value;
                s_Generator = new System.Random(value);
            }
        }

        /// <summary>A float in [0, 1], both ends included.</summary>
        public static float value
        {
            get { return (float)(s_Generator.Next(0, 16777217) / 16777216.0); }
        }

        /// <summary>A float in [min, max], both ends included.</summary>
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        /// <summary>An int in [min, max): max excluded (min when they are equal).</summary>
        public static int Range(int min, int max)
        {
            if (max > min)
            {
                return min + (int)(s_Generator.NextDouble() * ((long)max - min));
            }
            if (max < min)
            {
                // The engine returns (max, min] when the bounds are swapped.
                return min - (int)(s_Generator.NextDouble() * ((long)min - max));
            }
            return min;
        }

        /// <summary>A random point inside the unit sphere.</summary>
        public static Vector3 insideUnitSphere
        {
            get
            {
                float radius = (float)Math.Pow(value, 1.0 / 3.0);
                return onUnitSphere * radius;
            }
        }

        /// <summary>A random point on the unit sphere.</summary>
        public static Vector3 onUnitSphere
        {
            get
            {
                float z = Range(-1f, 1f);
                float angle = Range(0f, 2f * Mathf.PI);
                float r = (float)Math.Sqrt(Math.Max(0f, 1f - z * z));
                return new Vector3(r * (float)Math.Cos(angle), r * (float)Math.Sin(angle), z);
            }
        }

        /// <summary>A random point inside the unit circle.</summary>
        public static Vector2 insideUnitCircle
        {
            get
            {
                float radius = (float)Math.Sqrt(value);
                float angle = Range(0f, 2f * Mathf.PI);
                return new Vector2(radius * (float)Math.Cos(angle), radius * (float)Math.Sin(angle));
            }
        }
    }
}
