using Microsoft.Xna.Framework;
using DordeRel.Common;
using DordeRel.Graphics.Particles;

namespace Raldevel.Graphics
{
    /// <summary>
    /// A text that follows its owner and lives until its owner ends it; shown for a while after each ResetTimer
    /// </summary>
    public class DumbFloatingText : ParticleText
    {
        public DumbFloatingText(Vector3 position, Vector2 scale, string text, int fontIndex, float lifeSpan = 0)
            : base(position, scale, text, fontIndex, lifeSpan)
        {
        }

        /// <summary>
        /// Expires only when its owner says so
        /// </summary>
        public override bool HasExpired { get; set; }

        /// <summary>
        /// Shows the text again, fading out over the given time
        /// </summary>
        public void ResetTimer(float seconds)
        {
            LifeSpan = seconds;
            timeUsed = 0;
        }

        public override bool Update(ZGameTime zTime)
        {
            timeUsed += zTime.F;
            Alpha = timeUsed < LifeSpan ? ZMath.KeepInsideBounds(StartAlpha * (LifeSpan - timeUsed) / LifeSpan, 0, 1) : 0;
            return !HasExpired;
        }
    }
}
