/*
 * Emits engine particles whose direction is the fixed direction matrix applied before the body's
 * orientation, so the exhaust can point away from the body's local Z axis. Frame time builds up in
 * engineLast, and once at least one EngineParticleInterval has built up, one particle is spawned
 * for each elapsed interval.
 */
using DordeRel;
using DordeRel.Common;
using DordeRel.Graphics;
using DordeRel.Graphics.Particles;
using Microsoft.Xna.Framework;
using Raldevel.Common;

namespace Raldevel.Graphics
{
    public class FreeThruster : BasicThruster
    {
        /// <summary>
        /// Local rotation applied to the exhaust velocity before the body orientation.
        /// </summary>
        private readonly Matrix direction;

        public FreeThruster(Matrix direction)
        {
            this.direction = direction;
        }

        public override void GenerateEngineParticles(ZGameTime zTime, NFysics.CollisionBodyOnCoordinates body)
        {
            engineLast += zTime.F;

            if (engineLast >= EngineParticleInterval)
            {
                Vector3 position = body.Position + Vector3.Transform(MountPosition, body.Orientation);
                Vector3 lastPos = body.LastPosition + Vector3.Transform(MountPosition, body.Orientation);
                float speedStrenght = this.GetSpeedStrenght(body);
                while (engineLast > 0)
                {
                    // Fraction of the frame that lies behind the particle, used to place it
                    // between the current and previous mount positions; engineLast 0.004 with a
                    // frame of 0.016 gives 0.25.
                    float step = engineLast / zTime.F;
                    Vector3 speed = Vector3.Transform(new Vector3(0, 0, ParticleSpeed) * speedStrenght + ZRnd.G.NextNormalVector() * ThrustScatter, this.direction * body.Orientation);

                    StupidLinker.ParticleService.AddSpecialParticle(ParticleType, Vector3.Lerp(position, lastPos, step) + speed * (engineLast - zTime.F), speed);
                    // The loop runs while engineLast is positive, so it ends at zero or below and
                    // the shortfall carries into the next frame.
                    engineLast -= EngineParticleInterval;
                }
            }
        }

        protected override float GetSpeedStrenght(NFysics.CollisionBodyOnCoordinates body)
        {
            // A fixed strength of 1 means ParticleSpeed is used unscaled, whatever the body's
            // speed.
            return 1;
        }
    }
}
