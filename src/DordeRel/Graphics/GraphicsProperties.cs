/*
 * Holds fog values and three directional lights in one place. It implements IEffectFog, and Light0
 * to Light2 read and write the slots of a single three-element array.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DordeRel.Graphics
{
    public class GraphicsProperties : IEffectFog
    {
        public bool FogEnabled { get; set; }
        public float FogStart { get; set; }
        public float FogEnd { get; set; }
        public Vector3 FogColor { get; set; }
        private DirectionalLight[] light = new DirectionalLight[3];
        public DirectionalLight Light0 { get { return light[0]; } set { light[0] = value; } }
        public DirectionalLight Light1 { get { return light[1]; } set { light[1] = value; } }
        public DirectionalLight Light2 { get { return light[2]; } set { light[2] = value; } }
    }
}
