using System;
using Microsoft.Xna.Framework;

namespace DordeRel.Common
{
    /// <summary>
    /// Math helpers shared by the game.
    /// </summary>
    public static class ZMath
    {
        public static int KeepInsideBounds(this int value, int min, int max)
        {
            return Math.Max(min, Math.Min(max, value));
        }

        public static float KeepInsideBounds(this float value, float min, float max)
        {
            return Math.Max(min, Math.Min(max, value));
        }

        public static double KeepInsideBounds(this double value, double min, double max)
        {
            return Math.Max(min, Math.Min(max, value));
        }

        /// <summary>
        /// Clamps each component into the box spanned by a and b, in either order.
        /// </summary>
        public static Vector3 KeepInsideBounds(this Vector3 value, Vector3 a, Vector3 b)
        {
            return Vector3.Clamp(value, Vector3.Min(a, b), Vector3.Max(a, b));
        }

        public static int Round(float value)
        {
            return (int)Math.Round(value);
        }

        /// <summary>
        /// Interpolates from a to b along a half cosine wave: slow at both ends.
        /// </summary>
        public static float SinLerp(float a, float b, float amount)
        {
            float t = KeepInsideBounds(amount, 0f, 1f);
            return a + (b - a) * (1f - (float)Math.Cos(t * Math.PI)) / 2f;
        }

        /// <summary>
        /// Interpolates from a to b along a quarter sine wave: fast at the start, slow at the end.
        /// </summary>
        public static float HalfSinLerp(float a, float b, float amount)
        {
            float t = KeepInsideBounds(amount, 0f, 1f);
            return a + (b - a) * (float)Math.Sin(t * MathHelper.PiOver2);
        }

        /// <summary>
        /// The amount at which HalfSinLerp(a, b, amount) gives value.
        /// </summary>
        public static float InverseHalfSinLerp(float a, float b, float value)
        {
            if (b == a)
                return 0f;
            float t = KeepInsideBounds((value - a) / (b - a), 0f, 1f);
            return (float)Math.Asin(t) / MathHelper.PiOver2;
        }

        /// <summary>
        /// The amount at which a linear interpolation from a to b gives value.
        /// </summary>
        public static float InverseLerp(float value, float a, float b)
        {
            if (b == a)
                return 0f;
            return (value - a) / (b - a);
        }

        /// <summary>
        /// The positive root t of a*t^2 + b*t + c = 0.
        /// </summary>
        public static float QuadraticEquationPositive(float a, float b, float c)
        {
            if (a == 0)
                return b == 0 ? 0 : Math.Abs(c / b);
            float root = (float)Math.Sqrt(Math.Max(0, b * b - 4 * a * c));
            float t1 = (-b + root) / (2 * a);
            float t2 = (-b - root) / (2 * a);
            return Math.Max(t1, t2);
        }

        /// <summary>
        /// Whether the sphere is at least partly inside the frustum.
        /// </summary>
        public static bool FastFrustumIntersectTest(BoundingFrustum frustum, BoundingSphere sphere)
        {
            return frustum.Contains(sphere) != ContainmentType.Disjoint;
        }

        /// <summary>
        /// The direction of the index-th point of a spiral on the game plane (golden angle apart).
        /// </summary>
        public static Vector3 SpiralingVector(int index)
        {
            double angle = index * 2.39996322972865332;
            return new Vector3((float)Math.Cos(angle), 0, (float)Math.Sin(angle));
        }

        public static TimeSpan TimeMultiply(TimeSpan time, float multiplier)
        {
            return new TimeSpan((long)(time.Ticks * (double)multiplier));
        }
    }
}
