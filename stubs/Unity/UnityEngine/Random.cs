// Stand-in for UnityEngine.Random (Unity engine): seeded pseudo-random numbers.
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static System.Random s_Random = new System.Random();
        private static int s_Seed;

        public static int seed
        {
            get => s_Seed;
            set
            {
                s_Seed = value;
                s_Random = new System.Random(value);
            }
        }

        public static float value => (float)s_Random.NextDouble();

        /// <summary>Float range: min and max inclusive.</summary>
        public static float Range(float min, float max) => min + (float)s_Random.NextDouble() * (max - min);

        /// <summary>Int range: min inclusive, max exclusive (returns min when max &lt;= min).</summary>
        public static int Range(int min, int max) => max <= min ? min : s_Random.Next(min, max);

        public static void InitState(int seed) => Random.seed = seed;

        public static Vector2 insideUnitCircle
        {
            get
            {
                double angle = s_Random.NextDouble() * Math.PI * 2;
                float r = (float)Math.Sqrt(s_Random.NextDouble());
                return new Vector2((float)Math.Cos(angle) * r, (float)Math.Sin(angle) * r);
            }
        }
    }
}
