/*
 * Emits particles in pairs, one on each side of the mount point, offset by half of Separation
 * along the body's rotated separation axis. The axis is X unless a subclass changes it. Timing
 * follows the accumulate-and-spend loop: one pair for each elapsed EngineParticleInterval,
 * interpolated between the current and previous mount positions. Both particles in a pair share
 * one velocity.
 */
using DordeRel;
using DordeRel.Common;
using DordeRel.Graphics;
using DordeRel.Graphics.Particles;
using Microsoft.Xna.Framework;
using Raldevel.Common;

namespace Raldevel.Graphics
{
    public class TwinThruster : BasicThruster
    {
        /// <summary>
        /// Full distance between the two nozzles; each sits half of it from the mount point.
        /// </summary>
        public float Separation = 40;
        protected Vector3 separationAxis = Vector3.UnitX;
        public override void GenerateEngineParticles(ZGameTime zTime, NFysics.CollisionBodyOnCoordinates body)
        {
            engineLast += zTime.F;

            if (engineLast >= EngineParticleInterval)
            {
                // Half the separation, turned with the body so the pair rotates with the ship.
                Vector3 separationVector = Vector3.Transform(separationAxis * (Separation / 2), body.Orientation);

                Vector3 mountPosition = Vector3.Transform(MountPosition, body.Orientation);

                Vector3 position = body.Position + mountPosition;
                Vector3 lastPos = body.LastPosition + mountPosition;
                float speedStrenght = this.GetSpeedStrenght(body);
                while (engineLast > 0)
                {
                    float step = engineLast / zTime.F;

                    Vector3 speed = Vector3.Transform(new Vector3(0, 0, ParticleSpeed) * speedStrenght + ZRnd.G.NextNormalVector() * ThrustScatter, body.Orientation);
                    Vector3 particlePos = Vector3.Lerp(position, lastPos, step) + speed * (this.engineLast - zTime.F);

                    for (int i = 0; i < 2; i++)
                    {
                        // (i - 0.5) × 2 gives -1 for i = 0 and +1 for i = 1; with Separation 40
                        // the particles sit 20 units either side.
                        StupidLinker.ParticleService.AddSpecialParticle(ParticleType, particlePos + separationVector * (i - 0.5f) * 2, speed);
                    }
                    engineLast -= EngineParticleInterval;
                }
            }
        }
    }

    /// <summary>
    /// Uses the same speed scaling as PlayerSingleThruster: (550 + TangentSpeed.Z) / 1000.
    /// </summary>
    public class PlayerTwinThruster : TwinThruster
    {
        protected override float GetSpeedStrenght(NFysics.CollisionBodyOnCoordinates body)
        {
            return (550 + body.TangentSpeed.Z) / 1000.0f;
        }
    }
}
