/*
 * Collects mouse, keyboard and four-gamepad state each frame and turns it into menu queries:
 * select, accept, cancel, directional steps and pause. It registers itself as IInputService when
 * constructed and removes that registration in Dispose. Update must run once per frame before the
 * queries, because each wrapper compares its current snapshot with the previous one to spot new
 * presses. Per-user queries go through GlobalSettings.GetSettings.ActiveController. A keyboard
 * slot reads that user's key bindings, and a gamepad slot's Controller value is cast to a pad
 * index. A userIndex of -1 accepts input from any device.
 */
#region using statements

using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using DordeRel.Common;
using Raldevel.Story;

#endregion

namespace DordeRel.Input
{
    public class InputManager : GameComponent, IInputService
    {
        /// <summary>
        /// Size of gamePad; slots 0 to 3 match PlayerIndex One to Four through IntToIndex and the
        /// (int) casts below.
        /// </summary>
        private const int maxGamePads = 4;

        #region Declaration Section

        public readonly ZGamepad[] gamePad = new ZGamepad[maxGamePads];
        public ZMouse Mouse { get; private set; }
        public ZKeyboard Keyboard { get; private set; }

        /// <summary>
        /// True only when player slots 0 and 1 are both set to the keyboard, so the two players
        /// share it through BindKeys and BindKeys2.
        /// </summary>
        public bool BothKeyboard
        {
            get
            {
                return ((GlobalSettings.GetSettings.ActiveController[0] == Controller.KeyBoard) &&
                         (GlobalSettings.GetSettings.ActiveController[1] == Controller.KeyBoard));
            }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Creates the mouse and registers the input service
        /// </summary>
        /// <param name="game"></param>
        public InputManager(Game game)
            : base(game)
        {
            // Only the mouse exists after construction, yet the service is already reachable
            // through Z.Services before Initialize has run.
            Mouse = new ZMouse();
            Z.Services.AddService(typeof(IInputService), this);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Shifts every wrapper's current snapshot into its previous one, so later queries in this
        /// frame see presses that began since the last Update.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            Mouse.Update(gameTime);
            Keyboard.Update(gameTime);

            foreach (ZGamepad gp in gamePad)
                gp.Update(gameTime);
        }

        #endregion

        #region LoadContent and UnloadContent

        /// <summary>
        /// Keyboard and the four gamepads are built here, so Update and every query depend on
        /// Initialize having been called first.
        /// </summary>
        public override void Initialize()
        {
            Keyboard = new ZKeyboard();

            for (int i = 0; i < maxGamePads; i++)
            {
                // IntToIndex maps 0..3 to PlayerIndex One..Four, so gamePad[i] polls the same pad
                // that GetGamePadState((PlayerIndex)i) returns.
                gamePad[i] = new ZGamepad(IntToIndex(i));
            }
            
        }

        #endregion

        /// <summary>
        /// Indexes gamePad by the enum's integer value, so PlayerIndex One..Four land on slots
        /// 0..3.
        /// </summary>
        public ZGamepad GetGamePadState(PlayerIndex playerIndex)
        {
            return gamePad[(int)playerIndex];
        }

        /// <summary>
        /// With -1, a new A or Start on any pad counts, as do Enter, Space or either player's bound
        /// Fire key; otherwise the result depends on the device recorded for that player in
        /// ActiveController.
        /// </summary>
        public bool IsMenuSelect(int userIndex)
        {
            if (userIndex == -1)
                return gamePad.Any(gp => gp.IsNewButtonPress(Buttons.A) || gp.IsNewButtonPress(Buttons.Start))
                    || Keyboard.IsNewKeyPress(Keys.Enter) || Keyboard.IsNewKeyPress(Keys.Space) || Keyboard.IsNewKeyPress(GlobalSettings.GetSettings.BindKeys[(int)KeyAction.Fire]) || Keyboard.IsNewKeyPress(GlobalSettings.GetSettings.BindKeys2[(int)KeyAction.Fire]);
            else if (GlobalSettings.GetSettings.ActiveController[userIndex] == Controller.KeyBoard)
            {
                // Enter counts for a keyboard player only when GameData.GetData.Coop is false; in
                // coop only the player's own Fire binding selects.
                return Keyboard.IsNewKeyPress(userIndex, KeyAction.Fire) || (!GameData.GetData.Coop && Keyboard.IsNewKeyPress(Keys.Enter));
            }
            else if (GlobalSettings.GetSettings.ActiveController[userIndex] == Controller.NoGamePadDetected)
            {
                return false;
            }
            else
            {
                // Getting the gamepad index that is player is using in selection menus
                int index = (int)GlobalSettings.GetSettings.ActiveController[userIndex];
                // Any other Controller value is treated as a gamepad slot number, so the value
                // must be 0..3 to reach a valid slot.
                return gamePad[index].IsNewButtonPress(Buttons.A) ||
                    gamePad[index].IsNewButtonPress(Buttons.Start);
            }
        }

        /// <summary>
        /// Claims a device for userIndex and writes it into ActiveController. Enter assigns the
        /// keyboard; otherwise the lowest-numbered pad with a new A or Start press is stored as
        /// (Controller)i.
        /// </summary>
        public bool IsMenuAccepted(int userIndex)
        {
            if (Keyboard.IsNewKeyPress(Keys.Enter))
            {
                GlobalSettings.GetSettings.ActiveController[userIndex] = Controller.KeyBoard;
                return true;
            }

            for (int i = 0; i < maxGamePads; i++)
            {
                if (GetGamePadState((PlayerIndex)i).IsNewButtonPress(Buttons.A) ||
                    GetGamePadState((PlayerIndex)i).IsNewButtonPress(Buttons.Start))
                {
                    // Player 1 cannot take the pad player 0 already holds, and the method then
                    // returns false without checking higher pads. Example: player 0 is on pad 0,
                    // and pads 0 and 2 both press A; i=0 matches first, so the result is false.
                    if (userIndex == 1 && (int)GlobalSettings.GetSettings.ActiveController[0] == i)
                        return false;

                    GlobalSettings.GetSettings.ActiveController[userIndex] = (Controller)i;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Ignores per-user routing: a new Back on any pad, or Escape, always counts.
        /// </summary>
        public bool IsMenuHardCancel()
        {
            return gamePad.Any(gp => gp.IsNewButtonPress(Buttons.Back)) ||
                Keyboard.IsNewKeyPress(Keys.Escape);
        }

        /// <summary>
        /// Routes by device the same way as IsMenuSelect; with -1 the keyboard call checks both
        /// BindKeys and BindKeys2 for SecondaryFire.
        /// </summary>
        public bool IsMenuCancel(int userIndex)
        {
            if (userIndex == -1)
                return gamePad.Any(gp => gp.IsNewButtonPress(Buttons.B) || gp.IsNewButtonPress(Buttons.Back)) ||
                    Keyboard.IsNewKeyPress(Keys.Escape) || Keyboard.IsNewKeyPress(userIndex, KeyAction.SecondaryFire);
            else if (GlobalSettings.GetSettings.ActiveController[userIndex] == Controller.KeyBoard)
                return Keyboard.IsNewKeyPress(Keys.Escape) || Keyboard.IsNewKeyPress(userIndex, KeyAction.SecondaryFire);
            else if (GlobalSettings.GetSettings.ActiveController[userIndex] == Controller.NoGamePadDetected)
                return false;
            else
            {
                return gamePad[(int)GlobalSettings.GetSettings.ActiveController[userIndex]].IsNewButtonPress(Buttons.B) ||
                    gamePad[(int)GlobalSettings.GetSettings.ActiveController[userIndex]].IsNewButtonPress(Buttons.Back);
            }
        }

        /// <summary>
        /// Overload for the any-device case.
        /// </summary>
        public bool IsMenuCancel()
        {
            return IsMenuCancel(-1);
        }

        public bool IsMenuUp(int userIndex)
        {
            // In any-device mode the Up arrow is checked directly as well as the MoveUp bindings;
            // a pad counts on D-pad Up or when the left stick crosses 0.3 upward.
            if (userIndex == -1)
            {
                if (Keyboard.IsNewKeyPress(Keys.Up)) return true;
                return gamePad.Any(gp => gp.IsNewButtonPress(Buttons.DPadUp) || gp.IsNewThumbStickDirection(Buttons.LeftThumbstickUp))
                    || Keyboard.IsNewKeyPress(userIndex, KeyAction.MoveUp);
            }
            else if (GlobalSettings.GetSettings.ActiveController[userIndex] == Controller.KeyBoard)
                return Keyboard.IsNewKeyPress(userIndex, KeyAction.MoveUp);
            else if (GlobalSettings.GetSettings.ActiveController[userIndex] == Controller.NoGamePadDetected)
                return false;
            else
            {
                // A pad owned by the player is tested with the D-pad Up and LeftThumbstickUp
                // button flags rather than the 0.3 threshold of IsNewThumbStickDirection.
                return gamePad[(int)GlobalSettings.GetSettings.ActiveController[userIndex]].IsNewButtonPress(Buttons.DPadUp) ||
                    gamePad[(int)GlobalSettings.GetSettings.ActiveController[userIndex]].IsNewButtonPress(Buttons.LeftThumbstickUp);
            }
        }

        public bool IsMenuDown(int userIndex)
        {
            // Mirrors IsMenuUp with the Down arrow, the MoveDown binding and the downward stick.
            if (userIndex == -1)
            {
                if (Keyboard.IsNewKeyPress(Keys.Down)) return true;
                return gamePad.Any(gp => gp.IsNewButtonPress(Buttons.DPadDown) || gp.IsNewThumbStickDirection(Buttons.LeftThumbstickDown))
                    || Keyboard.IsNewKeyPress(userIndex, KeyAction.MoveDown);
            }
            else if (GlobalSettings.GetSettings.ActiveController[userIndex] == Controller.KeyBoard)
            {
                return Keyboard.IsNewKeyPress(userIndex, KeyAction.MoveDown);
            }
            else if (GlobalSettings.GetSettings.ActiveController[userIndex] == Controller.NoGamePadDetected)
            {
                return false;
            }
            else
            {
                return gamePad[(int)GlobalSettings.GetSettings.ActiveController[userIndex]].IsNewButtonPress(Buttons.DPadDown) ||
                    gamePad[(int)GlobalSettings.GetSettings.ActiveController[userIndex]].IsNewButtonPress(Buttons.LeftThumbstickDown);
            }
        }

        public bool IsMenuRight(int userIndex)
        {
            // Unlike Up and Down, the any-device branch has no direct arrow-key check; only the
            // MoveRight bindings of either player count.
            if (userIndex == -1)
                return gamePad.Any(gp => gp.IsNewButtonPress(Buttons.DPadRight) || gp.IsNewThumbStickDirection(Buttons.LeftThumbstickRight))
                    || Keyboard.IsNewKeyPress(userIndex, KeyAction.MoveRight);
            else if (GlobalSettings.GetSettings.ActiveController[userIndex] == Controller.KeyBoard)
                return Keyboard.IsNewKeyPress(userIndex, KeyAction.MoveRight);
            else if (GlobalSettings.GetSettings.ActiveController[userIndex] == Controller.NoGamePadDetected)
                return false;
            else
            {
                return gamePad[(int)GlobalSettings.GetSettings.ActiveController[userIndex]].IsNewButtonPress(Buttons.DPadRight) ||
                    gamePad[(int)GlobalSettings.GetSettings.ActiveController[userIndex]].IsNewButtonPress(Buttons.LeftThumbstickRight);
            }
        }

        /// <summary>
        /// Special function for the Quick Menu
        /// </summary>
        /// <returns></returns>
        public bool IsQuickMenuRight()
        {
            // Held-state check: true on every frame the direction is down, not just the first, and
            // it ignores ActiveController; -1 checks both players' MoveRight bindings.
            return gamePad.Any(gp => gp.IsButtonPress(Buttons.DPadRight) || gp.IsButtonPress(Buttons.LeftThumbstickRight))
                    || Keyboard.IsKeyPress(-1, KeyAction.MoveRight); 
        }


        public bool IsMenuLeft(int userIndex)
        {
            // Mirrors IsMenuRight for the left direction.
            if (userIndex == -1)
                return gamePad.Any(gp => gp.IsNewButtonPress(Buttons.DPadLeft) || gp.IsNewThumbStickDirection(Buttons.LeftThumbstickLeft))
                || Keyboard.IsNewKeyPress(userIndex, KeyAction.MoveLeft);
            else if (GlobalSettings.GetSettings.ActiveController[userIndex] == Controller.KeyBoard)
                return Keyboard.IsNewKeyPress(userIndex, KeyAction.MoveLeft);
            else if (GlobalSettings.GetSettings.ActiveController[userIndex] == Controller.NoGamePadDetected)
                return false;
            else
            {
                return gamePad[(int)GlobalSettings.GetSettings.ActiveController[userIndex]].IsNewButtonPress(Buttons.DPadLeft) ||
                    gamePad[(int)GlobalSettings.GetSettings.ActiveController[userIndex]].IsNewButtonPress(Buttons.LeftThumbstickLeft);
            }
        }

        /// <summary>
        /// Special function for the Quick Menu
        /// </summary>
        /// <returns></returns>
        public bool IsQuickMenuLeft()
        {
            // Held-state mirror of IsQuickMenuRight.
            return gamePad.Any(gp => gp.IsButtonPress(Buttons.DPadLeft) || gp.IsButtonPress(Buttons.LeftThumbstickLeft))
                || Keyboard.IsKeyPress(-1, KeyAction.MoveLeft);
        }

        public bool IsPauseGame()
        {
            // A new Back or Start on any pad, or Escape, pauses whichever device the players own,
            // so Back and Escape also satisfy IsMenuHardCancel in the same frame.
            return gamePad.Any(gp => gp.IsNewButtonPress(Buttons.Back) || gp.IsNewButtonPress(Buttons.Start)) ||
                Keyboard.IsNewKeyPress(Keys.Escape);
        }

        protected override void Dispose(bool disposing)
        {
            // Removes the service registered in the constructor.
            Z.Services.RemoveService(typeof(IInputService));
        }

        private PlayerIndex IntToIndex(int index)
        {
            // 0 and any out-of-range value fall to the default and map to PlayerIndex.One; for
            // example, 2 gives Three.
            switch (index)
            {
                case 1:
                    return PlayerIndex.Two;
                case 2:
                    return PlayerIndex.Three;
                case 3:
                    return PlayerIndex.Four;
                default:
                    return PlayerIndex.One;
            }
        }
    }
}
