/*
 * An additive cloud particle that drifts opposite to the level's progress speed, at twice that
 * speed, with 1000 taken off the Z component and the result kept at zero or above. Its life is
 * governed by visibility. Once timeUsed passes MinAlive and its bounding sphere is outside the
 * camera frustum, it expires. It is created already expired and is brought back with Restart.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using DordeRel.Graphics;
using DordeRel.Common;
using Raldevel.Common;

namespace Raldevel.Graphics
{
    public class SpeedCloudParticle : ParticleBase
    {
        private Vector3 velocity;
        private BoundingSphere boundingSphere;
        public float MinAlive;
        private float SpeedMultiplier = 2.0f;

        public SpeedCloudParticle(Vector3 position, Vector3 velocity, int texture, Vector2 scale, float sphereRadius, bool boot, bool cloud, float minAlive, Vector2 offset) :
            base(position, ParticleType.Additive, scale, texture, 3600, offset)
        {
            this.velocity = velocity;
            this.MinAlive = minAlive;
            boundingSphere = new BoundingSphere(position, sphereRadius);
            if (boot)
                timeUsed = 1;
            // Starts expired, so it does nothing until Restart is called.
            HasExpired = true;
        }

        public void Restart(Vector3 position, Vector3 velocity, Vector2 scale, float sphereRadius, float minAlive, int rectIndex, Color color)
        {
            Position = position;
            this.velocity = velocity;
            // timeUsed restarts at 1, so adding 1 keeps the particle alive for minAlive seconds
            // before the visibility test can remove it.
            this.MinAlive = minAlive + 1;
            LifeSpan = 3600;
            timeUsed = 1;
            Color = color;
            boundingSphere.Radius = sphereRadius;
            Scale = scale;
            this.SourceRect = Raldevel.Common.StarHolder.Rectangles[rectIndex];

            this.Rotation = ZRnd.G.NextAngle();

            Alpha = 1;
        }

        public override bool Update(ZGameTime zTime)
        {
            // Velocity is recomputed every frame from the level speed, so the value passed to
            // Restart or the constructor is overwritten. For a progress Z of -1500 this gives 3000
            // - 1000 = 2000; for a progress Z of -400, 800 - 1000 is clamped to 0.
            velocity = -StupidLinker.LevelService.CurrentProgressSpeed * SpeedMultiplier;
            velocity.Z = ZMath.KeepInsideBounds(velocity.Z - 1000, 0, float.MaxValue);
            timeUsed += zTime.F;
            Position += velocity * zTime.F;
            // The sphere follows the particle so the frustum test uses its current place.
            boundingSphere.Center = Position;

            //OBS! particle is dead if its not visible AND its alive enough
            if (timeUsed > this.MinAlive && !ZMath.FastFrustumIntersectTest(StupidLinker.CameraService.CurrentCamera.Frustum, boundingSphere))
            {
                HasExpired = true;
            }

            return !HasExpired;
        }
    }
}
