/*
 * Ways a boss phase can be triggered: health percentage, time, or event.
 */
namespace Raldevel.AI.Bosses
{
    public enum PhaseTriggerEvent { HealthPercentage, Time, Event }
}
