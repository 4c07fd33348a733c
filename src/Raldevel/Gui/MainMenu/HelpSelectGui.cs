/*
 * A help menu whose buttons, in the order of NewGameButtonEnum, open the gameplay help pages, the
 * credits or go back. Each page button switches MenuPosition to the entry of the same name, and
 * Back defers to GoBack.
 */
using System;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Raldevel.Screen;

namespace Raldevel.Gui.MainMenu
{
	public class HelpSelectGui : QuickMainMenu
	{
		private enum NewGameButtonEnum
		{
			Story_Gameplay,
			Survival_Gameplay,
			Arcade_Gameplay,
			Credits,
			Back,
		}
		
		public HelpSelectGui(SpriteBatch spriteBatch, ContentManager content)
			: base(spriteBatch, content) { }

		protected override void ButtonPressed(Int32 i)
		{
			var buttonType = (NewGameButtonEnum)i;
			switch (buttonType)
			{
				case NewGameButtonEnum.Story_Gameplay: MenuPosition = MainMenuPosition.Story_Gameplay; break;	
				case NewGameButtonEnum.Survival_Gameplay: MenuPosition = MainMenuPosition.Survival_Gameplay; break;	
				case NewGameButtonEnum.Arcade_Gameplay: MenuPosition = MainMenuPosition.Arcade_Gameplay; break;	
				case NewGameButtonEnum.Credits: MenuPosition = MainMenuPosition.Credits; break;
				case NewGameButtonEnum.Back: GoBack(); break;
			}
		}

		protected override String MenuTitle
		{
			get { return "Help"; }
		}

		protected override Array GetButtonIndexes()
		{
			return Enum.GetValues(typeof(NewGameButtonEnum));
		}

		/// <summary>
		/// Captions are enum names with underscores turned into spaces, so Story_Gameplay shows as
		/// "Story Gameplay".
		/// </summary>
		protected override String GetText(Int32 index)
		{
			var button = (NewGameButtonEnum)index;
			return button.ToString().Replace("_", " ");
		}
	}
}
