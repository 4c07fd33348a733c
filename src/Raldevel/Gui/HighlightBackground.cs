/*
 * A background whose tint pulses between the colour it had at construction and FadeColor, which
 * defaults to cyan.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using DordeRel.GUI;
using DordeRel.Common;

namespace Raldevel.Gui
{
    public class HighlightBackground : DordeRel.GUI.Background
    {
        private float time;
        private Color originalColor;
        public float BlinkDuration = 0.5f;

        private bool timeUp = true;

        public Color FadeColor { get; set; }

        public HighlightBackground(Rectangle drawArea, int drawTexture)
            : base(drawArea, drawTexture)
        {
            originalColor = Color;
            FadeColor = Color.Cyan;
        }

        public override bool Update(ZGameTime zTime)
        {
            // time ping-pongs between 0 and BlinkDuration, adding or subtracting zTime.F on each
            // update and reversing at either end.
            if (timeUp)
            {
                time += zTime.F;
                if (time > BlinkDuration)
                {
                    time = BlinkDuration;
                    timeUp = !timeUp;
                }
            }
            else
            {
                time -= zTime.F;
                if (time < 0)
                {
                    time = 0;
                    timeUp = !timeUp;
                }
            }

            // The SinLerp result weights originalColor and its complement weights FadeColor, so 0
            // gives pure FadeColor and 1 gives the original. Any Color set from outside is
            // overwritten here on each update.
            float value = ZMath.SinLerp(0f, 1f, time / BlinkDuration);
            Color = new Color((originalColor.ToVector3() * value) + (FadeColor.ToVector3() * (1f - value)));

            return base.Update(zTime);
        }
    }
}
