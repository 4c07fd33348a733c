using System.Collections.Generic;
using System.Reflection;
using DordeRel.Common;
using DordeRel.Graphics;
using DordeRel.GUI;
using DordeRel.Input;
using DordeRel.Screen;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Raldevel.Gui.MainMenu;
using Raldevel.Gui.Popup;
using Raldevel.Result;
using Raldevel.Screen;
using Xunit;

namespace Saviors.Tests
{
    public class GuiTests : System.IDisposable
    {
        /// <summary>
        /// Lets the menu sounds of a test end, so that the next test finds no voice playing.
        /// </summary>
        public void Dispose()
        {
            DordeRel.Audio.SoundService sounds = (DordeRel.Audio.SoundService)Z.Services.GetService(typeof(DordeRel.Audio.ISoundService));
            for (int i = 0; i < 100 && sounds.Playing > 0; i++)
                System.Threading.Thread.Sleep(10);
        }

        /// <summary>
        /// Menu input as the menus read it; keys pressed here reach ZKeyboard through MonoGame's key list.
        /// </summary>
        private class MenuInput : IInputService
        {
            public bool Up, Down, Left, Right, Accept, Cancel;
            public ZMouse Mouse { get; } = new ZMouse();
            public ZKeyboard Keyboard { get; } = new ZKeyboard();

            /// <summary>
            /// A fresh input for the running test game, with the mouse in the corner.
            /// </summary>
            public static MenuInput Start()
            {
                TestGame.Frames(1);
                MenuInput input = new MenuInput();
                input.MoveMouse(Vector2.Zero);
                return input;
            }

            /// <summary>
            /// Holds the keys down for one frame of this input, then releases them.
            /// </summary>
            public void PressKeys(params Keys[] keys)
            {
                List<Keys> down = (List<Keys>)typeof(Microsoft.Xna.Framework.Input.Keyboard)
                    .GetField("_keys", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                down.AddRange(keys);
                Keyboard.Update(null);
                down.Clear();
            }

            public void MoveMouse(Vector2 position)
            {
                Microsoft.Xna.Framework.Input.Mouse.SetPosition((int)position.X, (int)position.Y);
                Mouse.Update(null);
            }

            public ZGamepad GetGamePadState(PlayerIndex playerIndex) { return new ZGamepad(playerIndex); }
            public bool IsMenuSelect(int userIndex) { return Accept; }
            public bool IsMenuAccepted(int userIndex) { return Accept; }
            public bool IsMenuHardCancel() { return Cancel; }
            public bool IsMenuCancel() { return Cancel; }
            public bool IsMenuCancel(int userIndex) { return Cancel; }
            public bool IsMenuUp(int userIndex) { return Up; }
            public bool IsMenuDown(int userIndex) { return Down; }
            public bool IsMenuLeft(int userIndex) { return Left; }
            public bool IsMenuRight(int userIndex) { return Right; }
            public bool IsQuickMenuLeft() { return Left; }
            public bool IsQuickMenuRight() { return Right; }
            public bool IsPauseGame() { return false; }
        }

        private static SpriteBatch Batch
        {
            get { return new SpriteBatch(TestGame.Game.GraphicsDevice); }
        }

        /// <summary>
        /// One frame of the menu with a single input flag set.
        /// </summary>
        private static void Step(InputUIManager menu, MenuInput input, ref bool flag, int times = 1)
        {
            for (int i = 0; i < times; i++)
            {
                input.Keyboard.Update(null);
                flag = true;
                menu.HandleInput(input, -1);
                flag = false;
                menu.HandleInput(input, -1);
                menu.Update(new ZGameTime(new GameTime()));
            }
        }

        private static void ForgetSettings()
        {
            System.IO.File.Delete(GlobalSettings.FileName);
            GlobalSettings.Reload();
        }

        private class HelpMenu : HelpSelectGui
        {
            public HelpMenu() : base(Batch, TestGame.Game.Content) { }
            public List<CombinedButton> Buttons { get { return buttons; } }
        }

        [Fact]
        public void MenuBrowsingWrapsSkipsDisabledItemsFollowsTheMouseAndPresses()
        {
            MenuInput input = MenuInput.Start();
            GraphicsContainer container = Z.Services.GetService(typeof(IGraphicsContainerService)) == null
                ? new GraphicsContainer(TestGame.Game.GraphicsDevice, Batch) : null;
            HelpMenu menu = new HelpMenu();
            menu.Initialize();
            if (container != null)
                container.Dispose();
            menu.Selected();
            menu.Draw(new GameTime(), null);
            Assert.True(menu.Buttons[0].Selected);

            Step(menu, input, ref input.Up);
            Assert.True(menu.Buttons[4].Selected);
            Assert.False(menu.Buttons[0].Selected);
            Step(menu, input, ref input.Down);
            Assert.True(menu.Buttons[0].Selected);

            menu.Buttons[1].Enabled = false;
            Step(menu, input, ref input.Down);
            Assert.True(menu.Buttons[2].Selected);
            Step(menu, input, ref input.Up);
            Assert.True(menu.Buttons[0].Selected);

            CombinedButton target = menu.Buttons[3];
            Vector2 centre = (target.PosTopLeft + target.PosBotRight) / 2;
            input.MoveMouse(centre * new Vector2(Z.DisplayArea.Width, Z.DisplayArea.Height));
            menu.HandleInput(input, -1);
            Assert.True(target.Selected);

            Step(menu, input, ref input.Up);
            Step(menu, input, ref input.Accept);
            Assert.Equal(MainMenuPosition.Arcade_Gameplay, menu.MenuPosition);
            Step(menu, input, ref input.Cancel);
            Assert.Equal(MainMenuPosition.MainMenu, menu.MenuPosition);
        }

        [Fact]
        public void VolumeBarFollowsLeftAndRightOnlyWhileSelected()
        {
            MenuInput input = MenuInput.Start();
            VolumeBar bar = new VolumeBar(Z.DisplayArea, null, null) { MaxValue = 100, Value = 50 };

            input.Right = true;
            Assert.False(bar.HandleInput(input, -1));
            Assert.Equal(50f, bar.Value);

            bar.Select();
            Assert.True(bar.HandleInput(input, -1));
            Assert.True(bar.Value > 50);
            input.Right = false;
            input.Left = true;
            for (int i = 0; i < 30; i++)
                bar.HandleInput(input, -1);
            Assert.Equal(0f, bar.Value);
        }

        [Fact]
        public void ControlsMenuRebindsAKeyAndSavesIt()
        {
            MenuInput input = MenuInput.Start();
            ControlSetupGui menu = new ControlSetupGui(Batch, TestGame.Game.Content, false);
            menu.Initialize();
            menu.Selected();

            Step(menu, input, ref input.Down);
            Step(menu, input, ref input.Accept);
            input.PressKeys(Keys.Escape);
            menu.HandleInput(input, -1);
            Assert.Equal(Keys.Down, GlobalSettings.GetSettings.BindKeys[(int)KeyAction.MoveDown]);

            Step(menu, input, ref input.Accept);
            input.PressKeys(Keys.T);
            menu.HandleInput(input, -1);
            GlobalSettings.Reload();
            Assert.Equal(Keys.T, GlobalSettings.GetSettings.BindKeys[(int)KeyAction.MoveDown]);

            Step(menu, input, ref input.Cancel);
            Assert.Equal(MainMenuPosition.MainMenu, menu.MenuPosition);
            ForgetSettings();
        }

        private class NameSelector : PlayerNameSelector
        {
            public NameSelector() : base(Batch, TestGame.Game.Content, false) { }
            public CombinedButton Accept { get { return buttons[buttons.Count - 1]; } }
        }

        [Fact]
        public void NameSelectorTakesTenLettersAcceptsTwoAndSavesTheName()
        {
            MenuInput input = MenuInput.Start();
            NameSelector menu = new NameSelector();
            menu.Initialize();
            menu.Selected();

            Step(menu, input, ref input.Right);
            Step(menu, input, ref input.Left);
            Step(menu, input, ref input.Accept);
            Assert.False(menu.Accept.Enabled);
            Step(menu, input, ref input.Accept);
            Assert.True(menu.Accept.Enabled);
            Step(menu, input, ref input.Accept, 10);

            Step(menu, input, ref input.Down, 4);
            Step(menu, input, ref input.Right, 3);
            Assert.True(menu.Accept.Selected);
            Step(menu, input, ref input.Accept);
            Assert.Equal(MainMenuPosition.MainMenu, menu.MenuPosition);
            GlobalSettings.Reload();
            Assert.Equal("AAAAAAAAAA", GlobalSettings.GetSettings.PlayerName);
            ForgetSettings();
        }

        [Fact]
        public void SettingsMenuSavesWhatWasChosen()
        {
            MenuInput input = MenuInput.Start();
            SettingsGui menu = new SettingsGui(TestGame.Screens, Batch, TestGame.Game.Content, false);
            menu.Initialize();
            menu.Selected();

            Step(menu, input, ref input.Down);
            Step(menu, input, ref input.Right);
            Step(menu, input, ref input.Down, 2);
            Step(menu, input, ref input.Left);
            Step(menu, input, ref input.Down, 6);
            Step(menu, input, ref input.Accept);

            Assert.Equal(MainMenuPosition.ApplySettings, menu.MenuPosition);
            GlobalSettings.Reload();
            Assert.False(GlobalSettings.GetSettings.VerticalSync);
            Assert.Equal(0.95f, GlobalSettings.GetSettings.MasterVolume, 3);
            Assert.Equal(0.8f, GlobalSettings.GetSettings.MusicVolume, 3);
            ForgetSettings();
        }

        private class Owner : GameScreen
        {
            public override void GameWindowResized() { }
        }

        [Fact]
        public void PopupPressPassesTheFunctionValueAndCancelGoesBack()
        {
            MenuInput input = MenuInput.Start();
            foreach (bool cancel in new[] { false, true })
            {
                Owner owner = new Owner();
                TestGame.Screens.AddScreen(owner, null);
                ResultManager.GetData.StateOfGame.NewGameWarningStatus = 0;
                TutorialWarningGui menu = new TutorialWarningGui(Batch, TestGame.Game.Content, "Warning", TestGame.Screens, owner, false,
                    TutorialWarningGui.TutorialWarningLayout.NoTutorial, false);
                menu.Initialize();

                Step(menu, input, ref input.Down);
                if (cancel)
                    Step(menu, input, ref input.Cancel);
                else
                    Step(menu, input, ref input.Accept);

                Assert.Equal(cancel ? 0 : 1, ResultManager.GetData.StateOfGame.NewGameWarningStatus);
                Assert.DoesNotContain(owner, TestGame.Screens.GetScreens());
            }
        }
    }
}
