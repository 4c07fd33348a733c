/*
 * Shows the return-to-title popup: CreateGui builds a TitleScreenPopUp. Update reassigns
 * gUIManager to that popup on every frame before base.Update, so it stays the GUI that receives
 * updates. Window resizes are ignored.
 */
using Microsoft.Xna.Framework.Content;
using Raldevel.Gui;
using Raldevel.Story;
using DordeRel.Screen;
using DordeRel.Input;
using Raldevel.Gui.Popup;
using DordeRel.GUI;

namespace Raldevel.Screen
{
    public class ReturnToTitleScreen : ZMenuScreen
    {
        TitleScreenPopUp titleGui;
        public ReturnToTitleScreen(ContentManager content)
            : base(content)
        {
        }


        #region GUI Management

        protected override InputUIManager CreateGui()
        {
            titleGui = new TitleScreenPopUp(ScreenManager.SpriteBatch, content, ScreenManager, this);
            return titleGui;
        }

        public override void Update(Microsoft.Xna.Framework.GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // titleGui is set in CreateGui; the popup stays active whatever gUIManager held
            // before.
            gUIManager = titleGui;
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override void GameWindowResized()
        {
        }

        #endregion
    }
}
