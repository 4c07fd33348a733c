/*
 * A firework rocket's trail emitter. It flies from its Restart position under gravity and spawns
 * ParticleStruct trail particles in the particle system given at construction. Each Update
 * integrates velocity and position, then, while the rocket is alive, spends the built-up time on
 * particles spaced 0.005 s apart. The particles are spread along the segment between the previous
 * and current position. As the rocket ages, each new particle gets a smaller size and a shorter
 * life, so the trail tapers toward its end.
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

namespace Saviors.Saviors.Graphics.Fireworks
{
    public class FireworksTrailGenerator : IZUpdateableExpiring
    {
        protected const float smokeScatter = 60.0f;
        /// <summary>
        /// Passed to every particle so they go to the same particle system.
        /// </summary>
        private readonly int particleSystemIndex;

        private Vector3 position = Vector3.Zero;

        private Vector3 startSpeed = Vector3.Zero;
        protected float trailTime = 0;
        private float smokeParticleInterval = 0.005f;
        public float LifeSpan = 0;

        /// <summary>
        /// Setting it to true jumps timeUsed to LifeSpan; setting false does nothing.
        /// </summary>
        public bool HasExpired
        {
            get { return LifeSpan <= timeUsed; }
            set { if (value) timeUsed = LifeSpan; }
        }

        protected float timeUsed = 0;

        private Force gravity;
        private FireWorksType type;

        private Microsoft.Xna.Framework.Color TrailStartColor;
        private Microsoft.Xna.Framework.Color TrailEndColor;
        private float TrailStartSize;
        private float TrailEndSize;
        private float Rotation;

        public FireworksTrailGenerator(int particleSystemIndex)
        {
            this.particleSystemIndex = particleSystemIndex;
            this.gravity = Force.Gravity();
        }

        public void Restart(Vector3 position, float lifeSpan, Vector3 startSpeed, FireWorksType type, Microsoft.Xna.Framework.Color startColor, Microsoft.Xna.Framework.Color endColor, float startSize, float endSize, float rotation)
        {
            this.position = position;
            this.LifeSpan = lifeSpan;
            this.startSpeed = startSpeed;
            this.timeUsed = 0;
            this.type = type;
            TrailStartColor = startColor;
            TrailEndColor = endColor;
            TrailStartSize = startSize;
            TrailEndSize = endSize;
            Rotation = rotation;

            
        }

        public bool Update(DordeRel.Common.ZGameTime zTime)
        {
            timeUsed += zTime.F;

            //gravity
            startSpeed += gravity.ForceVector * zTime.F;

            // The previous position is kept so this frame's particles can be spread between the
            // old and new positions.
            Vector3 lastPosition = position;

            position += startSpeed * zTime.F;

            if (!HasExpired)
            {
                trailTime += zTime.F;

                if (trailTime >= smokeParticleInterval)
                {
                    // change = 1 - (timeUsed / LifeSpan)². Halfway through it is 0.75, so size and
                    // particle life are 75% of the full values, and near the end they approach 0.
                    float change = timeUsed / LifeSpan;
                    change *= change;
                    change = 1 - change;
                    while (trailTime > 0)
                    {
                        // A larger leftover time means an earlier spawn, so the particle is placed
                        // closer to lastPosition; a leftover of 0.004 in a 0.016 frame gives 0.25.
                        float step = trailTime / zTime.F;
                        // Trail particles are created with zero velocity, so they stay where they
                        // are spawned while their colour and size change.
                        ParticleStruct particle = new ParticleStruct(Vector3.Lerp(position, lastPosition, step), Vector3.Zero, TrailStartColor, TrailEndColor,new Vector2(TrailStartSize, TrailEndSize) * change, Rotation, this.LifeSpan * change, 1.0f, this.particleSystemIndex);
                        StupidLinker.ParticleService.AddSpecialParticle(ref particle);
                        // The spacing stays fixed here, unlike SmokeGenerator, and the trail thins
                        // by shrinking particles instead.
                        trailTime -= this.smokeParticleInterval;
                    }
                }
            }
            // The position keeps integrating after expiry, but no particles are added.
            return !HasExpired;
        }
    }
}
