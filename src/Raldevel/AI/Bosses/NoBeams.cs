/*
 * Keeps the third boss's beams off for the first turnedDown seconds of the pattern and on after
 * that. Restart lets the same instance be reused with new times.
 */
using Raldevel.Units;
using DordeRel.Common;
using Raldevel.World;
using Raldevel.Level;
using NFysics;
using NFysics.Common;
using Microsoft.Xna.Framework;
using Raldevel.Units.EnemyShips;

namespace Raldevel.AI.Bosses
{
    public class NoBeams : EndingPattern
    {
        float turnedDown;

        public NoBeams(float duration, float turnedDown)
            : base(duration)
        {
            this.turnedDown = turnedDown;
        }

        public override void UpdatePattern(ZGameTime zTime, Ship ship)
        {
            base.UpdatePattern(zTime, ship);

            // Checked after the base update on each call. For example, with turnedDown 2,
            // ActivateBeams(false) is called up to timeUsed 2, and ActivateBeams(true) once it
            // passes 2.
            if (timeUsed > turnedDown)
            {
                ((Boss03)ship).ActivateBeams(true);
                return;
            }
            ((Boss03)ship).ActivateBeams(false);
        }

        public EndingPattern Restart(float duration, float turnedDown)
        {
            timeUsed = 0;
            this.duration = duration;
            this.turnedDown = turnedDown;

            return this;
        }
    }
}
