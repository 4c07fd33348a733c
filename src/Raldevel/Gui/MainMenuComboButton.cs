/*
 * Extends the combo selector with a background texture behind it, one texture for the normal state
 * and one for the selected state, and swaps the label font on selection. Update pulses the combo's
 * own Color, which tints only that background, because ComboButton.Update sets the children's
 * colours itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using DordeRel.GUI;
using Raldevel.GUI;
using DordeRel.Graphics;
using DordeRel.Common;
using Alignment = DordeRel.GUI.Alignment;

namespace Raldevel.Gui
{
    public class MainMenuComboButton : ComboButton
    {
        private Color originalColor;
        private float time;

        private bool timeUp = true;

        /// <summary>
        /// This class needs its own alignment because ComboButton is not a ZTexture. FullFill sizes
        /// the background to exactly the combo's box.
        /// </summary>
        private Alignment alignment = Alignment.FullFill;
        public Alignment Alignment
        {
            get { return alignment; }
            set { alignment = value; }
        }

        private readonly int normalTexture, selectedTexture;
        private readonly int normalFont, selectedFont;

        public MainMenuComboButton(Rectangle drawArea, Vector2 topleft, Vector2 bottomright, int normalTexture, int selectedTexture, List<int> buttonTextures, int normalFont, int selectedFont)

            : base(drawArea, topleft, bottomright, buttonTextures, normalFont)
        {
            // Captures the colour at construction, white from Element, as the base of the pulse.
            originalColor = Color;

            this.normalTexture = normalTexture;
            this.selectedTexture = selectedTexture;

            this.normalFont = normalFont;
            this.selectedFont = selectedFont;
        }

        public override bool Update(ZGameTime zTime)
        {
            // time ping-pongs between 0 and 1. The multiplier time / 2 + 0.5 keeps brightness
            // between half and full; for example, time 0.5 gives 0.75.
            if (timeUp)
            {
                time += zTime.F;
                if (time > 1)
                {
                    time = 1;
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

            Color = new Color(originalColor.ToVector3() * (time / 2 + .5f)); ;
            return base.Update(zTime);
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // The layout is recomputed on every draw. The background is drawn first, so base.Draw
            // puts the arrows and label on top.
            if (Selected)
            {
                Rectangle drawArea = GetDrawArea(StupidTextureLinker.Textures[selectedTexture]);
                Rectangle source = CalculateSource(StupidTextureLinker.Textures[selectedTexture], ref drawArea, Alignment);
                spriteBatch.Draw(StupidTextureLinker.Textures[selectedTexture], drawArea, source, Color);
            }
            else
            {
                Rectangle drawArea = GetDrawArea(StupidTextureLinker.Textures[normalTexture]);
                Rectangle source = CalculateSource(StupidTextureLinker.Textures[normalTexture], ref drawArea, Alignment);
                spriteBatch.Draw(StupidTextureLinker.Textures[normalTexture], drawArea, source, Color);
            }

            base.Draw(gameTime, spriteBatch);
        }

        public override void Select()
        {
            // Switches the label to the selected font; Deselect restores the normal one.
            label.SpriteFont = selectedFont;
            base.Select();
        }
        public override void Deselect()
        {
            label.SpriteFont = normalFont;
            base.Deselect();
        }

        /// <summary>
        /// Matches ZTexture.GetDrawArea but uses this class's Alignment.
        /// </summary>
        protected Rectangle GetDrawArea(Texture2D texture)
        {
            Vector2 size = CalculateSize(texture, Alignment);
            Vector2 position = CalculatePosition(Alignment, size);
            return new Rectangle((int)position.X, (int)position.Y, (int)System.Math.Ceiling(size.X), (int)System.Math.Ceiling(size.Y));
        }
    }
}
