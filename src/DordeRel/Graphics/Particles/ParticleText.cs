/*
 * A text particle that shows either a string or an integer, using a font from
 * StupidTextureLinker.Fonts, drifts at a constant Speed and fades out over its life span. The
 * string constructor and ChangeText set Offset to half the measured text size, so the string is
 * centred on its position. The integer constructor leaves Offset at zero. Each Update moves the
 * particle, advances timeUsed, recomputes Alpha and reports whether it is still alive.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using DordeRel.Graphics;
using DordeRel.Common;

namespace DordeRel.Graphics.Particles
{
    public class ParticleText : ParticleBase
    {
        public Vector3 Speed;
        public int Font;
        public string Text;
        public bool UseText;
        public int TextNumber;


        public float StartAlpha = 1.0f;


        public ParticleText(Vector3 position, Vector2 scale, string text, int fontIndex, float lifeSpan) :
            base(position, ParticleType.OnTop, scale, fontIndex, lifeSpan, StupidTextureLinker.Fonts[fontIndex].MeasureString(text)/2)
        {
            this.Text = text;
            this.Font = fontIndex;
            UseText = true;
        }
        public ParticleText(Vector3 position, Vector2 scale, int text, int fontIndex, float lifeSpan) :
            base(position, ParticleType.OnTop, scale, fontIndex, lifeSpan, Vector2.Zero)
        {
            this.TextNumber = text;
            this.Font = fontIndex;
            UseText = false;
        }
        /// <summary>
        /// Set the text to be shown.
        /// You should use this instead of modifying Text directly.
        /// </summary>
        public void ChangeText(string text)
        {
            this.UseText = true;
            // The text is measured with TextureIndex, which the base constructor receives as the
            // font index, so TextureIndex must already name the right font before this is called.
            Offset = StupidTextureLinker.Fonts[this.TextureIndex].MeasureString(text) / 2.0f;
            this.Text = text;
        }
        public override bool Update(ZGameTime zTime)
        {
            Position += Speed * zTime.F;

            timeUsed += zTime.F;
            // Alpha falls linearly from StartAlpha to 0 over LifeSpan and is clamped to [0, 1];
            // with StartAlpha 1, LifeSpan 2 and timeUsed 1.5 it is 0.25.
            Alpha = ZMath.KeepInsideBounds((StartAlpha * (this.LifeSpan - this.timeUsed) / this.LifeSpan), 0, 1);

            return !HasExpired;
        }
    }
}
