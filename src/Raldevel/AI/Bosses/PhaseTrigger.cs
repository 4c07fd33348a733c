using Raldevel.Units;
using Raldevel.Units.EnemyShips;

namespace Raldevel.AI.Bosses
{
    public class PhaseTrigger
    {
        /// <summary>
        /// What event to look for
        /// </summary>
        public PhaseTriggerEvent TriggerEvent;
        /// <summary>
        /// The amount the event needs to trigger (eg. 0.5 for 50% health, 90 seconds for time)
        /// </summary>
        public float Amount;
        /// <summary>
        /// If stars should be handed out for phase transition
        /// </summary>
        public bool GiveStars;

        /// <summary>
        /// Checks if the event has triggered
        /// </summary>
        /// <param name="totalFTime">Time used</param>
        /// <param name="ship">Boss ship</param>
        /// <returns>If the event has triggered</returns>
        public virtual bool HasEventEnded(float totalFTime, Ship ship)
        {


            switch (TriggerEvent)
            {
                case PhaseTriggerEvent.HealthPercentage:
                    // Strict less-than: with MaxHitPoints 1000 and Amount 0.8, it fires at 799 but
                    // not at 800.
                    if (ship.HitPoints < ship.MaxHitPoints * Amount)
                    {
                        return true;
                    }
                    break;
                case PhaseTriggerEvent.Time:
                    // Strict greater-than: exactly Amount seconds does not fire.
                    if (totalFTime > Amount)
                    {
                        return true;
                    }
                    break;
            }


            // Any other event type never fires.
            return false;
        }
    }

    /// <summary>
    /// A special phase trigger for boss number 4
    /// </summary>
    public class Boss04PhaseTrigger : PhaseTrigger
    {
        public float Time;

        /// <summary>
        /// Ignores time, Amount and GiveStars. The ship must be a Boss04, or the null from `as`
        /// throws.
        /// </summary>
        public override bool HasEventEnded(float totalFTime, Ship ship)
        {
            if ((ship as Boss04).TurretsDestoryed())
            {
                // Next phase
                return true;
            }

            return false;
        }
    }
}
