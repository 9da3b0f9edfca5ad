// Stand-in for Unity: UnityEngine.Random, the seeded random generator. Only the members the game calls; values are computed for real.
using System;

namespace UnityEngine
{
    // Unity's generator: xorshift128, seeded as x = seed, y = x * 1812433253 + 1, and so on.
    // Before any InitState it starts from a fixed seed, so runs repeat.
    public static class Random
    {
        internal const int DefaultSeed = 12345;
        static uint s_x, s_y, s_z, s_w;
        static int s_seed;

        static Random() { InitState(DefaultSeed); }

        public static void InitState(int seed) {
            s_seed = seed;
            s_x = (uint)seed;
            s_y = s_x * 1812433253u + 1u;
            s_z = s_y * 1812433253u + 1u;
            s_w = s_z * 1812433253u + 1u;
        }

        public static int seed { get { return s_seed; } set { InitState(value); } }

        static uint NextUInt() {
            uint t = s_x ^ (s_x << 11);
            s_x = s_y; s_y = s_z; s_z = s_w;
            s_w = (s_w ^ (s_w >> 19)) ^ (t ^ (t >> 8));
            return s_w;
        }
        // 23 low bits over 2^23 - 1: a float in [0, 1], both ends included.
        static float NextFloat() { return (NextUInt() & 0x007FFFFFu) * (1f / 8388607f); }

        public static float value { get { return NextFloat(); } }

        // Max inclusive. Unity's form: t * min + (1 - t) * max.
        public static float Range(float min, float max) {
            float t = NextFloat();
            return t * min + (1f - t) * max;
        }
        // Max exclusive; min when equal; for max < min a value in (max, min].
        public static int Range(int min, int max) {
            if (min < max) return (int)(min + NextUInt() % (uint)(max - min));
            if (min > max) return (int)(min - NextUInt() % (uint)(min - max));
            return min;
        }

        public static Vector2 insideUnitCircle {
            get {
                float angle = Range(0f, 2f * MathF.PI);
                float radius = MathF.Sqrt(Range(0f, 1f));
                return new Vector2(radius * MathF.Cos(angle), radius * MathF.Sin(angle));
            }
        }
        public static Vector3 onUnitSphere {
            get {
                float z = Range(-1f, 1f);
                float angle = Range(0f, 2f * MathF.PI);
                float r = MathF.Sqrt(1f - z * z);
                return new Vector3(r * MathF.Cos(angle), r * MathF.Sin(angle), z);
            }
        }
    }
}
