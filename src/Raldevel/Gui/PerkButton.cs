/*
 * Draws a perk-tree button in one of three states, choosing among nine textures by its State and
 * by whether the base button reports it as pressed or selected. The constructor hands the three
 * plain textures to ZButton and keeps six extra texture ids for the available and taken looks.
 * Draw looks each id up in StupidTextureLinker.Textures.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DordeRel.GUI;
using DordeRel.Graphics;

namespace Raldevel.Gui
{
	public class PerkButton: ZButton
	{
		/// <summary>
		/// These are texture ids that index StupidTextureLinker.Textures and are used when State is
		/// Available; the Taken trio below serves Taken and any unlisted state.
		/// </summary>
		private int perkbuttonNormalAvailable;
		private int perkbuttonSelectedAvailable;
		private int perkbuttonPressedAvailable;
		private int perkbuttonNormalTaken;
		private int perkbuttonSelectedTaken;
		private int perkbuttonPressedTaken;
		private PerkButtonStateEnum state;

		public PerkButton(Rectangle drawArea,
			Vector2 posTopLeft, Vector2 posBottomRight,
			int normalTexture,
			int selectedTexture,
			int pressedTexture,
			int perkbuttonNormalAvailable,
		    int perkbuttonSelectedAvailable,
		    int perkbuttonPressedAvailable,
		    int perkbuttonNormalTaken,
		    int perkbuttonSelectedTaken,
		    int perkbuttonPressedTaken)
		: base (drawArea, normalTexture, selectedTexture, pressedTexture) {
			this.perkbuttonNormalAvailable = perkbuttonNormalAvailable;
			this.perkbuttonSelectedAvailable = perkbuttonSelectedAvailable;
			this.perkbuttonPressedAvailable = perkbuttonPressedAvailable;
			this.perkbuttonNormalTaken = perkbuttonNormalTaken;
			this.perkbuttonSelectedTaken = perkbuttonSelectedTaken;
			this.perkbuttonPressedTaken = perkbuttonPressedTaken;
			this.PosTopLeft = posTopLeft;
			this.PosBotRight = posBottomRight;
		}

		/// <summary>
		/// This is a plain read/write property with no validation or redraw here, so the next Draw
		/// call picks up a change.
		/// </summary>
		public PerkButtonStateEnum State {
			get { return state; }
			set { state = value; }
		}

		public override void Draw (GameTime gameTime, SpriteBatch spriteBatch)
		{
			// Both rectangles come from the normal base texture for every state, so the alternate
			// textures are drawn with that texture's draw and source rectangles.
			Rectangle drawArea = GetDrawArea (StupidTextureLinker.Textures [normalTexture]);
			Rectangle sourceArea = CalculateSource (StupidTextureLinker.Textures [normalTexture], ref drawArea, Alignment);
			// Only RGB is kept, and a Color built from a Vector3 is opaque, so any alpha in Color
			// is not applied. Multiplying by 1.00f leaves the tint unchanged.
			Vector3 c = Color.ToVector3 ();
			switch (State) {
				case PerkButtonStateEnum.NotAvailable:
					// Pressed is tested before Selected, so a button that is both shows its
					// pressed texture.
					if (Pressed) {
						spriteBatch.Draw (StupidTextureLinker.Textures [pressedTexture], drawArea, sourceArea, new Color (c * 1.00f));
					} else if (Selected) {
						spriteBatch.Draw (StupidTextureLinker.Textures [selectedTexture], drawArea, sourceArea, new Color (c * 1.00f));
					} else {
						spriteBatch.Draw (StupidTextureLinker.Textures [normalTexture], drawArea, sourceArea, new Color (c * 1.00f));
					}
					break;
				case PerkButtonStateEnum.Available:
					if (Pressed) {
						spriteBatch.Draw (StupidTextureLinker.Textures [perkbuttonPressedAvailable], drawArea, sourceArea, new Color (c * 1.00f));
					} else if (Selected) {
						spriteBatch.Draw (StupidTextureLinker.Textures [perkbuttonSelectedAvailable], drawArea, sourceArea, new Color (c * 1.00f));
					} else {
						spriteBatch.Draw (StupidTextureLinker.Textures [perkbuttonNormalAvailable], drawArea, sourceArea, new Color (c * 1.00f));
					}
					break;
				case PerkButtonStateEnum.Taken:
				// Taken shares its branch with default, so any State value outside the three named
				// ones draws the taken textures.
				default:
					if (Pressed) {
						spriteBatch.Draw (StupidTextureLinker.Textures [perkbuttonPressedTaken], drawArea, sourceArea, new Color (c));
					} else if (Selected) {
						spriteBatch.Draw (StupidTextureLinker.Textures [perkbuttonSelectedTaken], drawArea, sourceArea, new Color (c));
					} else {
						spriteBatch.Draw (StupidTextureLinker.Textures [perkbuttonNormalTaken], drawArea, sourceArea, new Color (c));
					}
					break;
			}
		}
	}
}
