using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using DordeRel.Input;

namespace DordeRel.GUI
{
	/// <summary>
	/// A UIManager whose selectable elements form a menu, browsed with up/down and the mouse.
	/// Using the items and going back are left to the subclasses.
	/// </summary>
	public class InputUIManager : UIManager
	{
		/// <summary>
		/// The selectable elements in the order they were added.
		/// </summary>
		protected List<ISelectableMenuItem> menuItems = new List<ISelectableMenuItem>();

		/// <summary>
		/// Index of the selected item in menuItems.
		/// </summary>
		protected int selected;

		private Vector2 lastMousePosition;

		public InputUIManager(SpriteBatch spriteBatch, ContentManager content, bool addToGraphics)
			: base(spriteBatch, content, addToGraphics)
		{
		}

		public override void AddElement(Element element)
		{
			base.AddElement(element);
			if (element is ISelectableMenuItem)
			{
				menuItems.Add(element as ISelectableMenuItem);
			}
		}

		public override void RemoveElement(Element element)
		{
			base.RemoveElement(element);
			if (element is ISelectableMenuItem)
			{
				menuItems.Remove(element as ISelectableMenuItem);
			}
		}

		/// <summary>
		/// Up and down move the selection through the enabled items, wrapping round;
		/// moving the mouse onto an enabled item selects it.
		/// </summary>
		public virtual void HandleInput(IInputService input, int userIndex)
		{
			if (menuItems.Count > 0 && (input.IsMenuUp(userIndex) || input.IsMenuDown(userIndex)))
			{
				int direction = input.IsMenuDown(userIndex) ? 1 : -1;
				int originalItem = selected;
				bool doOnce = true;
				while ((doOnce || !menuItems[selected].Enabled) && (selected != originalItem || doOnce))
				{
					doOnce = false;
					selected += direction;
					if (selected >= menuItems.Count)
					{
						selected = 0;
					}
					else if (selected < 0)
					{
						selected = menuItems.Count - 1;
					}
				}
				Select();
			}

			Vector2 mousePosition = input.Mouse.Position;
			if (mousePosition != lastMousePosition)
			{
				lastMousePosition = mousePosition;
				for (int i = 0; i < menuItems.Count; i++)
				{
					if (i != selected && menuItems[i].Enabled && menuItems[i].HitTest(mousePosition))
					{
						Select(i);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Selects the item at the selected index and deselects the others.
		/// </summary>
		protected virtual void Select()
		{
			for (int i = 0; i < menuItems.Count; i++)
			{
				if (i == selected)
				{
					menuItems[i].Select();
				}
				else
				{
					menuItems[i].Deselect();
				}
			}
		}

		protected void Select(int index)
		{
			selected = index;
			Select();
		}

		protected void Select(ISelectableMenuItem item)
		{
			Select(menuItems.IndexOf(item));
		}
	}
}
