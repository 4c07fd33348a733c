/*
 * Emits Engine particles from three points: the mount point itself, and two copies of it rotated
 * 0.5 radians either way about Y before the body orientation is applied. On each interval one
 * random velocity is drawn and shared by all three particles. The side particles use copies of
 * that velocity that are rotated by the matching engine matrix, so the three plumes fan out. The
 * particle type is always SpecialParticleType.Engine, whatever the ParticleType field holds.
 * Timing and interpolation follow the same accumulate-and-spend loop as the other thrusters.
 */
using DordeRel;
using DordeRel.Common;
using DordeRel.Graphics;
using DordeRel.Graphics.Particles;
using Microsoft.Xna.Framework;
using Raldevel.Common;

namespace Raldevel.Graphics
{
    public class PlasmaShipThruster : BasicThruster
    {
        /// <summary>
        /// Side-engine rotations of +0.5 and -0.5 radians about Y, shared by all instances.
        /// </summary>
        private static Matrix leftEngine = Matrix.CreateRotationY(0.5f);
        private static Matrix rightEngine = Matrix.CreateRotationY(-0.5f);

        public override void GenerateEngineParticles(ZGameTime zTime, NFysics.CollisionBodyOnCoordinates body)
        {
            engineLast += zTime.F;

            if (engineLast >= EngineParticleInterval)
            {
                Vector3 position = body.Position + Vector3.Transform(MountPosition, body.Orientation);
                Vector3 lastPos = body.LastPosition + Vector3.Transform(MountPosition, body.Orientation);
                Vector3 position2 = body.Position + Vector3.Transform(MountPosition, leftEngine * body.Orientation);
                Vector3 lastPos2 = body.LastPosition + Vector3.Transform(MountPosition, leftEngine * body.Orientation);
                Vector3 position3 = body.Position + Vector3.Transform(MountPosition, rightEngine * body.Orientation);
                Vector3 lastPos3 = body.LastPosition + Vector3.Transform(MountPosition, rightEngine * body.Orientation);
                float speedStrenght = this.GetSpeedStrenght(body);
                while (engineLast > 0)
                {
                    float step = engineLast / zTime.F;
                    // The velocity follows only body.OrientationYaw, not the full orientation, and
                    // the scatter is scaled by a random factor, so its size varies between 0 and
                    // ThrustScatter.
                    Vector3 speed = Vector3.Transform(new Vector3(0, 0, ParticleSpeed) * speedStrenght + ZRnd.G.NextNormalVector() * ZRnd.G.NextFloat() * ThrustScatter, body.OrientationYaw);

                    StupidLinker.ParticleService.AddSpecialParticle(SpecialParticleType.Engine, Vector3.Lerp(position, lastPos, step) + speed * (engineLast - zTime.F), speed);
                    // Both the backward offset and the velocity are rotated by the side engine's
                    // matrix, so the particle stays on that engine's own plume line.
                    StupidLinker.ParticleService.AddSpecialParticle(SpecialParticleType.Engine, Vector3.Lerp(position2, lastPos2, step) + Vector3.Transform(speed * (engineLast - zTime.F), leftEngine), Vector3.Transform(speed, leftEngine));
                    StupidLinker.ParticleService.AddSpecialParticle(SpecialParticleType.Engine, Vector3.Lerp(position3, lastPos3, step) + Vector3.Transform(speed * (engineLast - zTime.F), rightEngine), Vector3.Transform(speed, rightEngine));
                    engineLast -= EngineParticleInterval;
                }
            }
        }
    }
}
