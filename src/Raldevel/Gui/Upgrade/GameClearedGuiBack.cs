/*
 * A UI manager layer that shows a single background texture over the whole of the graphics
 * service's BackArea, registered at the background-texture draw order.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using DordeRel.Graphics;
using DordeRel.GUI;
using Alignment = DordeRel.GUI.Alignment;
using Raldevel.GUI;
using DordeRel.Common;

namespace Raldevel.Gui.Upgrade
{
    public class GameClearedGuiBack :InputUIManager
    {
        private Background back;
        private ZLabel score;
        private ZLabel level;
        private SpriteFont scorefont;
        protected ZTexture darkener;

        public GameClearedGuiBack(SpriteBatch spriteBatch, ContentManager content)
            : base(spriteBatch, content, true)
        {
            DrawOrder = DrawOrdering.BackgroundTexture;
        }

        public override void Initialize()
        {
            base.Initialize();

            IGraphicsContainerService graphics = Z.Services.GetService(typeof(IGraphicsContainerService)) as IGraphicsContainerService;
            // The origin is zeroed so that only the size of BackArea is used and the background
            // starts at the top-left corner.
            screenArea = graphics.BackArea.Bounds;
            screenArea.X = 0;
            screenArea.Y = 0;

            // Corner fractions 0 to 1 make the background's box the whole area; AddElement hands
            // the background to the manager.
            back = new Background(screenArea, (StupidTextureLinker.LoadTexture("gameclearedback", TextureType.Sprite))) { PosTopLeft = new Vector2(0, 0), PosBotRight = new Vector2(1, 1), Alignment = Alignment.VerticalFillHCenter };
            AddElement(back);

        }

    }
}
