using Microsoft.Xna.Framework;

namespace Raldevel.Data
{
    /// <summary>
    /// Represents an object of the level scenery.
    /// </summary>
    public class Levels
    {
        /// <summary>
        /// Represents the name of the scenery object.
        /// </summary>
        public string LevelName;

        /// <summary>
        /// Represents the position of the scenery object.
        /// </summary>
        public Vector3 Position;
    }
}
