using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DordeRel.Common;

namespace DordeRel.GUI
{
	/// <summary>
	/// A bar showing Value out of MaxValue: the empty texture across the whole area and the full texture
	/// over the filled part, from the left, or from the top when the area is taller than wide.
	/// </summary>
	public class ZBar : Element
	{
		private readonly Texture2D full;
		private readonly Texture2D empty;

		public float MaxValue { get; set; }

		public float Value { get; set; }

		public ZBar(Rectangle drawArea, Texture2D full, Texture2D empty)
			: base(drawArea)
		{
			this.full = full;
			this.empty = empty;
		}

		public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
		{
			Rectangle area = new Rectangle((int)drawTopLeft.X, (int)drawTopLeft.Y,
				(int)(drawBotRight.X - drawTopLeft.X), (int)(drawBotRight.Y - drawTopLeft.Y));
			float fill = MaxValue > 0 ? ZMath.KeepInsideBounds(Value / MaxValue, 0f, 1f) : 0f;
			Rectangle source = new Rectangle(0, 0, full.Width, full.Height);
			spriteBatch.Draw(empty, area, Color);
			if (area.Height > area.Width)
			{
				area.Height = (int)(area.Height * fill);
				source.Height = (int)(source.Height * fill);
			}
			else
			{
				area.Width = (int)(area.Width * fill);
				source.Width = (int)(source.Width * fill);
			}
			spriteBatch.Draw(full, area, source, Color);
		}
	}
}
