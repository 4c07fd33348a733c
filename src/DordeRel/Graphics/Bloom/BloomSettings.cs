namespace DordeRel.Graphics.Bloom
{
    /// <summary>
    /// The values that control how the bloom looks
    /// </summary>
    public class BloomSettings
    {
        /// <summary>
        /// Name of the preset
        /// </summary>
        public readonly string Name;

        /// <summary>
        /// Brightness (0..1) a pixel needs before it blooms
        /// </summary>
        public readonly float BloomThreshold;

        /// <summary>
        /// How much the bright parts are blurred
        /// </summary>
        public readonly float BlurAmount;

        /// <summary>
        /// Strength of the bloom and of the original scene in the combined image
        /// </summary>
        public readonly float BloomIntensity;
        public readonly float BaseIntensity;

        /// <summary>
        /// Colour saturation of the bloom and of the original scene (0 is grey, 1 unchanged)
        /// </summary>
        public readonly float BloomSaturation;
        public readonly float BaseSaturation;

        public BloomSettings(string name, float bloomThreshold, float blurAmount,
                             float bloomIntensity, float baseIntensity,
                             float bloomSaturation, float baseSaturation)
        {
            Name = name;
            BloomThreshold = bloomThreshold;
            BlurAmount = blurAmount;
            BloomIntensity = bloomIntensity;
            BaseIntensity = baseIntensity;
            BloomSaturation = bloomSaturation;
            BaseSaturation = baseSaturation;
        }

        /// <summary>
        /// The presets; the last one is the game's own
        /// </summary>
        public static BloomSettings[] PresetSettings =
        {
            //                Name           Thresh  Blur Bloom  Base  BloomSat BaseSat
            new BloomSettings("Default",     0.25f,  4,   1.25f, 1,    1,       1),
            new BloomSettings("Soft",        0,      3,   1,     1,    1,       1),
            new BloomSettings("Desaturated", 0.5f,   8,   2,     1,    0,       1),
            new BloomSettings("Saturated",   0.25f,  4,   2,     1,    2,       0),
            new BloomSettings("Blurry",      0,      2,   1,     0.1f, 1,       1),
            new BloomSettings("Subtle",      0.5f,   2,   1,     1,    1,       1),
            new BloomSettings("Glow",        0.6f,   3,   1,     1,    1.2f,    1),
        };
    }
}
