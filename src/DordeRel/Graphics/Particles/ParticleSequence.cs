using Microsoft.Xna.Framework;

namespace DordeRel.Graphics.Particles
{
    /// <summary>
    /// An animated sprite that runs once through the images of its sheet over its life.
    /// </summary>
    public class ParticleSequence : DumbParticleSequence
    {
        public ParticleSequence(Vector3 position, Vector2 scale, int textureIndex, float lifeSpan, int imageCount, Vector2 offset)
            : base(position, ParticleType.Normal, scale, textureIndex, lifeSpan, imageCount, lifeSpan, offset)
        {
        }
    }
}
