/*
 * Wraps one gamepad slot and keeps both the state read at the previous Update and the current
 * state. This lets callers tell held buttons from new presses and detect connection changes. Each
 * Update shifts current into last and then polls GamePad.GetState with a circular dead zone.
 */
#region using statements

using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;

#endregion

namespace DordeRel.Input
{
    public class ZGamepad
    {
        #region Declaration Section

        private PlayerIndex playerIndex;
        private GamePadState lastGamePadState;
        private GamePadState currentGamePadState;
        #endregion

        #region Properties

        /// <summary>
        /// True only for the one Update in which the pad goes from disconnected to connected;
        /// JustDisconnected is the reverse.
        /// </summary>
        public bool JustConnected { get; private set; }

        public bool JustDisconnected { get; private set; }

        public GamePadState CurrentGamePadState { get { return currentGamePadState; } }
        #endregion

        public ZGamepad(PlayerIndex index)
        {
            playerIndex = index;
            // Both snapshots start equal, so nothing reads as a new press on the first frame.
            currentGamePadState = GamePad.GetState(playerIndex, GamePadDeadZone.Circular);
            lastGamePadState = currentGamePadState;
        }

        /// <summary>
        /// Re-polls the current state without shifting it into the last state, so edge checks still
        /// compare against the snapshot from the previous Update.
        /// </summary>
        public void SuperCheckState()
        {
            currentGamePadState = GamePad.GetState(playerIndex, GamePadDeadZone.Circular);
        }

        public void Update(GameTime gameTime)
        {
            // The flags are cleared first so each stays true for a single Update only.
            JustConnected = false;
            JustDisconnected = false;
            lastGamePadState = currentGamePadState;
            currentGamePadState = GamePad.GetState(playerIndex, GamePadDeadZone.Circular);

            if (currentGamePadState.IsConnected && !lastGamePadState.IsConnected)
            { JustConnected = true; }
            else if (!currentGamePadState.IsConnected && lastGamePadState.IsConnected)
            { JustDisconnected = true; }
        }

        public bool IsNewButtonPress(Buttons button)
        {
            return currentGamePadState.IsButtonDown(button) &&
                lastGamePadState.IsButtonUp(button);
        }

        public bool IsNewThumbStickDirection(Buttons button)
        {
            switch (button)
            {
                case Buttons.LeftThumbstickUp:
                    // Edge on a 0.3 threshold: Y going from 0.1 to 0.5 gives true, but 0.5 to 0.6
                    // gives false, so holding the stick fires once. Down and left use -0.3 with
                    // mirrored comparisons.
                    return (currentGamePadState.ThumbSticks.Left.Y > 0.3f) && (lastGamePadState.ThumbSticks.Left.Y <= 0.3f);
                case Buttons.LeftThumbstickDown:
                    return (currentGamePadState.ThumbSticks.Left.Y < -0.3f) && (lastGamePadState.ThumbSticks.Left.Y >= -0.3f);
                case Buttons.LeftThumbstickLeft:
                    return (currentGamePadState.ThumbSticks.Left.X < -0.3f) && (lastGamePadState.ThumbSticks.Left.X >= -0.3f);
                case Buttons.LeftThumbstickRight:
                    return (currentGamePadState.ThumbSticks.Left.X > 0.3f) && (lastGamePadState.ThumbSticks.Left.X <= 0.3f);
                default:
                    // Only the four left-stick directions are handled; any other button returns
                    // false.
                    return false;
            }
        }

        /// <summary>
        /// Level check: true on every frame the button is held.
        /// </summary>
        public bool IsButtonPress(Buttons button)
        {
            return currentGamePadState.IsButtonDown(button);
        }

        /// <summary>
        /// Accepts face buttons, shoulders, triggers and stick clicks as bindings, and rejects the
        /// D-pad, Start, Back and stick directions.
        /// </summary>
        public static bool IsValidBind(Buttons keyBind) 
        {
            switch (keyBind) 
            {
                case Buttons.LeftStick:
                case Buttons.RightStick:
                case Buttons.LeftShoulder:
                case Buttons.RightShoulder:
                case Buttons.A:
                case Buttons.B:
                case Buttons.X:
                case Buttons.Y:
                case Buttons.RightTrigger:
                case Buttons.LeftTrigger:
                    return true;
                default:
                    return false;
            }
        }
    }
}
