/*
 * Single-method contract for drawing with a game time and a Camera.
 */
using Microsoft.Xna.Framework;

namespace DordeRel.Graphics
{
    public interface IZDrawable
    {
        void Draw(GameTime gameTime, Camera cam);
    }
}
