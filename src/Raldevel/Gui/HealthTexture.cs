/*
 * Draws a texture tinted from red through yellow to green according to Value over MaxValue,
 * recomputing its layout on every draw and never cropping.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using DordeRel.GUI;
using DordeRel.Graphics;
using DordeRel.Common;

namespace Raldevel.GUI
{
    public class HealthTexture : ZTexture
    {
        public float Percentage { get; set; }

        public HealthTexture(Rectangle drawArea, int drawTexture)
            : base(drawArea, drawTexture)
        {}

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            Rectangle drawArea = GetDrawArea(StupidTextureLinker.Textures[drawTexture]);
            Percentage = Value / MaxValue;

            // Needs MaxValue above zero. Red is 2 - 2p held within 0 to 1, and green is 2p. For
            // example, p 0.25 gives red 1 and green 0.5; p 1 gives red 0, with green limited to 1
            // by Color.
            Color color = new Color(ZMath.KeepInsideBounds(2-(Percentage * 2),0,1), Percentage * 2, 0);
            spriteBatch.Draw(StupidTextureLinker.Textures[drawTexture], drawArea, color);
        }
    }
}
