/*
 * A flash particle using a 512-pixel source rectangle. Its scale grows from zero toward startScale
 * by the square root of the elapsed share of its life, so growth is front-loaded: at a quarter of
 * its life it is already half size.
 */
using System;
using Microsoft.Xna.Framework;
using DordeRel.Common;

namespace DordeRel.Graphics.Particles
{
    public class ParticleExplosionFlash : ParticleDelayedColored
    {
        private Vector2 startScale;

        public ParticleExplosionFlash(Vector3 position, Vector3 speed, int texture, float lifeSpan, float timeSpent,
                                      Vector2 scale, Color startColor, Color endColor, Vector2 offset) 
            : base (position, speed, texture, lifeSpan, timeSpent, scale, startColor, endColor, offset) 
        {
            SourceRect = new Rectangle(0, 0, 512, 512);
            startScale = scale;
        }

        public override bool Update(ZGameTime zTime)
        {
            Scale = (float)(Math.Sqrt(1f - ((LifeSpan - timeUsed) / LifeSpan))) * startScale;
            return base.Update(zTime);
        }
    }
}
