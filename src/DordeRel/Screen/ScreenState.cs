/*
 * Screen lifecycle states: transitioning on, active, transitioning off and hidden.
 */
namespace DordeRel.Screen
{
    public enum ScreenState
    {
        TransitionOn,
        Active,
        TransitionOff,
        Hidden
    }
}
