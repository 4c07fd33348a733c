using DordeRel.Common;

namespace NFysics.Collisions
{
    /// <summary>
    /// An object the collision system files by its alignment.
    /// </summary>
    public interface ICollAligned : ICollBody, IAlignment
    {
        /// <summary>
        /// Identifier that bodies' Owner and ignore lists refer to.
        /// </summary>
        int Id { get; }

        /// <summary>
        /// Set when the object is done; the collision system then drops it.
        /// </summary>
        bool HasExpired { get; set; }

        /// <summary>
        /// Whether the object is inside the walls of the play area.
        /// </summary>
        bool InsideBox { get; set; }
    }
}
