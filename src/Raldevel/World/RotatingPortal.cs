/*
 * Draws a fixed portal frame plus two inner models that spin about the Z axis in opposite
 * directions at the same position. Update rebuilds both rotations from total elapsed time rather
 * than adding to them. Draw culls all three models together against the camera frustum, using a
 * sphere computed once at construction.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using DordeRel.Common;
using DordeRel.Graphics;

namespace Raldevel.World
{
	public class RotatingPortal : DrawableObject,
												  IZUpdateableExpiring
	{
		private const float rotationSpeed = 2f;

		private readonly Vector3 position;
		private CombinationModel portalModel;
		private CombinationModel portal2Model;

		public BoundingSphere Sphere;

		public RotatingPortal(Vector3 position, string modelname, string portalName,
							  string portal2Name, ContentManager content,
							  LightSettings settings)
		{
			this.position = position;

			model = new CombinationModel(modelname, content, settings);
			model.UpdatePosition(position);

			portalModel = new CombinationModel(portalName, content, settings);
			portalModel.UpdatePosition(position);
			
			portal2Model = new CombinationModel(portal2Name, content, settings);
			portal2Model.UpdatePosition(position);

			DrawOrder = DrawOrdering.SolidWorld;

			// The frame's collision sphere, moved to the world position and enlarged 2.54 times;
			// it is not recomputed afterwards.
			Sphere = new BoundingSphere(model.CollisionSphere.Center + position,
											  model.CollisionSphere.Radius * 2.54f);
		}

		public override void Draw(GameTime gameTime, Camera cam)
		{
			if (ZMath.FastFrustumIntersectTest(cam.Frustum, Sphere))
			{
				base.Draw(gameTime, cam);
				portalModel.Draw(gameTime, cam);
				portal2Model.Draw(gameTime, cam);
			}
		}

		public bool Update(ZGameTime zTime)
		{
			// portalModel turns at 3 rad/s and portal2Model at 2 rad/s the other way; Update
			// returns true on every call.
			var rotationMatrix = Matrix.CreateRotationZ(zTime.TotalF * rotationSpeed * 1.5f);
			var rotationMatrix2 = Matrix.CreateRotationZ(-zTime.TotalF*rotationSpeed);

			portalModel.UpdatePosition(position, rotationMatrix);
			portal2Model.UpdatePosition(position, rotationMatrix2);

			return true;
		}
	}
}
