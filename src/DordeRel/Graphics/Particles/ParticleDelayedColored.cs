/*
 * An alpha-fading particle whose colour moves from startColor to endColor over its life. timeSpent
 * starts it partway through that life, with the position moved ahead by speed times that time.
 */
using Microsoft.Xna.Framework;
using DordeRel.Common;

namespace DordeRel.Graphics.Particles
{
    public class ParticleDelayedColored : ParticleAlpha
    {
        Color startColor, endColor;

        public ParticleDelayedColored(Vector3 position, Vector3 speed, int texture, float lifeSpan, float timeSpent,
            Vector2 scale, Color startColor, Color endColor, Vector2 offset)
            : base(position, speed, texture, lifeSpan, scale, offset)
        {
            this.startColor = startColor;
            this.endColor = endColor;
            timeUsed = timeSpent;
            if (timeUsed > 0) Position += Speed * timeSpent;
        }

        public override bool Update(ZGameTime zTime)
        {
            bool retVal = base.Update(zTime);
            // factor is 1 at birth and 0 at the end of life. Halfway through, each of R, G and B
            // is half start and half end; alpha is left to the base fade.
            float factor = (LifeSpan - timeUsed) / LifeSpan;
            Color.B = (byte)(startColor.B * factor + endColor.B * (1f - factor));
            Color.G = (byte)(startColor.G * factor + endColor.G * (1f - factor));
            Color.R = (byte)(startColor.R * factor + endColor.R * (1f - factor));
            return retVal;
        }
    }
}
