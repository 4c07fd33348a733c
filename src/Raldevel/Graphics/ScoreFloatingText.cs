/*
 * Floating score or message text that can be reused through Restart instead of being reallocated.
 * Base Update drifts the text and fades it. With keepOnScreen set, the text is also carried along
 * with the level's progress speed. It is then clamped inside the world's visible area, whose left
 * and right limits are interpolated between the top and bottom corners, so the text cannot leave
 * the screen. The clamping is done in level plane coordinates and converted back to world space.
 */
using DordeRel.Graphics.Particles;
using Microsoft.Xna.Framework;
using DordeRel.Common;
using Raldevel.Level;
using Raldevel.World;
using DordeRel.Graphics;

namespace Raldevel.Graphics
{
    public class ScoreFloatingText : ParticleText
    {
        /// <summary>
        /// Inset in world units from the bottom and side edges; the top edge uses a fixed 140
        /// instead.
        /// </summary>
        private const float margin = 70;

        private bool keepOnScreen;

        public ScoreFloatingText(Vector3 position, Vector2 scale, string text, int fontName, float lifeSpan) :
            base(position, scale, text, fontName, lifeSpan)
        {

        }
        public ScoreFloatingText(Vector3 position, Vector2 scale, int text, int fontName, float lifeSpan) :
            base(position, scale, text, fontName, lifeSpan)
        {

        }

        /// <summary>
        /// Offset and TextureIndex keep whatever values an earlier use left behind; only the
        /// number, font and shared state are set.
        /// </summary>
        public void Restart(Vector3 position, Vector2 scale, int text, int fontName, float lifeSpan, bool keepOnScreeni)
        {
            TextNumber = text;
            Font = fontName;
            UseText = false;

            this.Restarts(position, scale, lifeSpan, keepOnScreeni);
        }

        public void Restart(Vector3 position, Vector2 scale, string text, int fontName, float lifeSpan, bool keepOnScreeni)
        {
            // TextureIndex is set first because ChangeText measures the string with the font at
            // TextureIndex.
            this.TextureIndex = fontName;
            this.ChangeText(text);
            this.Font = fontName;
            this.UseText = true;
            this.Restarts(position, scale, lifeSpan, keepOnScreeni);
        }

        /// <summary>
        /// Alpha is not reset here, since base Update recomputes it from timeUsed on the next
        /// frame.
        /// </summary>
        private void Restarts(Vector3 position, Vector2 scale, float lifeSpan, bool keepOnScreeni)
        {
            this.Color = Color.White;
            timeUsed = 0;
            LifeSpan = lifeSpan;
            this.Scale = scale;
            this.Position = position;
            this.keepOnScreen = keepOnScreeni;

            this.ParticleType = ParticleType.OnTop;
        }

        public override bool Update(ZGameTime zTime)
        {
            // The base result is not used; expiry is checked again at the end after repositioning.
            base.Update(zTime);

            if (keepOnScreen)
            {
                ILevelService ls = (ILevelService)Z.Services.GetService(typeof(ILevelService));
                // Moving with the level's progress keeps the text at the same place relative to
                // the moving view.
                Position += ls.CurrentProgressSpeed * zTime.F;
                IWorldService ws = (IWorldService)Z.Services.GetService(typeof(IWorldService));

                Vector3 plane = ls.Coordinates.AlignToPlane(Position);
                Vector3 compPos = new Vector3();
                compPos.Y = plane.Y;
                // Z is kept between the top edge plus Offset.Y plus 140 and the bottom edge minus
                // Offset.Y minus the margin, so the whole text stays inside.
                compPos.Z = ZMath.KeepInsideBounds(plane.Z, ws.TopLeft.Z + Offset.Y + 140, ws.BottomLeft.Z - Offset.Y - margin);

                // Fraction of the way from the top edge to the bottom; with top Z 0, bottom Z 1000
                // and Z 250 it is 0.25, so the left limit is 0.75 × TopLeft.X + 0.25 ×
                // BottomLeft.X, plus Offset.X and the margin.
                float normalization = (compPos.Z - ws.TopLeft.Z) / MathHelper.Distance(ws.TopLeft.Z, ws.BottomLeft.Z);
                compPos.X = ZMath.KeepInsideBounds(plane.X, ws.TopLeft.X * (1 - normalization) + ws.BottomLeft.X * normalization + Offset.X + margin, ws.TopRight.X * (1 - normalization) + ws.BottomRight.X * normalization - Offset.X - margin);

                Position = ls.Coordinates.RevertToWorld(compPos);
            }

            return !HasExpired;
        }
    }
}
