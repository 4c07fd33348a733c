using Microsoft.Xna.Framework;
using DordeRel.Common;

namespace DordeRel.Graphics.Particles
{
    /// <summary>
    /// A particle that both fades out and scales over time
    /// </summary>
    public class ParticleDownScaling : ParticleDelayedColored
    {
        /// <summary>
        /// How much bigger the scaled point will be then the original
        /// </summary>
        private readonly float scalingPercentage;
  
        /// <summary>
        /// the beginning scale of the start
        /// </summary>
        private Vector2 startScale;

        public ParticleDownScaling(float scalingPercentage, Vector3 position, Vector3 speed, int textureName, float lifeSpan,
                                   float timeSpent, Vector2 scale, Color startColor, Color endColor, Vector2 offset): base (position, speed, textureName, lifeSpan,
                                   timeSpent, scale, startColor, endColor, offset)
        {
            this.scalingPercentage = scalingPercentage;
            this.startScale = scale;
        }

        public override bool Update(ZGameTime zTime)
        {
            // Scale shrinks in a straight line from startScale to (1 - scalingPercentage) *
            // startScale; 0.6 with a start of 10 goes from 10 down to 4. It runs before
            // base.Update, so it uses the time from the previous tick.
            Scale = ((LifeSpan - timeUsed) / LifeSpan) * startScale * scalingPercentage + (1 - scalingPercentage) * startScale;
            return base.Update(zTime);
        }
    }
}
