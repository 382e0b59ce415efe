// Stand-in for UnityEngine.Random: one seedable generator (Random.InitState) for the whole game.
using System;

namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random();
        public static void InitState(int seed) => rng = new System.Random(seed);
        // 0..1 inclusive of both ends.
        public static float value => rng.Next(0, 16777217) / 16777216f;
        public static float Range(float min, float max) => min + (max - min) * value;
        public static int Range(int min, int max) => max > min ? rng.Next(min, max) : max < min ? max + 1 + rng.Next(0, min - max) : min;
        public static Vector3 insideUnitSphere
        {
            get { Vector3 v; do v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); while (v.sqrMagnitude > 1); return v; }
        }
        public static Vector2 insideUnitCircle
        {
            get { Vector2 v; do v = new Vector2(Range(-1f, 1f), Range(-1f, 1f)); while (v.x * v.x + v.y * v.y > 1); return v; }
        }
        // Uniformly distributed rotation.
        public static Quaternion rotation
        {
            get
            {
                double u = value, a = 2 * Math.PI * value, b = 2 * Math.PI * value, s = Math.Sqrt(1 - u), t = Math.Sqrt(u);
                return new Quaternion((float)(s * Math.Sin(a)), (float)(s * Math.Cos(a)), (float)(t * Math.Sin(b)), (float)(t * Math.Cos(b)));
            }
        }
    }
}
