using Microsoft.Xna.Framework;

namespace DordeRel.Graphics.Particles
{
    /// <summary>
    /// One particle of a particle system: moves at its velocity while its colour and size go from start to end
    /// </summary>
    public struct ParticleStruct
    {
        public Vector3 Position;
        public Vector3 Velocity;
        public Color StartColor;
        public Color EndColor;
        /// <summary>
        /// Start and end size, as multipliers of the system's MaxStartSize and MaxEndSize
        /// </summary>
        public Vector2 Size;
        public float Rotation;
        /// <summary>
        /// Life as a multiplier of the system's Duration
        /// </summary>
        public float Life;
        /// <summary>
        /// Height of the sprite relative to its width
        /// </summary>
        public float Aspect;
        /// <summary>
        /// Index of the particle system, as given by IParticle2DService.AddParticleSystem
        /// </summary>
        public int SystemIndex;
        /// <summary>
        /// Game time in seconds when the particle appears
        /// </summary>
        public float StartTime;

        public ParticleStruct(Vector3 position, Vector3 velocity, Color startColor, Color endColor, Vector2 size,
                              float rotation, float life, float aspect, int systemIndex)
        {
            Position = position;
            Velocity = velocity;
            StartColor = startColor;
            EndColor = endColor;
            Size = size;
            Rotation = rotation;
            Life = life;
            Aspect = aspect;
            SystemIndex = systemIndex;
            StartTime = 0;
        }
    }
}
