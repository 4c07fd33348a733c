using Microsoft.Xna.Framework;
using DordeRel.Common;

namespace DordeRel.Graphics.Particles
{
    /// <summary>
    /// A particle that fades out of view over time
    /// </summary>
    public class ParticleAlpha : ParticleBase
    {

        /// <summary>
        /// A boolean value to determine whether the particle fades.
        /// </summary>
        public bool AlphaFade;

        public Vector3 Speed = Vector3.Zero;

        public float StartAlpha = 1f;
        protected bool justStarted = true;

        /// <summary>
        /// The constructor. Sets the velocity of the particle, the texture, and the life span.
        /// </summary>
        /// <param name="position">where the particle is to be located</param>
        /// <param name="speed">how fast it should travel (per second)</param>
        /// <param name="texture">the index of the texture to use</param>
        /// <param name="lifeSpan">how many seconds this particle will last</param>
        /// <param name="scale">the scale of the particle</param>
        public ParticleAlpha(Vector3 position, Vector3 speed, int texture, float lifeSpan,
            Vector2 scale, Vector2 offset)
            : base(position, ParticleType.Additive, scale, texture, lifeSpan, offset)
        {
            Speed = speed;
            timeUsed = 0;
            AlphaFade = true;
            Alpha = 1;
        }

        /// <summary>
        /// updates the particle
        /// </summary>
        /// <param name="zTime"></param>
        public override bool Update(ZGameTime zTime)
        {
            // The first Update neither ages nor moves the particle, so the first frame shows it at
            // its spawn point.
            if(!justStarted)
            {
            timeUsed += zTime.F;
 
            Position += Speed * zTime.F;
            }
            else
            {
                justStarted = false;
            }
            // Alpha falls in a straight line from StartAlpha to 0 over LifeSpan; StartAlpha 1,
            // LifeSpan 2 and timeUsed 0.5 give 0.75. The clamp keeps it at 0 after LifeSpan.
            if(AlphaFade) Alpha = ZMath.KeepInsideBounds(StartAlpha * (LifeSpan - timeUsed) / LifeSpan, 0, 1);
            // The return value is true while the particle is still alive.
            return !HasExpired;
        }
    }
}
