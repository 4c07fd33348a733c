using Microsoft.Xna.Framework;

namespace Raldevel.Graphics
{
    /// <summary>
    /// A twin thruster with its engines above each other, for a ship that flies rolled on its side.
    /// </summary>
    public class VerticalTwinThruster : TwinThruster
    {
        public VerticalTwinThruster()
        {
            separationAxis = Vector3.UnitY;
        }
    }
}
