namespace NFysics.Collisions
{
    /// <summary>
    /// A piece of scenery: whatever touches it bumps into it (bullets burn out, ships crash).
    /// </summary>
    public interface SceneryCollidable : ICollAligned
    {
    }
}
