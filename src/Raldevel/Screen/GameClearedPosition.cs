/*
 * Outcomes of the game-cleared screen: no change, or go to the main menu.
 */
namespace Raldevel.Screen
{
    public enum GameClearedPosition
    {
        NoChange, GoMainMenu
    }
}
