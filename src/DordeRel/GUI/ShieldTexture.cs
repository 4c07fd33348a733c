/*
 * Draws a shield sprite tinted by how full the shield is, and skips drawing while the shield is
 * down. Percentage is recomputed from Value and MaxValue on every draw, even while down, so other
 * HUD code can read it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DordeRel.Common;
using DordeRel.Graphics;

namespace DordeRel.GUI
{
    public class ShieldTexture : ZTexture
    {
        public bool ShieldDown { get; set; }

        public float Percentage { get; set; }

        public ShieldTexture(Rectangle drawArea, int drawTexture)
            : base(drawArea, drawTexture)
        {
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            Rectangle drawArea = GetDrawArea(StupidTextureLinker.Textures[drawTexture]);
            Percentage = Value / MaxValue;
            if (ShieldDown)
            {
                return;
            }
            // Example at Percentage 0.5: red is 0.875, green is 1 and blue is 0.5.
            var col = new Color(ZMath.KeepInsideBounds(2.0f - Percentage*2.25f, 0, 1),
                                 Percentage*2, Percentage*2, Percentage);
            spriteBatch.Draw(StupidTextureLinker.Textures[drawTexture], drawArea, col);
        }
    }
}
