using System;
using Microsoft.Xna.Framework;

namespace DordeRel.Common
{
    /// <summary>
    /// Game time as the game objects read it: elapsed and total time in seconds.
    /// </summary>
    public class ZGameTime
    {
        public TimeSpan TotalTime { get; private set; }
        public TimeSpan ElapsedTime { get; private set; }

        /// <summary>
        /// Elapsed seconds since the last update.
        /// </summary>
        public float F { get; private set; }

        /// <summary>
        /// Total seconds.
        /// </summary>
        public float TotalF { get; private set; }

        public ZGameTime(GameTime gameTime)
            : this(gameTime.TotalGameTime.Ticks, gameTime.ElapsedGameTime.Ticks)
        { }

        public ZGameTime(long totalTicks, long elapsedTicks)
        {
            TotalTime = new TimeSpan(totalTicks);
            ElapsedTime = new TimeSpan(elapsedTicks);
            F = (float)ElapsedTime.TotalSeconds;
            TotalF = (float)TotalTime.TotalSeconds;
        }
    }
}
