/*
 * A ZModel that draws with a shader whose matrices and a "Power" value are bound by parameter
 * name, using FlashStrength for that value. Depth is tested but not written while it draws.
 */
using System;
using DordeRel.Common;
using DordeRel.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Raldevel.Graphics{
	public class BeamModel: ZModel{
		private Matrix[] transformMatrix;
		
		public BeamModel(string modelname, Microsoft.Xna.Framework.Content.ContentManager content) : base(modelname,content)
		{
			// The bone transforms are cached once here, so Draw does not recompute them each
			// frame.
			transformMatrix = new Matrix[meshmodel.Bones.Count];
           	meshmodel.CopyAbsoluteBoneTransformsTo(transformMatrix);
		}
		
		public override void Draw(GameTime gameTime,Camera cam){
			// Depth is read but not written, so the beam hides behind solid geometry but does not
			// block what is drawn after it.
			Z.GraphicsDevice.DepthStencilState = DepthStencilState.DepthRead;

                foreach (ModelMesh mesh in meshmodel.Meshes)
                {
                    foreach (Effect effect in mesh.Effects)
                    {
                        for (int i = 0; i < effect.Parameters.Count; i++)
                        {
                            // Parameters are matched by name, and any name not listed is left as
                            // it is; the MVP matrix is the bone transform, then the world
                            // transform, then the camera's view-projection.
                            switch (effect.Parameters[i].Name)
                            {
                                case "viewMatrix": effect.Parameters[i].SetValue(cam.ViewMatrix); break;
                                case "worldMatrix": effect.Parameters[i].SetValue(transformMatrix[mesh.ParentBone.Index] * FinalMatrix); break;
                                case "mvpMatrix": effect.Parameters[i].SetValue(transformMatrix[mesh.ParentBone.Index] * FinalMatrix * cam.ViewProjectionMatrix); break;
                                case "Power": effect.Parameters[i].SetValue(FlashStrength); break;
                            }
                        }
                    }
                    mesh.Draw();
                }
		}
	}
}
