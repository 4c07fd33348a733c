using System.Collections;
using Microsoft.Xna.Framework;

namespace Raldevel
{
    /// <summary>
    /// Takes the players' input for their ships.
    /// </summary>
    public interface IPlayerService
    {
        /// <summary>
        /// Sets the movement of both players and the state of their buttons, four a player.
        /// </summary>
        void SetInput(Vector2 direction, Vector2? direction2, BitArray buttonData);
    }
}
