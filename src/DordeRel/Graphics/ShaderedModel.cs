/*
 * Draws a ZModel through its custom shader effects, caching each bone's absolute transform once
 * when built and combining it with the model's FinalMatrix and the camera each frame. SetParameter
 * pushes a float, Vector3 or Vector4 into a named parameter on every effect of every mesh. Draw
 * skips BasicEffect instances and fills the matrix parameters of all other effects before drawing
 * each mesh.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using DordeRel.Common;
using System;

namespace DordeRel.Graphics
{
    /// <summary>
    /// Allows an extension of ZModel to use Shaders
    /// </summary>
    public class ShaderedModel : ZModel
    {
        //for shade sources
        private const int world = 0;
        private const int view = 1;
        private const int projection = 2;
        private const int worldViewProj = 3;
        private const int worldView = 4;
        /// <summary>
        /// Absolute transform for each bone, indexed by bone index and filled only in the
        /// constructor, so later bone changes never reach Draw.
        /// </summary>
        private Matrix[] transformMatrix;
        private bool hasView;
        private bool hasWorld;
        private bool hasProjection;
        private bool hasWorldView;
        private bool hasworldViewProj;
        public ShaderedModel(string modelname, ContentManager content)
            : base (modelname, content)
        {
            // Sized to the bone count so every mesh's ParentBone.Index is a valid index in Draw.
            transformMatrix = new Matrix[meshmodel.Bones.Count];
            meshmodel.CopyAbsoluteBoneTransformsTo(transformMatrix);
        }

        /// <summary>
        /// Sets the value for a modifier
        /// </summary>
        /// <param name="parameter">The parameter to update</param>
        /// <param name="value"></param>
        public void SetParameter(string parameter, float value)
        {
            foreach (ModelMesh mesh in meshmodel.Meshes)
            {
                foreach (Effect effect in mesh.Effects)
                {
                    // Any failure, such as an effect lacking this parameter or taking another
                    // type, is swallowed, so the value reaches only the effects that accept it.
                    try
                    {
                            effect.Parameters[parameter].SetValue(value);
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Sets the value for a modifier
        /// </summary>
        /// <param name="parameter">The parameter to update</param>
        /// <param name="value"></param>
        public void SetParameter(string parameter, Vector3 value)
        {
            foreach (ModelMesh mesh in meshmodel.Meshes)
            {
                foreach (Effect effect in mesh.Effects)
                {
                    // Unlike the float and Vector4 overloads, a failure here ends the loop with a
                    // new exception instead of skipping the effect.
                    try
                    {
                        effect.Parameters[parameter].SetValue(value);
                    }
                    catch (Exception e)
                    {
                        throw new Exception("invalid command, eats resources!");
                    }
                }
            }
        }

        /// <summary>
        /// Sets the value for a modifier
        /// </summary>
        /// <param name="parameter">The parameter to update</param>
        /// <param name="value"></param>
        public void SetParameter(string parameter, Vector4 value)
        {
            foreach (ModelMesh mesh in meshmodel.Meshes)
            {
                foreach (Effect effect in mesh.Effects)
                {
                    try {
                        effect.Parameters[parameter].SetValue(value); 
                    }catch{ }
                }
            }
        }


        public override void Draw(GameTime gameTime, Camera cam)
        {
            foreach (ModelMesh mesh in meshmodel.Meshes)
            {
                // The cached bone transform is applied first and the model's FinalMatrix after it,
                // because XNA matrices compose left to right.
                Matrix world = transformMatrix[mesh.ParentBone.Index] * FinalMatrix;

                foreach (Effect effect in mesh.Effects)
                {
                    // BasicEffect instances are left untouched and drawn with whatever matrices
                    // they already hold.
                    if (effect is BasicEffect)
                    {
                        continue;
                    }
                    // Each other effect must declare all five parameters under these exact names,
                    // or the indexer yields null and the SetValue call throws.
                    effect.Parameters["worldViewProj"].SetValue(world * cam.ViewProjectionMatrix);
                    effect.Parameters["WorldView"].SetValue(world * cam.ViewMatrix);
                    effect.Parameters["View"].SetValue(cam.ViewMatrix);
                    effect.Parameters["World"].SetValue(world);
                    effect.Parameters["Projection"].SetValue(cam.ProjectionMatrix);
                }
                mesh.Draw();
            }
        }
    }
}
