/*
 * A streaking star that moves only along Z and carries a trail of DumbAlphaParticle copies behind
 * it. It is created already expired and reused through Restart, which resets the star and its
 * trail particles and hands the trail list to the caller through the out parameter. Each Update
 * recomputes the Z speed from the level's progress speed and stretches Scale.Y with that speed. It
 * then places each trail particle at a fixed time step behind the star, with fading alpha. When
 * the star is older than LifeSpan and its sphere is outside the camera frustum, it expires the
 * whole trail and returns false.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using DordeRel.Graphics;
using DordeRel.Common;
using Raldevel.Common;
using Raldevel.Level;

namespace Raldevel.Graphics
{
    public class SpeedStarParticle : ParticleBase
    {
        private Vector3 speed;
        /// <summary>
        /// The trail particles are spaced 1/30 s apart along the star's path.
        /// </summary>
        private const float trailInterval = 1.0f/30.0f;
        private int particlesInTrail;
        private List<DumbAlphaParticle> trail;
        private BoundingSphere boundingSphere;

        private float SpeedMultiplier = 10.0f;

        private Vector2 origScale;

        public SpeedStarParticle(Vector3 position, int texture, float lifeSpan, Vector2 scale, Color startColor, float rotation, int particlesInTrail, Vector2 offset) :
            base(position, ParticleType.Additive, scale, texture, lifeSpan, offset)
        {
            this.origScale = scale;
            this.particlesInTrail = particlesInTrail;
            Alpha = 1;
            ILevelService ls = (ILevelService)Z.Services.GetService(typeof(ILevelService));
            // Only the Z component of this speed is used later; Update recomputes it every frame.
            speed = -ls.CurrentProgressSpeed * SpeedMultiplier;
            speed.Z = ZMath.KeepInsideBounds(speed.Z - 1000, 0, float.MaxValue);
            Rotation = rotation;
            trail = new List<DumbAlphaParticle>();
            // The starting radius of 350 is replaced in Update by the speed-based radius.
            boundingSphere = new BoundingSphere(position, 350);

            for (int i = 0; i < particlesInTrail; i++)
            {
                DumbAlphaParticle dap = new DumbAlphaParticle(position, ParticleType.Additive, origScale, TextureIndex, lifeSpan, Offset)
                {
                    Alpha = 0,
                    Color = startColor,
                    Rotation = Rotation
                };

                trail.Add(dap);
            }

            // Starts expired and is brought back by Restart.
            HasExpired = true;
        }

        public void Restart(Vector3 position, Vector2 scale, float minAlive, int rectIndex, Color color, out List<DumbAlphaParticle> sparkTrail)
        {
            Position = position;
            // LifeSpan is used as a minimum time alive; the star ends only after this time has
            // passed and it is out of view.
            LifeSpan = minAlive;
            timeUsed = 0;
            Color = color;
            Scale = scale;
            origScale = scale;

            SourceRect = StarHolder.Rectangles[rectIndex];

            // With no trail particles, the rotation is reset to 0.
            if (trail.Count > 0)
            {
                ZRnd.G.NextAngle();
            }
            else
                Rotation = 0;
            boundingSphere.Center = position;

            foreach (DumbAlphaParticle particle in trail)
            {
                // Each trail particle takes the star's texture, source rectangle, colour and
                // alpha, with a lifespan of 999. The star ends them itself through HasExpired.
                particle.Restart(position, ParticleType.Additive, origScale, TextureIndex, 999, Offset, Color, Alpha, SourceRect.Value);
                particle.Position = position;
            }
            sparkTrail = trail;
        }

        public override bool Update(ZGameTime zTime)
        {
            // For a progress Z of -200 this is 2000 - 1000 = 1000; for -50, 500 - 1000 is clamped
            // to 0.
            speed.Z = MathHelper.Max(-StupidLinker.LevelService.CurrentProgressSpeed.Z * SpeedMultiplier - 1000, 0);

            // The radius is at least 200 and grows to twice the speed, so a long streak is not
            // dropped while part of it is still visible.
            boundingSphere.Radius = MathHelper.Max(200, speed.Z * 2);
            timeUsed += zTime.F;
            position.Z += speed.Z * zTime.F;
            // Only Z of the sphere centre moves; X and Y stay where Restart put them.
            boundingSphere.Center.Z = position.Z;

            //OBS! particle is dead if its not visible AND its alive enough
            if (timeUsed > this.LifeSpan && !ZMath.FastFrustumIntersectTest(StupidLinker.CameraService.CurrentCamera.Frustum, boundingSphere))
            {
                foreach (DumbAlphaParticle part in trail)
                {
                    part.HasExpired = true;
                }
                // Returns false directly; the star's own HasExpired is not set here.
                return false;
            }
            // The streak lengthens with speed; at Z speed 1000, Scale.Y is origScale.Y + 1.75.
            Scale.Y = origScale.Y + speed.Z * 0.00175f;
            for (int i = 0; i < particlesInTrail; i++)
            {
                // Trail particle i starts following only after i × 1/30 s, so the trail grows out
                // from the star rather than appearing all at once.
                if (timeUsed > i * trailInterval)
                {
                    float offsetTime = (i + 1) * trailInterval;

                    // Placed (i + 1)/30 s of travel behind the star at the current speed.
                    trail[i].position.Z = this.position.Z - speed.Z * offsetTime;
                    // Alpha falls along the trail; with 4 trail particles the factors are 3/5,
                    // 2/5, 1/5 and 0, each times the star's alpha.
                    trail[i].Alpha = (((float)particlesInTrail - i - 1) / (float)(particlesInTrail + 1)) * Alpha;
                    trail[i].Scale.Y = Scale.Y;
                }
            }
            return true;
        }
    }
}
