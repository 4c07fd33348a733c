/*
 * Mission briefing outcomes: no change, go to upgrades, or start, valued 0 to 2.
 */
namespace Raldevel.Screen
{
    public enum MissionBriefingPosition
    {
        NoChange = 0,
        GoUpgrade = 1,
        Start = 2
    }
}
