/*
 * Draws a sky model through a private camera fixed at the origin that copies only the main
 * camera's up vector and viewing direction, so the sky turns with the view but ignores the
 * player's movement.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using DordeRel.Common;
using DordeRel.Graphics;

namespace Raldevel.World
{
	public class SkyBox : DrawableObject
	{
		private Camera skyCam; // used for relative viewing

		public SkyBox(Vector3 position, string modelname, ContentManager content, float xAngle, float yAngle, float zAngle)
		{
			Modelname = modelname;

			model = new SkyBoxModel(modelname, content);

			// Rotation is applied before positioning; the second constructor skips this step.
			model.Rotation(xAngle, yAngle, zAngle);

			model.UpdatePosition(position);

			DrawOrder = DrawOrdering.SolidWorld;
			
			skyCam = new Camera();
		}

		// CTOR
		public SkyBox(Vector3 position, string modelname, ContentManager content)
		{
			Modelname = modelname;

			model = new SkyBoxModel(modelname, content);

			model.UpdatePosition(position);

			DrawOrder = DrawOrdering.SolidWorld;
			
			skyCam = new Camera();
		}		

		public override void Draw(GameTime gameTime, Camera cam)
		{
			Vector3 pos = Vector3.Zero;

			skyCam.Up = cam.Up;
			skyCam.Position = pos;
			// Target minus position gives the view direction, so pointing it from the origin
			// removes any translation from the sky view.
			skyCam.LookAt = (pos + cam.CameraTarget) - cam.Position;
			skyCam.Update();

			base.Draw(gameTime, skyCam);
		}
	}
}
