/*
 * Turns the ship right on every update, after the base update, through the body's RotateRight. The
 * collision body must be a CollisionBodyAdvanced, or the cast throws. Restart resets the elapsed
 * time and duration and returns the same instance.
 */
using Raldevel.Units;
using DordeRel.Common;
using Raldevel.World;
using Raldevel.Level;
using NFysics;
using NFysics.Common;
using Microsoft.Xna.Framework;

namespace Raldevel.AI.Bosses
{
    public class RotateRight : EndingPattern
    {
        public RotateRight(float duration) : base(duration) { }

        #region ShipPattern

        public override void UpdatePattern(ZGameTime zTime, Ship ship)
        {
            base.UpdatePattern(zTime, ship);

            ((CollisionBodyAdvanced)ship.CollisionBody).RotateRight();
        }

        public ShipPattern Restart(float duration)
        {
            timeUsed = 0;
            this.duration = duration;

            return this;
        }

        #endregion
    }
}
