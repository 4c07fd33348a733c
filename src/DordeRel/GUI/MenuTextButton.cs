using Microsoft.Xna.Framework;

namespace DordeRel.GUI
{
	/// <summary>
	/// A menu button with a text label whose font changes when the button is selected.
	/// </summary>
	public class MenuTextButton : CombinedButton
	{
		public MenuTextButton(Rectangle drawArea, Vector2 topLeft, Vector2 botRight, int normalTexture, int selectedTexture,
			int pressedTexture, int normalFont, int selectedFont, string text)
			: this(drawArea, topLeft, botRight, normalTexture, selectedTexture, pressedTexture, normalFont, selectedFont, text,
				Alignment.HorizontalCenter | Alignment.VerticalCenter | Alignment.MaintainAspectRatio)
		{
		}

		public MenuTextButton(Rectangle drawArea, Vector2 topLeft, Vector2 botRight, int normalTexture, int selectedTexture,
			int pressedTexture, int normalFont, int selectedFont, string text, Alignment textAlignment)
			: base(drawArea, normalTexture, selectedTexture, pressedTexture)
		{
			PosTopLeft = topLeft;
			PosBotRight = botRight;
			label = new ZLabel(drawArea, normalFont)
			{
				PosTopLeft = new Vector2(0.1f, 0.1f),
				PosBotRight = new Vector2(0.9f, 0.9f),
				Alignment = textAlignment,
				Text = text
			};
			NormalFont = normalFont;
			SelectedFont = selectedFont;
			AddComponent(label);
		}
	}
}
