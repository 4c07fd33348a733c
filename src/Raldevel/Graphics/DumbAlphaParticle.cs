using Microsoft.Xna.Framework;
using DordeRel.Graphics;

namespace Raldevel.Graphics
{
    /// <summary>
    /// A sprite that stays as it is set; its owner moves it and ends it
    /// </summary>
    public class DumbAlphaParticle : ParticleBase
    {
        /// <summary>
        /// An expired particle, ready to be restarted
        /// </summary>
        public DumbAlphaParticle()
            : base(Vector3.Zero, ParticleType.Additive, Vector2.Zero, 0, 0, Vector2.Zero)
        {
        }

        public DumbAlphaParticle(Vector3 position, ParticleType type, Vector2 scale, int textureIndex, float lifeSpan, Vector2 offset)
            : base(position, type, scale, textureIndex, lifeSpan, offset)
        {
        }

        /// <summary>
        /// Brings the particle back to life with new looks
        /// </summary>
        public void Restart(Vector3 position, ParticleType type, Vector2 scale, int textureIndex, float lifeSpan, Vector2 offset,
                            Color color, float alpha, Rectangle sourceRect)
        {
            Position = position;
            ParticleType = type;
            Scale = scale;
            TextureIndex = textureIndex;
            LifeSpan = lifeSpan;
            Offset = offset;
            Color = color;
            Alpha = alpha;
            SourceRect = sourceRect;
            timeUsed = 0;
        }
    }
}
