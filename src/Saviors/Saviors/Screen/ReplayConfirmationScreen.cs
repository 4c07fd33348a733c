/*
 * Asks for confirmation about a named replay, using the ScreenManager passed to the constructor.
 * CreateGui builds the ReplayConfirmation GUI only once and returns the same one on any later
 * call. Update makes the GUI visible while the screen is active. When the GUI's state is No,
 * Update marks the GUI expired and removes this screen.
 */
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;
using DordeRel.Screen;
using DordeRel.GUI;
using Raldevel.Gui;

namespace Saviors.Saviors.Screen
{
    public class ReplayConfirmationScreen : ZMenuScreen
    {
        string replayName;
        ReplayConfirmation replayGui;
        public ReplayConfirmationScreen(ContentManager content, ScreenManager screenManager, string replayName)
            : base(content)
        {
            // The screenManager field is assigned here directly from the argument, and CreateGui
            // later uses it for the sprite batch.
            this.screenManager = screenManager;
            this.replayName = replayName;
        }


        #region GUI Management

        protected override InputUIManager CreateGui()
        {
            if (replayGui == null)
            {
                replayGui = new ReplayConfirmation(screenManager.SpriteBatch, content, replayName);
            }
            return replayGui;
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            if (ScreenState == DordeRel.Screen.ScreenState.Active)
            {
                replayGui.Visible = true;
            }
            // HasExpired is set before RemoveScreen, and base.Update still runs afterwards in the
            // same call.
            if (replayGui.State == ReplayConfirmation.ButtonState.No)
            {
                replayGui.HasExpired = true;
                screenManager.RemoveScreen(this);
            }
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }
        #endregion
    }
}
