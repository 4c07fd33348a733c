/*
 * Co-op player assignment page that has no buttons and prompts each of two players, through a
 * pulsing label, to press fire. While StupidLinker.CoopFlag is set, HandleInput first waits for
 * player one on either keyboard binding set or on controller 0. It then waits for player two on
 * the remaining keyboard set or on controller 1, recording which binding set each player chose.
 * After player two, the binding sets are swapped if needed and saved, the co-op flag and selection
 * state are cleared, and MenuPosition moves to Continue or NewGame. Cancel at either step clears
 * the same state and backs out through GoBack.
 */
using System;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using DordeRel.Common;
using DordeRel.GUI;
using Alignment = DordeRel.GUI.Alignment;
using Raldevel.Story;
using Microsoft.Xna.Framework;
using Raldevel.Screen;
using Raldevel.Common;
using Microsoft.Xna.Framework.Input;
using DordeRel.Audio;
using DordeRel.Input;
using DordeRel.Graphics;

namespace Raldevel.Gui.MainMenu
{
    public class ControllerSelectGui : QuickMainMenu
    {
        /// <summary>
        /// A single value so GetButtonIndexes returns a non-empty set; no button is built from it,
        /// because AddButtons is overridden empty.
        /// </summary>
        enum StartGameButtonEnum
        {
            Start = 0,
        }

        int startFont;
        ZLabel startLabel;

        /// <summary>
        /// Records which keyboard binding set a player chose: 0 for BindKeys, 1 for BindKeys2, or
        /// null when the choice came from menu accept on a controller index.
        /// </summary>
        private int? player1KeyboardIndex = null;
        private int? player2KeyboardIndex = null;
        /// <summary>
        /// The label color captured after creation; Update scales this stored color rather than the
        /// current one, so the pulse does not compound.
        /// </summary>
        private Color originalColor;

        private bool signedIn = false;

        /// <summary>
        /// Pulse state: time moves between 0 and 1, rising while timeUp is true and falling
        /// otherwise.
        /// </summary>
        private bool timeUp = true;
        private float time = 0;
        /// <summary>
        /// False while waiting for player one, true while waiting for player two.
        /// </summary>
        private bool playerOneInitialized = false;

        protected int clickSound;
        protected int cancelSound;

        /// <summary>
        /// Sound names registered in Initialize; HandleInput plays the resulting handles.
        /// </summary>
        protected string clickSoundText = "menuclicksound";
        protected string cancelSoundText = "menucancelsound";

        public ControllerSelectGui(SpriteBatch spriteBatch, ContentManager content)
            : base(spriteBatch, content)
        {
        }

        public override void Initialize()
        {
            base.Initialize();

            this.startFont = StupidTextureLinker.LoadFont(UIManager.fontsFolder + "MainMenuHeader");
            this.menuIndexShift = 1;

            this.startLabel = new ZLabel(this.screenArea, this.startFont)
            {
                PosTopLeft = new Vector2(0.15f, 0.55f),
                PosBotRight = new Vector2(0.85f, 0.7f),
                Text = "Press Start to continue",
                Alignment = Alignment.Left | Alignment.VerticalCenter | Alignment.MaintainAspectRatio
            };

            this.clickSound = (Z.Services.GetService(typeof(ISoundService)) as ISoundService).RegisterImportantSounds(this.clickSoundText);
            this.cancelSound = (Z.Services.GetService(typeof(ISoundService)) as ISoundService).RegisterImportantSounds(this.cancelSoundText);

            this.originalColor = startLabel.Color;

            this.AddElement(this.startLabel);
        }

        /// <summary>
        /// Overridden empty so the page has no buttons; the buttons list stays empty for the base
        /// input loop and the tip lookup.
        /// </summary>
        protected override void AddButtons()
        {
        }

        public override void HandleInput(IInputService input, int userIndex)
        {
            // Does not call base.HandleInput, so the base cursor hiding and cancel handling are
            // replaced by the cancel check below. While CoopFlag is false, all input is ignored.
            if (StupidLinker.CoopFlag)
            {

                // The label text is rewritten on every call, naming the story roles when in story
                // mode.
                if (this.playerOneInitialized == false)
                {
                    if (GameData.GetData.GameMode == GameModeEnum.StoryMode)
                    {
                        this.startLabel.Text = "Main pilot \n";
                    }
                    else
                    {
                        this.startLabel.Text = "Player 1 \n";
                    }

                    this.startLabel.Text += "Equipped with front weapon \npress fire";

                    // BindKeys2 is tested before BindKeys, and both keyboards before controller 0,
                    // so if several are pressed in one frame the first match wins.
                    if (input.Keyboard.IsNewKeyPress(GlobalSettings.GetSettings.BindKeys2[(int)KeyAction.Fire]))
                    {
                        this.player1KeyboardIndex = 1;
                        this.playerOneInitialized = true;
                    }
                    else if (input.Keyboard.IsNewKeyPress(GlobalSettings.GetSettings.BindKeys[(int)KeyAction.Fire]))
                    {
                        this.player1KeyboardIndex = 0;
                        this.playerOneInitialized = true;
                    }
                    else if (input.IsMenuAccepted(0))
                    {
                        this.player1KeyboardIndex = null;
                        this.playerOneInitialized = true;
                    }

                    if (this.playerOneInitialized)
                    {
                        (Z.Services.GetService(typeof(ISoundService)) as ISoundService).PlayImportantSound(this.clickSound, 0.5f, 0f);
                    }

                    // Only a keyboard pick sets ActiveController[0] to KeyBoard; a controller pick
                    // leaves the stored entry as it was.
                    if (this.player1KeyboardIndex.HasValue)
                    {
                        GlobalSettings.GetSettings.ActiveController[0] = Controller.KeyBoard;
                    }
                }
                else
                {
                    if (GameData.GetData.GameMode == GameModeEnum.StoryMode)
                    {
                        this.startLabel.Text = "Sidekick \n";
                    }
                    else
                    {
                        this.startLabel.Text = "Player 2 \n";
                    }

                    this.startLabel.Text += "Equipped with side weapon \n";
                    this.startLabel.Text += "press fire";

                    bool hasBeenPressed = false;
                    // Player two cannot take the binding set player one already holds; when player
                    // one chose a controller, both sets remain open. Controller 1 accepts through
                    // IsMenuAccepted(1).
                    if ((this.player1KeyboardIndex != 1) && input.Keyboard.IsNewKeyPress(GlobalSettings.GetSettings.BindKeys2[(int)KeyAction.Fire]))
                    {
                        this.player2KeyboardIndex = 1;
                        hasBeenPressed = true;
                    }
                    else if ((this.player1KeyboardIndex != 0) && input.Keyboard.IsNewKeyPress(GlobalSettings.GetSettings.BindKeys[(int)KeyAction.Fire]))
                    {
                        this.player2KeyboardIndex = 0;
                        hasBeenPressed = true;
                    }
                    else if (input.IsMenuAccepted(1))
                    {
                        this.player2KeyboardIndex = null;
                        hasBeenPressed = true;
                    }

                    if (hasBeenPressed)
                    {
                        (Z.Services.GetService(typeof(ISoundService)) as ISoundService).PlayImportantSound(this.clickSound, 0.5f, 0f);

                        if (this.player2KeyboardIndex.HasValue)
                        {
                            GlobalSettings.GetSettings.ActiveController[1] = Controller.KeyBoard;
                        }

                        // The swap leaves player one on BindKeys and player two on BindKeys2.
                        // Example: player one chose 1 and player two chose 0, and a single swap
                        // fixes both. If player one chose a controller and player two chose 0, the
                        // swap moves player two's keys into BindKeys2. Player one on 0 with player
                        // two on 1 needs no swap.
                        if (this.player1KeyboardIndex == 1 || this.player2KeyboardIndex == 0)
                        {
                            Keys[] old = GlobalSettings.GetSettings.BindKeys;
                            GlobalSettings.GetSettings.BindKeys = GlobalSettings.GetSettings.BindKeys2;
                            GlobalSettings.GetSettings.BindKeys2 = old;
                            GlobalSettings.GetSettings.SaveSettings();
                        }

                        // Reset so that a later visit to this page starts again at player one.
                        StupidLinker.CoopFlag = false;
                        this.playerOneInitialized = false;
                        this.player1KeyboardIndex = null;
                        this.player2KeyboardIndex = null;

                        // CoopContinued is left set on this path, unlike the cancel path, which
                        // clears it.
                        if (StupidLinker.CoopContinued)
                        {
                            this.MenuPosition = MainMenuPosition.Continue;
                        }
                        else
                        {
                            this.MenuPosition = MainMenuPosition.NewGame;
                        }
                        this.startLabel.Text = "";
                    }
                }

                // Cancel is checked even in the frame a player was assigned, and it uses the
                // parameterless IsMenuCancel rather than the userIndex overload.
                if (input.IsMenuCancel())
                {
                    StupidLinker.CoopFlag = false;
                    (Z.Services.GetService(typeof(ISoundService)) as ISoundService).PlayImportantSound(this.cancelSound, 0.5f, 0f);
                    this.player1KeyboardIndex = null;
                    this.player2KeyboardIndex = null;
                    this.playerOneInitialized = false;
                    // GoBack runs before CoopContinued is cleared, because GoBack reads it to
                    // choose between MainMenu and DifficultySelect.
                    this.GoBack();
                    StupidLinker.CoopContinued = false;
                    this.startLabel.Text = "";
                }
            }
        }

        /// <summary>
        /// There are no buttons, so nothing is ever reported as pressed.
        /// </summary>
        protected override void ButtonPressed(int i)
        {
        }

        protected override void GoBack()
        {
            if (StupidLinker.CoopContinued)
            {
                this.MenuPosition = MainMenuPosition.MainMenu;
            }
            else
            {
                this.MenuPosition = MainMenuPosition.DifficultySelect;
            }
        }

        /// <summary>
        /// The base update runs first, then the label pulse. time rises by zTime.F per call up to
        /// 1, then falls back to 0, and the color multiplier time/2 + 0.5 moves between 0.5 and 1.
        /// For example, time 0.4 gives 0.7 of the original RGB.
        /// </summary>
        public override void Update(ZGameTime zTime)
        {
            base.Update(zTime);

            if (this.timeUp)
            {
                this.time += zTime.F;
                if (time > 1)
                {
                    this.time = 1;
                    this.timeUp = !this.timeUp;
                }
            }
            else
            {
                this.time -= zTime.F;
                if (time < 0)
                {
                    this.time = 0;
                    this.timeUp = !this.timeUp;
                }
            }

            this.startLabel.Color = new Color(this.originalColor.ToVector3() * ((this.time / 2) + 0.5f));
        }

        protected override Array GetButtonIndexes()
        {
            return Enum.GetValues(typeof(StartGameButtonEnum));
        }

        /// <summary>
        /// Returns empty text for every index; with no buttons, the tip lookup falls through to
        /// GetTipsKey2 instead.
        /// </summary>
        protected override string GetText(int index)
        {
            return "";
        }

        /// <summary>
        /// Overridden empty because QuickMainMenu.Selected indexes buttons[0], and this page has no
        /// buttons.
        /// </summary>
        public override void Selected()
        {
        }

        protected override string MenuTitle
        {
            get { return ""; }
        }
    }
}
