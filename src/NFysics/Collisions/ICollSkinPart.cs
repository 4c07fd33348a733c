using Microsoft.Xna.Framework;

namespace NFysics.Collisions
{
    /// <summary>
    /// One shape of a collision skin.
    /// </summary>
    public interface ICollSkinPart
    {
        /// <summary>
        /// The shape: 0 sphere, 1 cylinder, 2 cuboid, 3 capsule.
        /// </summary>
        int Type { get; }

        /// <summary>
        /// The center of the part relative to its body.
        /// </summary>
        Vector3 Center { get; set; }

        /// <summary>
        /// The part placed in world space by the last UpdateTransform.
        /// </summary>
        ICollSkinPart TransformedCollSkinPart { get; }

        /// <summary>
        /// Places the transformed part where the body will be this frame.
        /// </summary>
        void UpdateTransform(CollisionBodyOnCoordinates body);
    }
}
