using Microsoft.Xna.Framework.Content;

namespace DordeRel.Graphics.Particles
{
    /// <summary>
    /// Old-style particle system: a subclass fills the settings, which become a ParticleSystem2
    /// </summary>
    public abstract class ParticleSystem
    {
        /// <summary>
        /// The system that holds and draws the particles
        /// </summary>
        public ParticleSystem2 System { get; private set; }

        protected ParticleSystem(ContentManager content)
        {
            ParticleSettings settings = new ParticleSettings();
            InitializeSettings(settings);
            System = new ParticleSystem2(content, new ParticleSettings2(settings.TextureName, settings.MaxParticles)
            {
                BlendState = settings.BlendState,
                Duration = settings.Duration,
                MaxStartSize = settings.MaxStartSize,
                MaxEndSize = settings.MaxEndSize
            });
        }

        /// <summary>
        /// Fills the settings of the system
        /// </summary>
        protected abstract void InitializeSettings(ParticleSettings settings);
    }
}
