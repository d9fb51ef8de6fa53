// Stand-in for the engine's UnityEngine.Random (seedable pseudo-random numbers).
using System;

namespace UnityEngine
{
    public static class Random
    {
        /// <summary>
        /// One unseeded generator is shared by every call. The engine's generator can be seeded
        /// through InitState, and its state can be saved and restored, which this stub cannot do.
        /// </summary>
        static readonly System.Random rng = new System.Random();

        // Float range is inclusive of both ends; int range excludes max (as in the engine).
        public static float Range(float minInclusive, float maxInclusive) =>
            minInclusive + (float)rng.NextDouble() * (maxInclusive - minInclusive);

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive <= minInclusive) return minInclusive;
            return rng.Next(minInclusive, maxExclusive);
        }

        public static float value => (float)rng.NextDouble();

        public static Vector2 insideUnitCircle
        {
            get
            {
                double a = rng.NextDouble() * Math.PI * 2, r = Math.Sqrt(rng.NextDouble());
                return new Vector2((float)(Math.Cos(a) * r), (float)(Math.Sin(a) * r));
            }
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                Vector3 v;
                do v = new Vector3(value * 2f - 1f, value * 2f - 1f, value * 2f - 1f);
                while (v.sqrMagnitude > 1f);
                return v;
            }
        }

        public static Quaternion rotationUniform
        {
            get
            {
                double u1 = rng.NextDouble(), u2 = rng.NextDouble() * Math.PI * 2, u3 = rng.NextDouble() * Math.PI * 2;
                double a = Math.Sqrt(1 - u1), b = Math.Sqrt(u1);
                return new Quaternion((float)(a * Math.Sin(u2)), (float)(a * Math.Cos(u2)), (float)(b * Math.Sin(u3)), (float)(b * Math.Cos(u3)));
            }
        }

        public static Quaternion rotation => rotationUniform;

        public static Color ColorHSV() => Color.HSVToRGB(value, value, value);
    }
}
