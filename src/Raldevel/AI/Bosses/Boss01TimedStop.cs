/*
 * Stops a Boss01 near the end of a timed pattern: once timeUsed is within half a second of
 * duration, each update sets its speed to 0 before the inherited update runs.
 */
using DordeRel.Common;
using Raldevel.Units;
using Raldevel.Units.EnemyShips;

namespace Raldevel.AI.Bosses
{
    public class Boss01TimedStop : EndingPattern
    {
        public Boss01TimedStop(float duration) : base(duration)
        {
            
        }

        public override void UpdatePattern(ZGameTime zTime, Ship ship)
        {
            Boss01 boss = ship as Boss01;
            if (this.timeUsed > duration - .5f)
            {
                boss.SetSpeed(0);
            }

            base.UpdatePattern(zTime, ship);
        }
    }
}
