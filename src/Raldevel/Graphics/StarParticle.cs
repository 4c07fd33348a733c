using Microsoft.Xna.Framework;
using DordeRel.Common;
using DordeRel.Graphics;
using Raldevel.Common;

namespace Raldevel.Graphics
{
    /// <summary>
    /// A star of the main menu: flies at a constant velocity and dies once it has lived long enough and left the view
    /// </summary>
    public class StarParticle : ParticleBase
    {
        private Vector3 velocity;
        private BoundingSphere boundingSphere;
        public float MinAlive;
        private readonly ICameraService cameraService;

        public StarParticle(Vector3 position, Vector3 velocity, int texture, Vector2 scale, float sphereRadius, bool boot, bool cloud, float minAlive, Vector2 offset) :
            base(position, ParticleType.Additive, scale, texture, 3600, offset)
        {
            this.velocity = velocity;
            MinAlive = minAlive;
            boundingSphere = new BoundingSphere(position, sphereRadius);
            cameraService = (ICameraService)Z.Services.GetService(typeof(ICameraService));
            HasExpired = true;
        }

        /// <summary>
        /// Starts the star again; a booted star may die as soon as it is out of view
        /// </summary>
        public void Restart(Vector3 position, Vector3 velocity, Vector2 scale, float sphereRadius, bool boot, bool cloud, float minAlive, int rectIndex, Color color)
        {
            Position = position;
            this.velocity = velocity;
            MinAlive = boot ? 0 : minAlive;
            LifeSpan = 3600;
            timeUsed = 0;
            Color = color;
            boundingSphere = new BoundingSphere(position, sphereRadius);
            Scale = scale;
            SourceRect = StarHolder.Rectangles[rectIndex];
            if (cloud)
                Rotation = ZRnd.G.NextAngle();
            Alpha = 1;
        }

        public override bool Update(ZGameTime zTime)
        {
            timeUsed += zTime.F;
            Position += velocity * zTime.F;
            boundingSphere.Center = Position;

            if (timeUsed > MinAlive && !ZMath.FastFrustumIntersectTest(cameraService.CurrentCamera.Frustum, boundingSphere))
            {
                HasExpired = true;
            }

            return !HasExpired;
        }
    }
}
