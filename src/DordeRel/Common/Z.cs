using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DordeRel.Common
{
    /// <summary>
    /// Game-wide handles, filled by the game before anything else is made.
    /// </summary>
    public static class Z
    {
        public static Game Game;
        public static GameServiceContainer Services;
        public static GraphicsDevice GraphicsDevice;

        /// <summary>
        /// The back-buffer rectangle.
        /// </summary>
        public static Rectangle DisplayArea;
    }
}
