/*
 * Draws a static model with a base texture and a lightmap per mesh. The constructor caches each
 * bone's absolute transform and gives every mesh its own new DualTextureEffect with textures
 * loaded by mesh name and fog copied from GraphicsProperties. Draw sets the camera matrices on
 * each effect and places each mesh by its parent bone transform times FinalMatrix.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using DordeRel.Common;

namespace DordeRel.Graphics
{
    public class LightmappedModel : ZModel
    {
        private Matrix[] transformMatrix;

        public LightmappedModel(string modelname, string textureFolder, string lightmapFolder, ContentManager content, GraphicsProperties graphicsProperties)
            : base(modelname, content)
        {
            transformMatrix = new Matrix[meshmodel.Bones.Count];
            // Bone transforms are captured only once, so later changes to the model's bones are
            // not picked up.
            meshmodel.CopyAbsoluteBoneTransformsTo(transformMatrix);
            foreach (ModelMesh mesh in meshmodel.Meshes)
            {
                DualTextureEffect effect = new DualTextureEffect(Z.GraphicsDevice);

                // The folder string is joined straight to the mesh name, so it needs its own
                // trailing separator. For example, folder "Level1/" with mesh "Wall" loads
                // Textures/Level1/Wall.
                effect.Texture = content.Load<Texture2D>("Textures" + Path.DirectorySeparatorChar + textureFolder + mesh.Name);
                effect.Texture2 = content.Load<Texture2D>("Textures" + Path.DirectorySeparatorChar + lightmapFolder + mesh.Name + "LightingMap");
                effect.FogEnabled = graphicsProperties.FogEnabled;
                effect.FogEnd = graphicsProperties.FogEnd;
                effect.FogStart = graphicsProperties.FogStart;
                effect.FogColor = graphicsProperties.FogColor;
                foreach (ModelMeshPart part in mesh.MeshParts)
                {
                    part.Effect = effect;
                }

            }
        }

        public override void Draw(GameTime gameTime, Camera cam)
        {
            foreach (ModelMesh mesh in meshmodel.Meshes)
            {
                // Each effect is cast to DualTextureEffect, which holds because the constructor
                // replaced every part's effect.
                foreach (DualTextureEffect effects in mesh.Effects)
                {
                    effects.View = cam.ViewMatrix;
                    effects.Projection = cam.ProjectionMatrix;
                    effects.World = transformMatrix[mesh.ParentBone.Index]*FinalMatrix;
                }
                mesh.Draw();
            }
        }
    }
}
