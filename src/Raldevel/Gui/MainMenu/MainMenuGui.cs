/*
 * Runs the main menu, whose buttons follow the order of MainMenuButtonEnum. A button's index is
 * its enum ordinal, and its label is the enum name with underscores turned to spaces. Pressing a
 * button sets MenuPosition to the matching screen. Button 0 shows the player ID. Button 1
 * (Continue) is enabled only while an old game is in progress, and its tooltip summarizes that
 * game. Back twice from anywhere exits the game: the first press focuses Exit and the second
 * quits.
 */
using System;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using DordeRel.Common;
using DordeRel.GUI;
using Raldevel.Common;
using Raldevel.Descriptions;
using Raldevel.Result;
using Raldevel.Screen;
using Raldevel.Story;
using DordeRel.Screen;
using Microsoft.Xna.Framework;

namespace Raldevel.Gui.MainMenu
{
	public class MainMenuGui : QuickMainMenu
	{
		private enum MainMenuButtonEnum
		{
			Name,
			Continue,
			New_game,
			Score_attack,
			Game_results,
			Controls,
			Settings,
			Help,
			Exit_game
		}

		private readonly DordeRel.Screen.ScreenManager screenManager;

		private string continueText;

		public MainMenuGui(SpriteBatch spriteBatch, ContentManager content, DordeRel.Screen.ScreenManager screenManager)
			: base(spriteBatch, content)
		{
			this.screenManager = screenManager;
		}

		public override void Initialize()
		{
			base.Initialize();
			// Enables or disables Continue and picks the starting focus before the credits check
			// can redirect the menu.
			CheckForOldGame();
			int numberOfHits = ResultManager.GetData.StateOfGame.ArcadeHits;
			// Returning from a cleared game goes straight to the credits screen.
			if (StupidLinker.FromGameCleared)
			{
				MenuPosition = MainMenuPosition.Credits;
			}
			CreateContinueText();
		}

		private void CreateContinueText()
		{
			// Builds the tooltip summary; story mode gets a trailing comma here because the ship
			// name follows directly.
			if (GameData.GetData.GameMode == GameModeEnum.StoryMode)
			{
				continueText = "Story mode, ";
			}
			else if (GameData.GetData.GameMode == GameModeEnum.Survival)
			{
				continueText = "Survival ";
			}
			else
			{
				continueText = "Arcade ";
			}
			if (GameData.GetData.Coop)
			{
				continueText += "Co-op, ";
				// In co-op both ships are named with " + "; in story mode the second ship uses the
				// Coop description length rather than Minimum.
				continueText += ShipDescriptions.ShipName(GameData.GetData.ShipIndex[1], ShipDescriptions.DescriptionLenght.Minimum, GameData.GetData.GameMode == GameModeEnum.StoryMode);
				continueText += " + ";
				continueText += ShipDescriptions.ShipName(GameData.GetData.ShipIndex[2], (GameData.GetData.GameMode != GameModeEnum.StoryMode) ? ShipDescriptions.DescriptionLenght.Minimum : ShipDescriptions.DescriptionLenght.Coop, GameData.GetData.GameMode == GameModeEnum.StoryMode);
			}
			else
			{
				continueText += ShipDescriptions.ShipName(GameData.GetData.ShipIndex[1], ShipDescriptions.DescriptionLenght.Minimum, GameData.GetData.GameMode == GameModeEnum.StoryMode);
			}
			// For example: "Continue: Survival <ship>, <difficulty>, Stage: 4, Score: <score>",
			// wrapped by ZLib.WrapText.
			continueText = ZLib.WrapText("Continue: " + continueText + ", " + GameData.GetDifficulty() + ", Stage: " + GameData.GetData.NextLevelIndex + ", Score: " + ZLib.IntToText(GameData.GetData.Score), 75, 2);
		}

		public void CheckForOldGame()
		{
			// With no saved game, Continue is disabled and focus goes to New game; otherwise focus
			// starts on Continue.
			if (!GameData.GetData.OldGameInProgress())
			{
				buttons[1].Enabled = false;
				buttons[2].SelectSoundPlayed = true;
				Select(buttons[2]);
			}
			else
			{
				buttons[1].Enabled = true;
				buttons[1].SelectSoundPlayed = true;
				Select(buttons[1]);
			}
			CreateContinueText();
		}

		protected override void ButtonPressed(int i)
		{
			// The cast relies on button indexes matching the enum order returned by
			// GetButtonIndexes.
			switch ((MainMenuButtonEnum)i)
			{
				case MainMenuButtonEnum.Name:
					MenuPosition = MainMenuPosition.ChangeName;
					break;
				case MainMenuButtonEnum.Continue:
					MenuPosition = MainMenuPosition.Continue;
					break;
				case MainMenuButtonEnum.New_game:
					MenuPosition = MainMenuPosition.NewGameMenu;
					break;
				case MainMenuButtonEnum.Score_attack:
					MenuPosition = MainMenuPosition.NewScoreAttack;
					break;
				case MainMenuButtonEnum.Game_results:
					MenuPosition = MainMenuPosition.Results;
					break;
				case MainMenuButtonEnum.Controls:
					MenuPosition = MainMenuPosition.Controls;
					break;
				case MainMenuButtonEnum.Settings:
					MenuPosition = MainMenuPosition.Settings;
					break;
				case MainMenuButtonEnum.Help:
					MenuPosition = MainMenuPosition.Help;
					break;
				case MainMenuButtonEnum.Exit_game:
					GoBack();
					break;
			}
		}

		protected override string MenuTitle
		{
			get
			{
				return "Main Menu";
			}
		}

		protected override Array GetButtonIndexes()
		{
			return Enum.GetValues(typeof(MainMenuButtonEnum));
		}

		protected override void Select()
		{
			buttons[0].Text = "ID: " + GlobalSettings.GetSettings.PlayerName;
			base.Select();
		}

		protected override string GetText(int index)
		{
			return ((MainMenuButtonEnum)index).ToString().Replace("_", " ");
		}

		protected override void GoBack()
		{
			// Index 8 is Exit_game: the first back press moves focus there, and a second press
			// while it is focused closes the game.
			if (buttons[8].Selected)
			{
				screenManager.Game.Exit();
			}
			else
			{
				Select(8);
			}
		}

		/// <summary>
		/// Refreshes the name, the Continue state and the summary on each return to this menu,
		/// since another menu may have changed them.
		/// </summary>
		public override void Selected()
		{
			buttons[0].Text = "ID: " + GlobalSettings.GetSettings.PlayerName;
			buttons[1].Enabled = GameData.GetData.OldGameInProgress();
			CreateContinueText();
		}

		protected override void SetTooltip()
		{
			// Continue shows the saved-game summary instead of the default tip.
			if (buttons[1].Selected)
			{
				menuTips.Text = continueText;
			}
			else
			{
				base.SetTooltip();
			}
		}
	}
}
