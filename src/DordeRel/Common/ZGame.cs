using Microsoft.Xna.Framework;

namespace DordeRel.Common
{
    /// <summary>
    /// A game whose graphics settings can be applied again while it runs.
    /// </summary>
    public abstract class ZGame : Game
    {
        /// <summary>
        /// Re-applies the graphics settings and tells every screen.
        /// </summary>
        public abstract void ResetGraphics();
    }
}
