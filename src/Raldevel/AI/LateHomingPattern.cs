/*
 * Delays HomingPattern: all homing and on-screen steering begin only after a delay parsed from the
 * pattern string.
 */
using DordeRel.Common;
using Raldevel.Units.EnemyShips;

namespace Raldevel.AI
{
    public class LateHomingPattern : HomingPattern
    {
        float timeUsed;
        float value = 2;

        public LateHomingPattern(EnemyShip enemyShip, string pattern)
            : base(enemyShip)
        {
            // The text after the last ':' sets the delay, so "…:3.5" gives 3.5. With no colon,
            // position is 0 and the delay stays 2.
            int position = pattern.LastIndexOf(":") + 1;
            if (position > 0)
                value = ZLib.ParseFloat(pattern.Substring(position, pattern.Length - position));
        }

        public override void UpdatePattern(DordeRel.Common.ZGameTime zTime, Raldevel.Units.Ship ship)
        {
            timeUsed += zTime.F;
            // Time keeps building up after the delay, and from then on every update passes to the
            // base homing.
            if (timeUsed > value)
            {
                base.UpdatePattern(zTime, ship);
            }
        }
    }
}
