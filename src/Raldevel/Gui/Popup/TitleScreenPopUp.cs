/*
 * Shows a single-button "Profile changed" notice. Both ButtonPressed and GoBack return at once, so
 * nothing in this class reacts to the button or to back input, or leaves the screen.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using DordeRel.GUI;
using DordeRel.Screen;
using Raldevel.Screen;
using Raldevel.Story;
using Raldevel.Result;
using DordeRel.Common;

namespace Raldevel.Gui.Popup
{
	public class TitleScreenPopUp : ZMenuGui
	{
		public MainMenuPosition Position;
		private Layout layout;

		public TitleScreenPopUp(SpriteBatch spriteBatch, ContentManager content, ScreenManager screenManager, GameScreen owner)
			: base(spriteBatch, content, "    Profile changed   ", screenManager, owner, false)
		{
		}

		private enum ButtonFunctions : int
		{
			ReturnToTitle = 0,
		}


		/// <summary>
		/// Only slot 0 exists, and ButtonValues maps it to ReturnToTitle.
		/// </summary>
		protected override int ButtonCount
		{
			get
			{
				return 1;
			}
		}

		protected override void GoBack()
		{
			return;
		}

		protected override void ButtonPressed(int i)
		{
			return;
		}

		protected override void ButtonTextures(out string normal, out string selected, out string pressed)
		{
			normal = "buttons/emptytexture";
			selected = "buttons/menubuttonselected";
			pressed = "buttons/menubuttonpressed";
		}

		protected override void Fonts(out string normal, out string selected, out string header, out string tooltipFont)
		{
			normal = "upgrademenufont";
			selected = "menuselect";
			header = "MainMenuHeader";
			tooltipFont = "description-font";
		}

		protected override void ButtonValues(int index, out String text, out int functionValue, out String tooltipText)
		{ 
			var f = (ButtonFunctions)index;
			switch (f)
			{
				case ButtonFunctions.ReturnToTitle:
					text = "Profile changed. Returning to title screen";
					functionValue = (int)ButtonFunctions.ReturnToTitle;
					tooltipText = "Return to title screen";
					break;
				// Any other slot shows Broken with function -1.
				default:
					text = "Broken";
					functionValue = -1;
					tooltipText = "Error";
					break;
			}
		}

		protected override Vector2[] ButtonArea()
		{
			// Spans 0.2 to 0.8 across and, with one button, 0.55 to 0.61 in the second coordinate.
			return new[] { new Vector2(0.2f, 0.55f), new Vector2(0.8f, 0.55f + 0.06f * ButtonCount) };
		}
	}
}
