/*
 * Shows a small medal notice: a star picture and two labels, "Gained" and the medal's name, placed
 * within 0.8 to 0.98 by 0.85 to 0.95 of the screen area. The tier picks both the star picture and
 * the font used by the labels.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using DordeRel.GUI;
using DordeRel.Screen;
using Raldevel.Result;
using Raldevel.Story;
using Raldevel.Screen;
using Raldevel.Descriptions;

namespace Raldevel.Gui.Popup
{
	public class MedalPopup: UIManager
	{
		/// <summary>
		/// Both arrays are indexed by tier, so each needs an entry at tier or Initialize throws an
		/// IndexOutOfRangeException.
		/// </summary>
		private readonly int[] starPics;
		private readonly int[] gainedFont;
		private readonly MedalType type;
		private readonly int tier;

		private Background star;
		private ZLabel title;
		private ZLabel name;
		public MedalPopup (SpriteBatch spriteBatch, bool addToGraphics, int[] starPics, int[] gainedFont, MedalType type, int tier)
		: base (spriteBatch, null, addToGraphics)
		{
			this.starPics = starPics;
			this.gainedFont = gainedFont;
			this.type = type;
			this.tier = tier;
		}

		public override void Initialize ()
		{
			// Base initialization runs before screenArea is handed to the new elements.
			base.Initialize ();
			star = new Background (screenArea, starPics [tier]) {
				Alignment = Alignment.HorizontalCenter | Alignment.VerticalCenter | Alignment.MaintainAspectRatio,
				PosTopLeft = new Vector2(0.8f, 0.85f),
				PosBotRight = new Vector2(0.835f, 0.9f),
			};
			title = new ZLabel (screenArea, gainedFont [tier]) {
				Alignment = Alignment.Left | Alignment.VerticalCenter | Alignment.MaintainAspectRatio,
				PosTopLeft = new Vector2(0.85f, 0.85f),
				PosBotRight = new Vector2(0.98f, 0.9f),
				Text = "Gained",
			};
			// The name uses the same tier font as the title and sits on the row below it, starting
			// further left, under the star.
			name = new ZLabel (screenArea, gainedFont [tier]) {
				Alignment = Alignment.Left | Alignment.VerticalCenter | Alignment.MaintainAspectRatio,
				PosTopLeft = new Vector2(0.8f, 0.9f),
				PosBotRight = new Vector2(0.98f, 0.95f),
				Text = MedalDescription.MedalName(type),
			};
			AddElement (star);
			AddElement (title);
			AddElement (name);
		}
	}
}
