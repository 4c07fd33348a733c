using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DordeRel.Common;
using DordeRel.Graphics;
using DordeRel.Input;

namespace DordeRel.GUI
{
	/// <summary>
	/// The mouse pointer of the menus, drawn on top of everything at the mouse position.
	/// Menus hide it on keyboard use; it shows again when the mouse moves.
	/// </summary>
	public class ZCursor : Element
	{
		private readonly int texture;
		private readonly float scale;
		private Vector2 position;

		/// <summary>
		/// Creates the cursor from a texture handle, drawn at the given scale of the texture's size.
		/// </summary>
		public ZCursor(Rectangle drawArea, int texture, float scale)
			: base(drawArea)
		{
			this.texture = texture;
			this.scale = scale;
			DrawOrder = UIDrawOrder.OnTop;
		}

		public override bool Update(ZGameTime zTime)
		{
			Vector2 mousePosition = (Z.Services.GetService(typeof(IInputService)) as IInputService).Mouse.Position;
			if (mousePosition != position)
			{
				position = mousePosition;
				Visible = true;
			}
			return base.Update(zTime);
		}

		public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
		{
			spriteBatch.Draw(StupidTextureLinker.Textures[texture], position, null, Color, 0f, Vector2.Zero, scale, SpriteEffects.None, 0f);
		}
	}
}
