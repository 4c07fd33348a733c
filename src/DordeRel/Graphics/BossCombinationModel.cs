using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace DordeRel.Graphics
{
    /// <summary>
    /// A combination model that flashes around the spot where it was hit and takes its own textures
    /// </summary>
    public class BossCombinationModel : CombinationModel
    {
        /// <summary>
        /// Where the boss was last damaged
        /// </summary>
        public Vector3 FlashPosition { get; set; }

        public BossCombinationModel(string modelname, ContentManager content, LightSettings settings)
            : base(modelname, content, settings)
        {
        }

        /// <summary>
        /// Sets a texture on every effect that has the parameter
        /// </summary>
        public void SetParameter(string parameter, Texture2D value)
        {
            foreach (ModelMesh mesh in meshmodel.Meshes)
            {
                foreach (Effect effect in mesh.Effects)
                {
                    SetParameter(effect, parameter, value);
                }
            }
        }

        protected override void SetShaderParameters(Effect effect, Matrix world, Camera cam)
        {
            base.SetShaderParameters(effect, world, cam);
            SetParameter(effect, "FlashPosition", FlashPosition);
        }
    }
}
