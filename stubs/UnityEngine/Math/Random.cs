// Stand-in for UnityEngine's Random (engine not available here): a seeded, deterministic generator.
namespace UnityEngine
{
    public static class Random
    {
        private const int DefaultSeed = 12345;
        private static uint s0, s1, s2, s3;

        static Random() { InitState(DefaultSeed); }

        // Set by tests: the game seeds from room names, whose string hash .NET randomises per process.
        public static int? pinnedSeed;

        public static void InitState(int seed)
        {
            if (pinnedSeed.HasValue) seed = pinnedSeed.Value;
            // splitmix32 spreads the seed over the xorshift128 state.
            uint z = (uint)seed;
            s0 = Mix(ref z); s1 = Mix(ref z); s2 = Mix(ref z); s3 = Mix(ref z);
            if ((s0 | s1 | s2 | s3) == 0) s0 = 1;
        }

        // Engine.Reset: back to the start-up seed.
        internal static void Reset() { InitState(DefaultSeed); }

        private static uint Mix(ref uint z)
        {
            z += 0x9E3779B9u;
            uint r = z;
            r = (r ^ (r >> 16)) * 0x85EBCA6Bu;
            r = (r ^ (r >> 13)) * 0xC2B2AE35u;
            return r ^ (r >> 16);
        }

        private static uint Next()
        {
            uint t = s0 ^ (s0 << 11);
            s0 = s1; s1 = s2; s2 = s3;
            s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
            return s3;
        }

        // 0..1 inclusive, as Unity's.
        private static float Value() { return (Next() >> 8) / 16777215f; }

        // min inclusive, max inclusive.
        public static float Range(float min, float max) { return min + (max - min) * Value(); }

        // min inclusive, max exclusive; min when max <= min.
        public static int Range(int min, int max)
        {
            if (max <= min) return min;
            return min + (int)(Next() % (uint)(max - min));
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                float angle = Value() * 2f * Mathf.PI;
                float r = Mathf.Sqrt(Value());
                return new Vector2(Mathf.Cos(angle) * r, Mathf.Sin(angle) * r);
            }
        }
    }
}
