using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace DordeRel.Graphics
{
    /// <summary>
    /// A lit model whose effects are either BasicEffects or custom shaders taking the light settings
    /// </summary>
    public class CombinationModel : ZModel
    {
        /// <summary>
        /// absolute transforms of the model's bones
        /// </summary>
        protected Matrix[] transformMatrix;

        public CombinationModel(string modelname, ContentManager content, LightSettings settings)
            : base(modelname, content)
        {
            transformMatrix = new Matrix[meshmodel.Bones.Count];
            meshmodel.CopyAbsoluteBoneTransformsTo(transformMatrix);

            foreach (ModelMesh mesh in meshmodel.Meshes)
            {
                foreach (Effect effect in mesh.Effects)
                {
                    BasicEffect basicEffect = effect as BasicEffect;
                    if (basicEffect != null)
                    {
                        basicEffect.EnableDefaultLighting();
                        basicEffect.PreferPerPixelLighting = true;
                        basicEffect.SpecularPower = settings.SpecularPower;
                        basicEffect.AmbientLightColor = new Vector3(settings.AmbientColor.X, settings.AmbientColor.Y, settings.AmbientColor.Z);
                        SetLight(basicEffect.DirectionalLight0, settings, 0);
                        SetLight(basicEffect.DirectionalLight1, settings, 1);
                        SetLight(basicEffect.DirectionalLight2, settings, 2);
                    }
                    else
                    {
                        SetParameter(effect, "light1Dir", settings.LightDirection[0]);
                        SetParameter(effect, "light2Dir", settings.LightDirection[1]);
                        SetParameter(effect, "light3Dir", settings.LightDirection[2]);
                        SetParameter(effect, "light1Color", settings.LightColor[0]);
                        SetParameter(effect, "light2Color", settings.LightColor[1]);
                        SetParameter(effect, "light3Color", settings.LightColor[2]);
                        SetParameter(effect, "specularPower", settings.SpecularPower);
                        SetParameter(effect, "AmbientColor", settings.AmbientColor);
                    }
                }
            }
        }

        private static void SetLight(DirectionalLight light, LightSettings settings, int index)
        {
            light.Direction = -settings.LightDirection[index];
            light.SpecularColor = new Vector3(settings.LightColor[index].X, settings.LightColor[index].Y, settings.LightColor[index].Z);
            light.DiffuseColor = light.SpecularColor;
        }

        /// <summary>
        /// Sets a shader parameter when the effect has it
        /// </summary>
        protected static void SetParameter(Effect effect, string name, object value)
        {
            EffectParameter parameter = effect.Parameters[name];
            if (parameter == null)
                return;
            if (value is Matrix) parameter.SetValue((Matrix)value);
            else if (value is Vector3) parameter.SetValue((Vector3)value);
            else if (value is Vector4) parameter.SetValue((Vector4)value);
            else if (value is float) parameter.SetValue((float)value);
            else parameter.SetValue((Texture)value);
        }

        /// <summary>
        /// Sets the per-draw values of a custom shader
        /// </summary>
        protected virtual void SetShaderParameters(Effect effect, Matrix world, Camera cam)
        {
            SetParameter(effect, "World", world);
            SetParameter(effect, "View", cam.ViewMatrix);
            SetParameter(effect, "Projection", cam.ProjectionMatrix);
            SetParameter(effect, "WorldView", world * cam.ViewMatrix);
            SetParameter(effect, "worldViewProj", world * cam.ViewProjectionMatrix);
            SetParameter(effect, "camPos", cam.Position);
            SetParameter(effect, "FlashStrength", FlashStrength);
        }

        public override void Draw(GameTime gameTime, Camera cam)
        {
            foreach (ModelMesh mesh in meshmodel.Meshes)
            {
                Matrix world = transformMatrix[mesh.ParentBone.Index] * FinalMatrix;
                foreach (Effect effect in mesh.Effects)
                {
                    BasicEffect basicEffect = effect as BasicEffect;
                    if (basicEffect != null)
                    {
                        basicEffect.World = world;
                        basicEffect.View = cam.ViewMatrix;
                        basicEffect.Projection = cam.ProjectionMatrix;
                        basicEffect.EmissiveColor = new Vector3(FlashStrength);
                    }
                    else
                    {
                        SetShaderParameters(effect, world, cam);
                    }
                }
                mesh.Draw();
            }
        }
    }
}
