/*
 * Bundles the lighting values that effects copy: three light directions, three RGBA colours, an
 * ambient colour and a specular power. Default() fills a set with one white light, two dimmer grey
 * lights and a 0.2 grey ambient. A plain new LightSettings() has null arrays, so indexing them
 * fails until they are assigned.
 */
using Microsoft.Xna.Framework;

namespace DordeRel.Graphics
{
    /// <summary>
    /// For configuration of lights
    /// </summary>
    public struct LightSettings
    {
        public Vector3[] LightDirection;
        public Vector4[] LightColor;
        public Vector4 AmbientColor;
        public float SpecularPower;

        /// <summary>
        /// default settings
        /// </summary>
        /// <returns></returns>
        public static LightSettings Default()
        {
            LightSettings newLight = new LightSettings();
            newLight.LightDirection = new Vector3[3];
            newLight.LightColor = new Vector4[3];

            newLight.LightDirection[0] = new Vector3(.5f, 1f, -1f);
            newLight.LightDirection[1] = new Vector3(-1f, 2f, 3f);
            newLight.LightDirection[2] = new Vector3(-.1f, -1f, -.3f);

            newLight.LightColor[0] = new Vector4(1f, 1f, 1f, 1f);
            newLight.LightColor[1] = new Vector4(.5f, .5f, .5f, 1f);
            newLight.LightColor[2] = new Vector4(.3f, .3f, .3f, 1f);

            newLight.AmbientColor = new Vector4(.2f, .2f, .2f, 1f);

            newLight.SpecularPower = 20;

            return newLight;
        }
    }
}
