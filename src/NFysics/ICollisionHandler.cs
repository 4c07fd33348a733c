using Microsoft.Xna.Framework;
using DordeRel.Common;
using NFysics.Bodies;
using NFysics.Collisions;

namespace NFysics
{
    /// <summary>
    /// Receives the collisions and beam hits the physics engine finds.
    /// </summary>
    public interface ICollisionHandler
    {
        /// <summary>
        /// Two registered objects touch.
        /// </summary>
        /// <param name="body1">The first object</param>
        /// <param name="body2">The second object</param>
        /// <param name="position">Point of contact in world space</param>
        /// <param name="zTime">Game time</param>
        void CollisionDetected(object body1, object body2, Vector3 position, ZGameTime zTime);

        /// <summary>
        /// A beam hits an object; hit is the nearest point of contact.
        /// </summary>
        void BeamHit(CollisionBeam beam, ICollAligned obj, Vector3 hit);
    }
}
