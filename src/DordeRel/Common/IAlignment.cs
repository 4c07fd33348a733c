namespace DordeRel.Common
{
    /// <summary>
    /// An object that is on a side (and so in one collision list).
    /// </summary>
    public interface IAlignment
    {
        /// <summary>
        /// The side the object is on.
        /// </summary>
        Alignment Alignment { get; }
    }
}
