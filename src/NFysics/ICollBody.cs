namespace NFysics
{
    /// <summary>
    /// An object that moves and collides through a collision body.
    /// </summary>
    public interface ICollBody
    {
        /// <summary>
        /// The body of the object.
        /// </summary>
        CollisionBodyOnCoordinates CollisionBody { get; }
    }
}
