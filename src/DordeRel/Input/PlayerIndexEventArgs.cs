/*
 * Event data holding the PlayerIndex of the controller involved, set at construction and read-only
 * afterwards.
 */
#region using statements

using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

#endregion

namespace DordeRel.Input
{
    public class PlayerIndexEventArgs : EventArgs
    {
        public PlayerIndexEventArgs(PlayerIndex playerIndex)
        {
            PlayerIndex = playerIndex;
        }

        public PlayerIndex PlayerIndex
        {
            get;
            private set;
        }
    }
}
