/*
 * Loads a combination model and, for any player colour other than Default, replaces the "ColorMap"
 * texture on each non-BasicEffect effect of every mesh. The texture comes from Models/playerships/
 * under diffuseTextureName, followed by "blue" or "red".
 */
using DordeRel.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System.IO;

namespace Raldevel.Graphics
{
    public class PlayerCombinationModel : CombinationModel
    {
        public PlayerCombinationModel(string modelname, ContentManager content, string diffuseTextureName, PlayerColor playerColor, LightSettings settings)
            : base(modelname, content, settings)
        {
            // Default keeps the textures that come with the model.
            if (playerColor == PlayerColor.Default)
                return;

            foreach (ModelMesh mesh in this.meshmodel.Meshes)
            {
                foreach (Effect effect in mesh.Effects)
                {
                    // BasicEffect instances are skipped, and only the other effects get the
                    // ColorMap override.
                    if (effect as BasicEffect == null)
                    {
                        // Any colour other than Blue, and other than the Default already handled,
                        // uses the "red" variant.
                        if (playerColor == PlayerColor.Blue)
                            effect.Parameters["ColorMap"].SetValue(content.Load<Texture>("Models" + Path.DirectorySeparatorChar + "playerships" + Path.DirectorySeparatorChar + diffuseTextureName + "blue"));
                        else
                            effect.Parameters["ColorMap"].SetValue(content.Load<Texture>("Models" + Path.DirectorySeparatorChar + "playerships" + Path.DirectorySeparatorChar + diffuseTextureName + "red"));
                    }
                }
            }
        }
    }
}
