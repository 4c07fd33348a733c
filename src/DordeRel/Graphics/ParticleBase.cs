using Microsoft.Xna.Framework;
using DordeRel.Common;

namespace DordeRel.Graphics
{
    /// <summary>
    /// A sprite in the world that lives for a given time; drawn by the particle engine
    /// </summary>
    public abstract class ParticleBase : IZUpdateableExpiring
    {
        /// <summary>
        /// Where the particle is; subclasses may keep their position elsewhere and override Position
        /// </summary>
        public Vector3 position;
        public Vector2 Scale;
        public Color Color = Color.White;
        public float Alpha = 1;
        public float Rotation;
        /// <summary>
        /// Origin of the sprite, in texture pixels
        /// </summary>
        public Vector2 Offset;
        /// <summary>
        /// Part of the texture to draw; the whole texture when null
        /// </summary>
        public Rectangle? SourceRect;

        /// <summary>
        /// Seconds the particle has lived
        /// </summary>
        protected float timeUsed;

        /// <summary>
        /// Index into StupidTextureLinker.Textures (the font index for text)
        /// </summary>
        public int TextureIndex { get; set; }

        /// <summary>
        /// Seconds the particle lives
        /// </summary>
        public float LifeSpan { get; set; }

        /// <summary>
        /// How the particle is blended, which also decides when it is drawn
        /// </summary>
        public ParticleType ParticleType { get; set; }

        public virtual Vector3 Position
        {
            get { return position; }
            set { position = value; }
        }

        /// <summary>
        /// Expired once it has lived its life span; setting it ends the life
        /// </summary>
        public virtual bool HasExpired
        {
            get { return timeUsed >= LifeSpan; }
            set { if (value) timeUsed = LifeSpan; }
        }

        protected ParticleBase(Vector3 position, ParticleType type, Vector2 scale, int textureIndex, float lifeSpan, Vector2 offset)
        {
            Position = position;
            ParticleType = type;
            Scale = scale;
            TextureIndex = textureIndex;
            LifeSpan = lifeSpan;
            Offset = offset;
        }

        /// <summary>
        /// Ages the particle
        /// </summary>
        /// <returns>false once it has expired</returns>
        public virtual bool Update(ZGameTime zTime)
        {
            timeUsed += zTime.F;
            return !HasExpired;
        }
    }
}
