/*
 * Draws a texture stretched over the element's area, tinted by how full Value is relative to
 * MaxValue: full is green, half is yellow, empty is red. Value is clamped into 0..MaxValue when
 * set, and Draw recomputes the tint every frame from the stored fields.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DordeRel.Common;
using DordeRel.Graphics;
namespace DordeRel.GUI;

public class ZHealthTexture : Element
{
	private Color color;

	private float value;

	private float maxValue;

	private float transitionTime;

	private bool transitionStarted;

	private bool flashStarted;

	public float elapsedTime;

	public Texture2D drawTexture { get; set; }

	public float MaxValue
	{
		get
		{
			return maxValue;
		}
		set
		{
			maxValue = ZMath.KeepInsideBounds(value, 0f, float.MaxValue);
		}
	}

	public float Value
	{
		get
		{
			return value;
		}
		set
		{
			// The clamp uses the current MaxValue, so MaxValue must be set first; lowering
			// MaxValue afterwards does not re-clamp an existing value.
			this.value = ZMath.KeepInsideBounds(value, 0f, MaxValue);
		}
	}

	public ZHealthTexture(Rectangle drawArea, Texture2D drawTexture)
		: base(drawArea)
	{
		this.drawTexture = drawTexture;
	}

	public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
	{
		Rectangle destinationRectangle = new Rectangle((int)drawTopLeft.X, (int)drawTopLeft.Y, (int)(drawBotRight.X - drawTopLeft.X), (int)(drawBotRight.Y - drawTopLeft.Y));
		float val = value / maxValue;
		// Red falls and green rises with the ratio, e.g. val 1 gives (0, 2→1, 0) green, 0.5 gives
		// (1, 1, 0) yellow, and 0 gives (2→1, 0, 0) red, since the float Color constructor clamps
		// channels to 1.
		Color color = new Color(ZMath.KeepInsideBounds(2f - val * 2f, 0f, 1f), val * 2f, 0f);
		spriteBatch.Draw(drawTexture, destinationRectangle, color);
	}
}
