using System;
using Microsoft.Xna.Framework.Graphics;

namespace DordeRel.Graphics.Particles
{
    /// <summary>
    /// How the particles of a ParticleSystem2 look
    /// </summary>
    public class ParticleSettings2
    {
        public string TextureName;
        /// <summary>
        /// How many particles the system holds at most; the oldest make way for new ones
        /// </summary>
        public int MaxParticles;
        public BlendState BlendState = BlendState.NonPremultiplied;
        /// <summary>
        /// Life of a particle whose Life is 1
        /// </summary>
        public TimeSpan Duration = TimeSpan.FromSeconds(1);
        /// <summary>
        /// World size of a particle whose start or end Size is 1
        /// </summary>
        public float MaxStartSize = 100;
        public float MaxEndSize = 100;

        public ParticleSettings2(string textureName, int maxParticles)
        {
            TextureName = textureName;
            MaxParticles = maxParticles;
        }
    }
}
