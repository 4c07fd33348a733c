/*
 * Keeps the previous and current keyboard snapshots, shifted on each Update. It answers held or
 * newly pressed queries for a raw key or for a KeyAction looked up in the per-player binding
 * arrays.
 */
#region using statements

using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using DordeRel.Common;

#endregion

namespace DordeRel.Input
{
    public class ZKeyboard
    {
        #region Data

        private KeyboardState currentKeyboardState;
        private KeyboardState lastKeyboardState;

        #endregion

        public ZKeyboard()
        {
            currentKeyboardState = Keyboard.GetState();
            // Equal snapshots at start stop a key held during construction from reading as a new
            // press.
            lastKeyboardState = currentKeyboardState;
        }

        public void Update(GameTime gameTime)
        {
            lastKeyboardState = currentKeyboardState;
            currentKeyboardState = Keyboard.GetState();
        }

        public bool IsNewKeyPress(Keys key)
        {
            return (currentKeyboardState.IsKeyDown(key) &&
                    lastKeyboardState.IsKeyUp(key));
        }

        /// <summary>
        /// userIndex 0 reads BindKeys and 1 reads BindKeys2; any other value, such as -1, is true
        /// if either binding is held. The action's integer value indexes both arrays.
        /// </summary>
        public bool IsKeyPress(int userIndex, KeyAction action)
        {
            if (userIndex == 0)
            {
                return IsKeyPress(GlobalSettings.GetSettings.BindKeys[(int)action]); 
            }
            else if (userIndex == 1)
            {
                return IsKeyPress(GlobalSettings.GetSettings.BindKeys2[(int)action]); 
            }
            else
            {
                return IsKeyPress(GlobalSettings.GetSettings.BindKeys[(int)action]) ||
                    IsKeyPress(GlobalSettings.GetSettings.BindKeys2[(int)action]);
            }
        }

        /// <summary>
        /// Routes players to bindings the same way as IsKeyPress, but is true only on the frame a
        /// key goes down.
        /// </summary>
        public bool IsNewKeyPress(int userIndex, KeyAction action)
        {
            if (userIndex == 0)
            {
                return IsNewKeyPress(GlobalSettings.GetSettings.BindKeys[(int)action]); 
            }
            else if (userIndex == 1)
            {
                return IsNewKeyPress(GlobalSettings.GetSettings.BindKeys2[(int)action]); 
            }
            else
            {
                return IsNewKeyPress(GlobalSettings.GetSettings.BindKeys[(int)action]) ||
                    IsNewKeyPress(GlobalSettings.GetSettings.BindKeys2[(int)action]);
            }
        }

        public bool IsKeyPress(Keys key)
        {
            // A Keys.None entry in a binding array always yields false here.
            if (key == Keys.None)
                return false;

            return currentKeyboardState.IsKeyDown(key);
        }
    }
}
