/*
 * Particle service contract that reports a particle count and adds special, spark-line, single or
 * system particles. It also sets gravity and an absolute angle, and starts particles of a special
 * type. A ParticlesEventHandler delegate taking ParticlesEventArgs is declared beside it.
 */
using Microsoft.Xna.Framework;

namespace DordeRel.Graphics.Particles
{
    public interface IParticle2DService
    {
        int ParticleCount { get; }

        void AddSpecialParticle(SpecialParticleType type, Vector3 position, Vector3 velocity);

        /// <summary>
        /// ref passes the caller's ParticleStruct by reference, so the struct is not copied for the
        /// call.
        /// </summary>
        void AddSpecialParticle(ref ParticleStruct particle);

        void AddSparkLineParticle(Vector3 position, Vector3 velocity, float delay, float darkening, bool newLine);

        float AbsoluteAngle { get; set; }

        void SetGravity(Vector3 gravity);

        void AddParticle(ParticleBase particle);

        int AddParticleSystem(ParticleSystem2 particleSystem);

        void StartParticles(SpecialParticleType type);
    }

    public delegate void ParticlesEventHandler(object sender, ParticlesEventArgs e);

}
