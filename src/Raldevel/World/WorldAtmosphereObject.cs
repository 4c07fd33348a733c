/*
 * Shadered world model whose shader gets a fixed ShieldPower of 2 at construction and the camera
 * position before every draw, which still passes the base frustum test.
 */
namespace Raldevel.World
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Content;
    using DordeRel.Graphics;

    public class WorldAtmosphereObject : WorldShaderedObject
    {
        public WorldAtmosphereObject(Vector3 position, string modelname, ContentManager content) : base(position, modelname, content)
        {
            base.SetParameter("ShieldPower", 2f);
        }

        public override void Draw(GameTime gameTime, Camera cam)
        {
            base.SetParameter("EyePosition", cam.Position);
            base.Draw(gameTime, cam);
        }
    }
}
