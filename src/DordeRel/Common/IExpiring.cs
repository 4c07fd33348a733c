namespace DordeRel.Common
{
    /// <summary>
    /// Something that can be marked as expired.
    /// </summary>
    public interface IExpiring
    {
        bool HasExpired { get; }
    }
}
