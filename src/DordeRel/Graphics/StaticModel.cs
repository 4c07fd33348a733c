using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace DordeRel.Graphics
{
    /// <summary>
    /// A plain model drawn with its BasicEffects and default lighting
    /// </summary>
    public class StaticModel : ZModel
    {
        private Matrix[] transformMatrix;

        public StaticModel(string modelname, ContentManager content)
            : base(modelname, content)
        {
            transformMatrix = new Matrix[meshmodel.Bones.Count];
            meshmodel.CopyAbsoluteBoneTransformsTo(transformMatrix);
            foreach (ModelMesh mesh in meshmodel.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.EnableDefaultLighting();
                }
            }
        }

        public override void Draw(GameTime gameTime, Camera cam)
        {
            foreach (ModelMesh mesh in meshmodel.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.View = cam.ViewMatrix;
                    effect.Projection = cam.ProjectionMatrix;
                    effect.World = transformMatrix[mesh.ParentBone.Index] * FinalMatrix;
                }
                mesh.Draw();
            }
        }
    }
}
