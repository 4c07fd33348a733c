using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using DordeRel.Common;

namespace DordeRel.Graphics
{
    /// <summary>
    /// Uses a cube (textured with the skybox texture to simulate a real skybox)
    /// Requires a cube
    /// </summary>
    public class SkyBoxModel : ZModel
    {
        private Matrix[] transformMatrix;
        
        public SkyBoxModel(string modelname, ContentManager content)
            : base(modelname, content)
        {
            transformMatrix = new Matrix[meshmodel.Bones.Count];
            meshmodel.CopyAbsoluteBoneTransformsTo(transformMatrix);
        }

        /// <summary>
        /// skybox modified to always stay in the center of the screen
        /// </summary>
        /// <param name="gameTime"></param>
        /// <param name="cam"></param>
        public override void Draw(GameTime gameTime, Camera cam)
        {
            //Don't check the depth buffer
            Z.GraphicsDevice.DepthStencilState = DepthStencilState.None;

            foreach (ModelMesh mesh in meshmodel.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.AmbientLightColor = new Vector3(1.0f);
                    effect.View = cam.ViewMatrix;
                    effect.Projection = cam.ProjectionMatrix;
                    effect.World = transformMatrix[mesh.ParentBone.Index] * FinalMatrix;
                }
                mesh.Draw();
            }
            //Re-enable z-buffer to prevent artifacts and bugs
            Z.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
        }
    }
}
