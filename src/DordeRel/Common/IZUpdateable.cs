namespace DordeRel.Common
{
    public interface IZUpdateable
    {
        void Update(ZGameTime zTime);
    }

    /// <summary>
    /// Something that is updated until it has expired.
    /// </summary>
    public interface IZUpdateableExpiring
    {
        bool Update(ZGameTime zTime);
        bool HasExpired { get; }
    }
}
