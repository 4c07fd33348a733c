/*
 * Draws one string inside the element's area, using a font picked by index from
 * StupidTextureLinker.Fonts and placed and scaled according to Alignment flags. Measured size,
 * scale, position and origin are cached and only recomputed in Draw when drawChanged is set, which
 * the Text, Alignment and SpriteFont setters raise. CalculatePosition picks an anchor point on the
 * area and CalculateOrigin the matching point on the measured text, so DrawString lines the two
 * up.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DordeRel.Graphics;
namespace DordeRel.GUI;

public class ZLabel : Element
{
	protected SpriteEffects effect;

	private string text = string.Empty;

	private Alignment alignment;

	private Vector2 calculatePosition;

	private Vector2 scale;

	private Vector2 textSize;

	private Vector2 calculateOrigin;

	private int spriteFont;

	public string Text
	{
		get
		{
			return text;
		}
		set
		{
			// Assigning the same string again does not flag a re-measure; text starts as
			// string.Empty so this comparison never runs on null.
			if (!text.Equals(value))
			{
				drawChanged = true;
				text = value;
			}
		}
	}

	public Alignment Alignment
	{
		get
		{
			return alignment;
		}
		set
		{
			alignment = value;
			drawChanged = true;
		}
	}

	public int SpriteFont
	{
		get
		{
			return spriteFont;
		}
		set
		{
			spriteFont = value;
			drawChanged = true;
		}
	}

	public ZLabel(Rectangle drawArea, int spriteFont)
		: base(drawArea)
	{
		// Set through the properties so drawChanged is raised and the first non-empty Draw
		// computes the layout.
		Alignment = Alignment.Left | Alignment.VerticalFill;
		SpriteFont = spriteFont;
		Visible = true;
		Text = "";
	}

	public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
	{
		// Empty text draws nothing and leaves the cached layout untouched until text arrives.
		if (!string.IsNullOrEmpty(Text))
		{
			if (drawChanged)
			{
				textSize = StupidTextureLinker.Fonts[SpriteFont].MeasureString(Text);
				scale = CalculateScale(Alignment, textSize);
				calculatePosition = CalculatePosition(Alignment, textSize);
				calculateOrigin = CalculateOrigin(Alignment, textSize);
				drawChanged = false;
			}
			spriteBatch.DrawString(StupidTextureLinker.Fonts[SpriteFont], Text, calculatePosition, Color, 0f, calculateOrigin, scale, effect, 0f);
		}
	}

	public Vector2 CalculatePosition(Alignment alignment, Vector2 textSize)
	{
		Vector2 zero = Vector2.Zero;
		// HorizontalCenter wins over Right, and with neither flag the left edge is used; the
		// vertical test below works the same way with VerticalCenter, Bottom and the top edge.
		if ((alignment & Alignment.HorizontalCenter) == Alignment.HorizontalCenter)
		{
			zero.X = (drawTopLeft.X + drawBotRight.X) / 2f;
		}
		else if ((alignment & Alignment.Right) == Alignment.Right)
		{
			zero.X = drawBotRight.X;
		}
		else
		{
			zero.X = drawTopLeft.X;
		}
		if ((alignment & Alignment.VerticalCenter) == Alignment.VerticalCenter)
		{
			zero.Y = (drawTopLeft.Y + drawBotRight.Y) / 2f;
		}
		else if ((alignment & Alignment.Bottom) == Alignment.Bottom)
		{
			zero.Y = drawBotRight.Y;
		}
		else
		{
			zero.Y = drawTopLeft.Y;
		}
		return zero;
	}

	public Vector2 CalculateOrigin(Alignment alignment, Vector2 textSize)
	{
		Vector2 zero = Vector2.Zero;
		// The origin mirrors the anchor, e.g. Right puts the origin at the text's full width so
		// its right edge lands on drawBotRight.X.
		if ((alignment & Alignment.HorizontalCenter) == Alignment.HorizontalCenter)
		{
			zero.X = textSize.X / 2f;
		}
		else if ((alignment & Alignment.Right) == Alignment.Right)
		{
			zero.X = textSize.X;
		}
		else
		{
			zero.X = 0f;
		}
		if ((alignment & Alignment.VerticalCenter) == Alignment.VerticalCenter)
		{
			zero.Y = textSize.Y / 2f;
		}
		else if ((alignment & Alignment.Bottom) == Alignment.Bottom)
		{
			zero.Y = textSize.Y;
		}
		else
		{
			zero.Y = 0f;
		}
		return zero;
	}

	public Vector2 CalculateScale(Alignment alignment, Vector2 textSize)
	{
		// Fits the text inside the area without distortion, limited by the tighter axis: a 300x50
		// area with 100x25 text compares 3 against 2, so height limits and the scale is (50*4/100,
		// 50/25) = (2, 2).
		if ((alignment & Alignment.MaintainAspectRatio) == Alignment.MaintainAspectRatio)
		{
			float num = textSize.X / textSize.Y;
			if ((drawBotRight.X - drawTopLeft.X) / textSize.X > (drawBotRight.Y - drawTopLeft.Y) / textSize.Y)
			{
				return new Vector2((drawBotRight.Y - drawTopLeft.Y) * num / textSize.X, (drawBotRight.Y - drawTopLeft.Y) / textSize.Y);
			}
			return new Vector2((drawBotRight.X - drawTopLeft.X) / textSize.X, (drawBotRight.X - drawTopLeft.X) / num / textSize.Y);
		}
		// FullFill is matched exactly, not as a flag, and stretches each axis independently to
		// fill the area.
		if (alignment == Alignment.FullFill)
		{
			return new Vector2((drawBotRight.X - drawTopLeft.X) / textSize.X, (drawBotRight.Y - drawTopLeft.Y) / textSize.Y);
		}
		// Scales both axes by the height ratio, e.g. area height 40 and text height 20 give scale
		// 2, so the width may run past the area; this is the constructor's default.
		if ((alignment & Alignment.VerticalFill) == Alignment.VerticalFill)
		{
			float num2 = (drawBotRight.Y - drawTopLeft.Y) / textSize.Y;
			return new Vector2(num2);
		}
		if ((alignment & Alignment.HorizontalFill) == Alignment.HorizontalFill)
		{
			float num3 = (drawBotRight.X - drawTopLeft.X) / textSize.X;
			return new Vector2(num3);
		}
		// With no fill flag the text keeps its native font size.
		return Vector2.One;
	}
}
