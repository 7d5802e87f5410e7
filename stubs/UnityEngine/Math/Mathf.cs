// Stand-in for UnityEngine.Mathf (Unity engine): float math helpers, with a deterministic 2D gradient noise for PerlinNoise.
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public const float Infinity = float.PositiveInfinity;

        public const float Deg2Rad = PI / 180f;
        public const float Rad2Deg = 180f / PI;

        public static float Abs(float f) => Math.Abs(f);
        public static int Abs(int value) => Math.Abs(value);
        public static float Max(float a, float b) => a > b ? a : b;
        public static int Max(int a, int b) => a > b ? a : b;
        public static float Min(float a, float b) => a < b ? a : b;
        public static int Min(int a, int b) => a < b ? a : b;

        /// <summary>1 for zero or positive, -1 for negative.</summary>
        public static float Sign(float f) => f >= 0f ? 1f : -1f;

        public static float Pow(float f, float p) => (float)Math.Pow(f, p);

        public static float Log(float f, float p) => (float)Math.Log(f, p);

        public static float Tan(float f) => (float)Math.Tan(f);

        // Unity rounds halves to the even number, as Math.Round does.
        public static int RoundToInt(float f) => (int)Math.Round(f);

        public static int FloorToInt(float f) => (int)Math.Floor(f);

        public static int CeilToInt(float f) => (int)Math.Ceiling(f);

        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
        public static float Clamp01(float value) => value < 0f ? 0f : value > 1f ? 1f : value;

        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
        public static float LerpUnclamped(float a, float b, float t) => a + (b - a) * t;

        /// <summary>2D gradient noise in [0, 1]; 0.5 on integer points; the same inputs always give the same value.</summary>
        public static float PerlinNoise(float x, float y)
        {
            int x0 = (int)Math.Floor(x);
            int y0 = (int)Math.Floor(y);
            float fx = x - x0;
            float fy = y - y0;
            float n00 = Gradient(x0, y0, fx, fy);
            float n10 = Gradient(x0 + 1, y0, fx - 1f, fy);
            float n01 = Gradient(x0, y0 + 1, fx, fy - 1f);
            float n11 = Gradient(x0 + 1, y0 + 1, fx - 1f, fy - 1f);
            float u = Fade(fx);
            float v = Fade(fy);
            float n = LerpUnclamped(LerpUnclamped(n00, n10, u), LerpUnclamped(n01, n11, u), v);
            // With unit gradients n lies in [-sqrt(1/2), sqrt(1/2)].
            return Clamp01(0.5f + n * 0.70710678f);
        }

        static float Fade(float t) => t * t * t * (t * (t * 6f - 15f) + 10f);

        // Dot product of (dx, dy) with one of 8 unit gradients picked by a hash of the lattice point.
        static float Gradient(int ix, int iy, float dx, float dy)
        {
            uint h = (uint)ix * 0x8DA6B343u ^ (uint)iy * 0xD8163841u;
            h ^= h >> 15;
            h *= 0x2C1B3C6Du;
            h ^= h >> 12;
            h *= 0x297A2D39u;
            h ^= h >> 15;
            const float d = 0.70710678f;
            switch (h & 7)
            {
                case 0: return dx;
                case 1: return -dx;
                case 2: return dy;
                case 3: return -dy;
                case 4: return (dx + dy) * d;
                case 5: return (dx - dy) * d;
                case 6: return (-dx + dy) * d;
                default: return (-dx - dy) * d;
            }
        }
    }
}
