/*
 * A moving emitter that is launched with startSpeed, pulled by gravity, and leaves Trail particles
 * behind it until LifeSpan runs out. It is reused through Restart. Each Update integrates velocity
 * and position, then, while the emitter is alive, spends the built-up time on particles. The gap
 * between particles widens as the emitter ages, so the trail thins out.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DordeRel.Graphics;
using Microsoft.Xna.Framework.Content;
using Raldevel.Common;
using Raldevel.Level;
using Raldevel.World;
using Raldevel.Graphics;
using DordeRel.Graphics.Particles;
using NFysics.Common;
using DordeRel.Common;
using DordeRel;

namespace Raldevel.Graphics
{
    public class SmokeGenerator : IZUpdateableExpiring
    {

        protected const float smokeScatter = 60.0f;
        protected float smokeEngineLast = 0;
        private float smokeParticleInterval = 0.005f;
        public float LifeSpan = 0;

        /// <summary>
        /// Reading compares timeUsed with LifeSpan. Setting it to true jumps timeUsed to LifeSpan,
        /// and setting false does nothing. A new generator has LifeSpan 0 and so counts as expired
        /// until Restart.
        /// </summary>
        public bool HasExpired
        {
            get { return LifeSpan <= timeUsed; }
            set { if (value) timeUsed = LifeSpan; }
        }

        protected float timeUsed = 0;

        private Vector3 position = Vector3.Zero;
        private Vector3 startSpeed = Vector3.Zero;

        private Force gravity;

        public SmokeGenerator()
        {
            this.gravity = Force.Gravity();
        }

        public void Restart(Vector3 position, float lifeSpan, Vector3 startSpeed)
        {
            this.position = position;
            this.LifeSpan = lifeSpan;
            this.startSpeed = startSpeed;
            this.timeUsed = 0;
        }

        public virtual bool Update(ZGameTime zTime)
        {
            timeUsed += zTime.F;

            //gravity
            startSpeed += gravity.ForceVector * zTime.F;

            // Position keeps integrating after expiry; only emission stops.
            position += startSpeed * zTime.F;

            if (!HasExpired)
            {
                smokeEngineLast += zTime.F;

                if (smokeEngineLast >= smokeParticleInterval)
                {
                    // change = (timeUsed / LifeSpan)², so the interval grows from 0.005 at the
                    // start to 0.025 at the end. Near the end, particles come five times less
                    // often.
                    float change = timeUsed / LifeSpan;
                    change *= change;
                    while (smokeEngineLast > 0)
                    {
                        // The spawn point is moved back along the velocity by the leftover time.
                        // Each particle rises at 200 plus a random scatter of up to 60.
                        StupidLinker.ParticleService.AddSpecialParticle(SpecialParticleType.Trail, position - startSpeed * smokeEngineLast, new Vector3(0, 200, 0) + ZRnd.G.NextNormalVector() * smokeScatter);
                        smokeEngineLast -= smokeParticleInterval * (1 + change * 4);
                    }
                }
            }

            return !HasExpired;
        }

        public bool InsideBox { get; set; }
    }
}
