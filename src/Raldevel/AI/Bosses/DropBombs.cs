/*
 * Switches the boss's bomb drop on once the pattern has run past 1.5, sets it again on every
 * update after that, and switches it off in Expired.
 */
using Microsoft.Xna.Framework;
using DordeRel.Common;
using Raldevel.Units;
using Raldevel.Units.EnemyShips;

namespace Raldevel.AI.Bosses
{
    public class DropBombs : EndingPattern
    {
        public DropBombs(float duration) : base(duration)
        {

        }

        public override void UpdatePattern(ZGameTime zTime, Ship ship)
        {
            base.UpdatePattern(zTime, ship);
            if (timeUsed > 1.5f)
            {
                (ship as Boss03).DropBombs = true;
            }
        }

        public override void Expired(Ship ship)
        {
            (ship as Boss03).DropBombs = false;
        }
    }
}
