/*
 * Ends a phase only when both hold: hit points are at or below MaxHitPoints × Amount, and total
 * time has reached Time. For example, with a max of 1000 and an Amount of 0.5, it needs 500 HP or
 * less and totalFTime ≥ Time.
 */
using DordeRel.Common;
using Raldevel.Units;

namespace Raldevel.AI.Bosses
{
    public class PhaseTriggerDual : PhaseTrigger
    {
        public float Time;

        public override bool HasEventEnded(float totalFTime, Ship ship)
        {

            if (ship.HitPoints > ship.MaxHitPoints * Amount)
                return false;
            if (totalFTime < Time)
                return false;

            return true;
        }
    }
}
