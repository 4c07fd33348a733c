/*
 * Runs the pause menu, which switches between three GUIs by reassigning gUIManager. CreateGui
 * builds the settings and control-setup GUIs once and returns the pause GUI as the starting one.
 * Each Update first reads the current GUI's requested position and switches if needed. It then
 * resets that position to NoChange, so a request acts only once, and only then calls base.Update.
 * On resize the full display area goes to all three GUIs.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using DordeRel.Screen;
using DordeRel.Input;
using DordeRel.Common;
using Raldevel.Gui;
using Raldevel.Player;
using Raldevel.Story;
using DordeRel.Audio;
using Raldevel.Gui.Popup;
using Raldevel.Gui.MainMenu;
using DordeRel.GUI;

namespace Raldevel.Screen
{
    public class PauseMenuScreen : ZMenuScreen
    {
        SettingsGui settingsGui; ControlSetupGui controlsGui; PauseMenuGui mainGui;


        public PauseMenuScreen(ContentManager content)
            : base(content)
        {
        }

        #region GUI Management

        protected override DordeRel.GUI.InputUIManager CreateGui()
        {
            settingsGui = new SettingsGui(screenManager, screenManager.SpriteBatch, content, false);
            controlsGui = new ControlSetupGui(screenManager.SpriteBatch, content, false);
            // Both sub-GUIs are initialized here, once, and are later switched to without being
            // rebuilt.
            settingsGui.Initialize();
            controlsGui.Initialize();
            mainGui = new PauseMenuGui(ScreenManager.SpriteBatch, content, ScreenManager, this);

            return mainGui;
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            if (gUIManager is PauseMenuGui)
            {
                PauseMenuGui pmg = gUIManager as PauseMenuGui;
                // Controls and Settings hand control to that sub-GUI and call its Selected. Any
                // other position keeps the pause GUI.
                if (pmg.Position == MainMenuPosition.Controls)
                {
                    gUIManager = controlsGui;
                    controlsGui.Selected();
                }
                else if (pmg.Position == MainMenuPosition.Settings)
                {
                    gUIManager = settingsGui;
                    settingsGui.Selected();
                }
                // Cleared even when nothing was switched, so an old value is never acted on in a
                // later frame.
                pmg.Position = MainMenuPosition.NoChange;
            }
            else if (gUIManager is BaseMainMenuGui)
            {
                BaseMainMenuGui bmg = gUIManager as BaseMainMenuGui;
                if (bmg.MenuPosition == MainMenuPosition.MainMenu)
                {
                    gUIManager = mainGui;
                }
                else if (bmg.MenuPosition == MainMenuPosition.ApplySettings)
                {
                    (screenManager.Game as ZGame).ResetGraphics();
                    gUIManager = mainGui;
                }
                bmg.MenuPosition = MainMenuPosition.NoChange;
            }
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override void GameWindowResized()
        {
            // Unlike the gameplay screens, these GUIs get the whole display area, with no
            // aspect-ratio fitting.
            Rectangle newDisplay = Z.DisplayArea;
            settingsGui.GameWindowResized(newDisplay);
            controlsGui.GameWindowResized(newDisplay);
            mainGui.GameWindowResized(newDisplay);
        }
        #endregion
    }
}
