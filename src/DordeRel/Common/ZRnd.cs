using System;
using Microsoft.Xna.Framework;

namespace DordeRel.Common
{
    /// <summary>
    /// The game's random numbers: I drives gameplay and is seeded for each stage so that
    /// replays repeat; G is for cosmetic effects only.
    /// </summary>
    public class ZRnd
    {
        public static ZRnd I = new ZRnd(Environment.TickCount);
        public static ZRnd G = new ZRnd(Environment.TickCount + 1);

        private readonly Random random;

        public ZRnd(int seed)
        {
            random = new Random(seed);
        }

        /// <summary>
        /// Restarts the gameplay generator from the seed.
        /// </summary>
        public static void StartRandom(int seed)
        {
            I = new ZRnd(seed);
        }

        public float NextFloat()
        {
            return (float)random.NextDouble();
        }

        public float NextFloatBetween(float min, float max)
        {
            return min + NextFloat() * (max - min);
        }

        /// <summary>
        /// A whole number from min to max, max excluded.
        /// </summary>
        public int NextInt(int min, int max)
        {
            return random.Next(min, max);
        }

        /// <summary>
        /// A number from -1 to 1.
        /// </summary>
        public float NextSignedFloat()
        {
            return NextFloat() * 2f - 1f;
        }

        public float NextAngle()
        {
            return NextFloat() * MathHelper.TwoPi;
        }

        /// <summary>
        /// A random direction of length one.
        /// </summary>
        public Vector3 NextNormalVector()
        {
            Vector3 v = new Vector3(NextSignedFloat(), NextSignedFloat(), NextSignedFloat());
            if (v == Vector3.Zero)
                return Vector3.Up;
            return Vector3.Normalize(v);
        }
    }
}
