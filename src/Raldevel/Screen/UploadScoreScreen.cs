/*
 * Hosts an UploadScoreGui. Whether the screen was opened from a game over is stored at
 * construction and passed to the GUI when CreateGui builds it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using DordeRel.Screen;
using Raldevel.Gui.Popup;
using DordeRel.Input;
using DordeRel.GUI;

namespace Raldevel.Screen
{
    public class UploadScoreScreen : ZMenuScreen
    {
        bool fromGameOver;
        public UploadScoreScreen(ContentManager content, bool fromGameOver)
            : base(content)
        {
            this.fromGameOver = fromGameOver;
        }


        #region GUI Management

        protected override InputUIManager CreateGui()
        {
            return new UploadScoreGui(ScreenManager.SpriteBatch, content, ScreenManager, this, fromGameOver);
        }
        #endregion
    }
}
