/*
 * A difficulty picker whose buttons come from DifficultyEnums in declaration order. Choosing a
 * level stores it in GameData and the result manager, then moves to controller selection for coop
 * or to a new game otherwise. Back returns to whichever menu FromScoreAttack points at.
 */
using System;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using DordeRel.Common;
using Raldevel.Common;
using Raldevel.Result;
using Raldevel.Screen;
using Raldevel.Story;

namespace Raldevel.Gui.MainMenu
{
	public class DifficultySelectMenu : QuickMainMenu
	{
		private enum DifficultyEnums
		{
			Easy,
			Normal,
			Hard,
			Insane,
			Back
		}
		
		/// <summary>
		/// Set by the caller; it decides whether Back leads to the score-attack menu or the
		/// new-game menu.
		/// </summary>
		public bool FromScoreAttack = false;
		
		public DifficultySelectMenu(SpriteBatch spriteBatch, ContentManager content)
			: base(spriteBatch, content) { }

		/// <summary>
		/// Button index i is the enum ordinal, so difficulty is stored as i + 1: Easy is 1 through
		/// Insane at 4.
		/// </summary>
		protected override void ButtonPressed(Int32 i)
		{
			var buttonType = (DifficultyEnums)i;
			switch (buttonType)
			{
				case DifficultyEnums.Back:
					GoBack();
					break;
				default:
					GameData.GetData.Difficulty = i + 1;
					ResultManager.GetData.StateOfGame.LastDifficulty = i + 1;
					if (GameData.GetData.Coop)
					{
						StupidLinker.CoopFlag = true;
						MenuPosition = MainMenuPosition.ControllerSelect;
					}
					else 
						MenuPosition = MainMenuPosition.NewGame;
					break;
			}
		}

		public override void Selected()
		{
			// The upper bound of button count minus 2 excludes Back, and a LastDifficulty of 0
			// gives -1, which clamps to Easy.
			Int32 index = ZMath.KeepInsideBounds(ResultManager.GetData.StateOfGame.LastDifficulty - 1, 0,
												GetButtonIndexes().Length - 2);
			Select(buttons[index]);
		}
		
		protected override void GoBack()
		{
			if (FromScoreAttack) {
				MenuPosition = MainMenuPosition.NewScoreAttack;	
			} else {
				MenuPosition = MainMenuPosition.NewGameMenu;
			}
		}

		protected override String MenuTitle
		{
			get { return "Difficulty"; }
		}

		protected override Array GetButtonIndexes()
		{
			return Enum.GetValues(typeof(DifficultyEnums));
		}

		protected override String GetText(Int32 index)
		{
			var difficulty = (DifficultyEnums)index;
			return difficulty.ToString().Replace("_", " ");
		}
	}
	
	
}
