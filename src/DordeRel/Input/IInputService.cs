/*
 * Input service contract exposing mouse, keyboard and per-player gamepad state, plus yes/no
 * queries for menu navigation, cancel and pause actions. Most queries take a user index, while
 * hard cancel, quick left and right, and pause take none; cancel comes in both forms.
 */
using Microsoft.Xna.Framework;

namespace DordeRel.Input
{
    /// <summary>
    /// used for accessing and managing user input and actions
    /// </summary>
    public interface IInputService
    {
        ZMouse Mouse { get; }
        ZKeyboard Keyboard { get; }
        ZGamepad GetGamePadState(PlayerIndex playerIndex);

        bool IsMenuSelect(int userIndex);
        bool IsMenuAccepted(int userIndex);
        bool IsMenuHardCancel();
        bool IsMenuCancel();
        bool IsMenuCancel(int userIndex);
        bool IsMenuUp(int userIndex);
        bool IsMenuDown(int userIndex);

        bool IsMenuLeft(int userIndex);
        bool IsMenuRight(int userIndex);
        bool IsQuickMenuLeft();
        bool IsQuickMenuRight();

        bool IsPauseGame();
    }
}
