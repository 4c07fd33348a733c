using Microsoft.Xna.Framework;
using NFysics;
using NFysics.Collisions;

namespace Raldevel.Weapons
{
    /// <summary>
    /// Skin of a pooled energy bullet, switched between a sphere, a cuboid and the three spheres of a pulse.
    /// </summary>
    public class BulletCollisionSkin : CollisionSkin
    {
        private readonly Sphere[] spheres = { new Sphere(Vector3.Zero, 1), new Sphere(Vector3.Zero, 1), new Sphere(Vector3.Zero, 1) };
        private readonly YawAlignedCuboid cuboid;

        public BulletCollisionSkin(CollisionBodyOnCoordinates body)
            : base(new Sphere(Vector3.Zero, 1))
        {
            cuboid = new YawAlignedCuboid(Vector3.Forward, Vector3.Backward, 1, 1, body);
            ToSphere();
        }

        public void ToSphere()
        {
            SetParts(1);
            SpeedTestAble = true;
        }

        /// <summary>
        /// Part 0 becomes a yaw aligned cuboid.
        /// </summary>
        public void ToCuboid()
        {
            skinParts.Clear();
            skinParts.Add(cuboid);
            radiusUpToDate = false;
            SpeedTestAble = false;
        }

        public void ToPulse()
        {
            SetParts(3);
            SpeedTestAble = false;
        }

        private void SetParts(int sphereCount)
        {
            skinParts.Clear();
            for (int i = 0; i < sphereCount; i++)
                skinParts.Add(spheres[i]);
            radiusUpToDate = false;
        }
    }
}
