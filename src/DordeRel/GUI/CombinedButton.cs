using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DordeRel.Common;

namespace DordeRel.GUI
{
	/// <summary>
	/// A button that carries other elements (labels, pictures) laid out inside its own area.
	/// The elements shift by PressMove while the button is pressed.
	/// </summary>
	public class CombinedButton : ZButton
	{
		private readonly List<Element> components = new List<Element>();
		private bool pressedLayout;
		private int normalFont;
		private int selectedFont;

		/// <summary>
		/// The text label of the button, if it has one.
		/// </summary>
		protected ZLabel label;

		/// <summary>
		/// How far the inner elements move while the button is pressed.
		/// </summary>
		public Vector2 PressMove { get; set; }

		public CombinedButton(Rectangle drawArea, int normalTexture, int selectedTexture, int pressedTexture)
			: base(drawArea, normalTexture, selectedTexture, pressedTexture)
		{
			PressMove = new Vector2(2, 2);
		}

		/// <summary>
		/// The text of the label.
		/// </summary>
		public string Text
		{
			get { return label == null ? string.Empty : label.Text; }
			set { label.Text = value; }
		}

		/// <summary>
		/// Font of the label while the button is not selected.
		/// </summary>
		public int NormalFont
		{
			get { return normalFont; }
			set
			{
				normalFont = value;
				SetLabelFont();
			}
		}

		/// <summary>
		/// Font of the label while the button is selected.
		/// </summary>
		public int SelectedFont
		{
			get { return selectedFont; }
			set
			{
				selectedFont = value;
				SetLabelFont();
			}
		}

		/// <summary>
		/// Adds an element drawn inside the button; its position is relative to the button's area.
		/// </summary>
		public void AddComponent(Element element)
		{
			components.Add(element);
			Place(element, ComponentArea());
		}

		public override Vector2 PosTopLeft
		{
			get { return base.PosTopLeft; }
			set
			{
				base.PosTopLeft = value;
				LayoutComponents();
			}
		}

		public override Vector2 PosBotRight
		{
			get { return base.PosBotRight; }
			set
			{
				base.PosBotRight = value;
				LayoutComponents();
			}
		}

		public override void SetDrawArea(Rectangle drawingArea)
		{
			base.SetDrawArea(drawingArea);
			LayoutComponents();
		}

		public override void Select()
		{
			base.Select();
			SetLabelFont();
		}

		public override void Deselect()
		{
			base.Deselect();
			SetLabelFont();
		}

		public override bool Update(ZGameTime zTime)
		{
			if (label != null)
			{
				label.Color = Enabled ? Color.White : Color.Gray;
			}
			foreach (Element element in components)
			{
				element.Update(zTime);
			}
			return base.Update(zTime);
		}

		public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
		{
			base.Draw(gameTime, spriteBatch);
			if (pressedLayout != Pressed)
			{
				pressedLayout = Pressed;
				LayoutComponents();
			}
			foreach (Element element in components)
			{
				if (element.Visible)
				{
					element.Draw(gameTime, spriteBatch);
				}
			}
		}

		private Rectangle ComponentArea()
		{
			Vector2 move = pressedLayout ? PressMove : Vector2.Zero;
			return new Rectangle((int)(drawTopLeft.X + move.X), (int)(drawTopLeft.Y + move.Y),
				(int)(drawBotRight.X - drawTopLeft.X), (int)(drawBotRight.Y - drawTopLeft.Y));
		}

		private void LayoutComponents()
		{
			Rectangle area = ComponentArea();
			foreach (Element element in components)
			{
				Place(element, area);
			}
		}

		/// <summary>
		/// Moves an element into an area, keeping its relative position even if the area was empty before.
		/// </summary>
		private static void Place(Element element, Rectangle area)
		{
			Vector2 topLeft = element.PosTopLeft;
			Vector2 botRight = element.PosBotRight;
			element.SetDrawArea(area);
			element.PosTopLeft = topLeft;
			element.PosBotRight = botRight;
		}

		private void SetLabelFont()
		{
			if (label != null)
			{
				label.SpriteFont = Selected ? selectedFont : normalFont;
			}
		}
	}
}
