/*
 * Draws one texture as a background-layer element, using the layout helpers it inherits through
 * ZTexture to size, place and crop that texture inside the element's corner box.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using DordeRel.GUI;
using DordeRel.Graphics;

namespace DordeRel.GUI
{
    public class Background : ZTexture
    {
        private Rectangle filled, source;

        public Background(Rectangle drawArea, int drawTexture)
            : base(drawArea, drawTexture)
        {
            DrawOrder = UIDrawOrder.BackGround;
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // The two rectangles are cached and rebuilt only while drawChanged is set, which the
            // position setters raise. CalculateSource must run after GetDrawArea because it trims
            // and shifts filled through ref.
            if (drawChanged)
            {
                filled = GetDrawArea(StupidTextureLinker.Textures[drawTexture]);
                source = CalculateSource(StupidTextureLinker.Textures[drawTexture], ref filled, Alignment);
                drawChanged = false;
            }
          
            spriteBatch.Draw(StupidTextureLinker.Textures[drawTexture], filled, source, Color);
        }
    }
}
