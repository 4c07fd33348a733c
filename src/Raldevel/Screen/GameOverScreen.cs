using Microsoft.Xna.Framework.Content;
using DordeRel.GUI;
using DordeRel.Screen;
using Raldevel.Gui.Popup;

namespace Raldevel.Screen
{
    /// <summary>
    /// The game-over menu over the stage that ended, or over the end of a practice or a replay.
    /// </summary>
    public class GameOverScreen : ZMenuScreen
    {
        public GameOverScreen(ContentManager content)
            : base(content)
        {
        }

        protected override InputUIManager CreateGui()
        {
            return new GameOverGui(ScreenManager.SpriteBatch, content, ScreenManager, this);
        }
    }
}
