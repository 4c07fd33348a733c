/*
 * Builds the in-game pause menu from GameData's mode flags, using the same layout selection as the
 * game-over popup. ButtonValues turns each row slot into a ButtonFunctions value and reports it as
 * functionValue. ButtonPressed then closes the popup, records a submenu choice in Position, or
 * reloads data and loads a screen. Replay layouts add negative function values that move between
 * recorded stages by rewriting GameData's NextLevel before reloading the game screen.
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
	public class PauseMenuGui : ZMenuGui
	{
		/// <summary>
		/// Set by the Settings and Controls buttons; this class only writes it and does not open
		/// either menu itself.
		/// </summary>
		public MainMenuPosition Position;
		private Layout layout;

		public PauseMenuGui(SpriteBatch spriteBatch, ContentManager content, ScreenManager screenManager, GameScreen owner)
			: base(spriteBatch, content, "    Paused   ", screenManager, owner, false)
		{
			if (GameData.GetData.GameMode.HasFlag(GameModeEnum.Practise))
			{
				layout = Layout.Practise;
			}
			else if (GameData.GetData.GameMode.HasFlag(GameModeEnum.Replay))
			{
				layout = Layout.Replay;
			}
			else if (GameData.GetData.GameMode.HasFlag(GameModeEnum.ScoreAttack) || GameData.GetData.NextLevelIndex == 1)
			{
				layout = Layout.ScoreAttack;
			}
			else if (GameData.GetData.GameMode.HasFlag(GameModeEnum.StoryMode)) {
				layout = Layout.StoryMode;
			}
			else
			{
				layout = Layout.ArcadeSurvival;
			}
		}

		/// <summary>
		/// The negative values are replay-only stage navigation; ButtonValues produces them for
		/// Replay slots 1 to 3.
		/// </summary>
		private enum ButtonFunctions : int
		{
			NextStage = -3,
			ReplayStage = -2,
			PreviousStage = -1,
			Resume = 0,
			Settings = 1,
			Controls = 2,
			RestartMap = 3,
			RestartGame = 4,
			ReturnToUpgradeMenu = 5,
			Quit = 6,
			ExitReplay = 7,
		}


		/// <summary>
		/// Each count must match the slots ButtonValues remaps for that layout.
		/// </summary>
		protected override int ButtonCount
		{
			get 
			{
				switch(layout) {
					case Layout.ScoreAttack:
						return 5;
					case Layout.ArcadeSurvival:
						return 6;
					case Layout.StoryMode:
						return 6;
					case Layout.Practise:
						return 5;
					case Layout.Replay:
						return 7;
					default:
						throw new Exception("no such layout");

				}
			}
		}

		/// <summary>
		/// Back input closes the popup just as Resume does.
		/// </summary>
		protected override void GoBack()
		{
			ExitScreen();
		}

		protected override void ButtonPressed(int i)
		{
			// A level name is "level" followed by the stage number passed through ZLib.AddNulls.
			const string templateLevel = "level";
			string nextLevel;
			var f = (ButtonFunctions)i;
			switch (f)
			{
				case ButtonFunctions.NextStage:
					// Advances one stage, capped at the number of stage replays. With
					// NextLevelIndex 2 and 5 stage replays the target is 3, while at 5 it stays 5.
					nextLevel = templateLevel + ZLib.AddNulls(Math.Min(GameData.GetData.NextLevelIndex + 1, ReplayRecord.CurrentReplay.StageReplays.Count).ToString());
					GameData.GetData.NextLevel = nextLevel;
					LoadingScreen.Load(screenManager, true, PlayerIndex.One, new RaldevelGameScreen(screenManager.Game.Content));
					break;
				case ButtonFunctions.ReplayStage:
					LoadingScreen.Load(screenManager, true, PlayerIndex.One, new RaldevelGameScreen(screenManager.Game.Content));
					break;
				case ButtonFunctions.PreviousStage:
					// Goes back one stage but never below 1: index 1 stays 1, and index 4 becomes
					// 3.
					nextLevel = templateLevel + ZLib.AddNulls(Math.Max(GameData.GetData.NextLevelIndex - 1, 1).ToString());
					GameData.GetData.NextLevel = nextLevel;
					LoadingScreen.Load(screenManager, true, PlayerIndex.One, new RaldevelGameScreen(screenManager.Game.Content));
					break;
				case ButtonFunctions.Resume:
					ExitScreen();
					break;
				// Settings and Controls only record Position; the popup stays open.
				case ButtonFunctions.Controls:
					Position = MainMenuPosition.Controls;
					break;
				case ButtonFunctions.Settings:
					Position = MainMenuPosition.Settings;
					break;
				// Practise reruns its setup; otherwise data is reloaded only when NextLevelIndex
				// is positive, and the game screen loads either way.
				case ButtonFunctions.RestartMap:
					if (GameData.GetData.GameMode.HasFlag(GameModeEnum.Practise))
					{
						DataModifier.SetupPractise();
					}
					else if (GameData.GetData.NextLevelIndex > 0)
					{
						GameData.Reload();
					}
					LoadingScreen.Load(screenManager, true, PlayerIndex.One, new RaldevelGameScreen(screenManager.Game.Content));
					break;
				case ButtonFunctions.ReturnToUpgradeMenu:
					GameData.Reload();
					LoadingScreen.Load(screenManager, false, null, new UpgradeScreen(screenManager.Game.Content));
					break;
				case ButtonFunctions.RestartGame:
					if (GameData.GetData.NextLevelIndex > 0)
					{
						DataModifier.WipeGame();
					}
					LoadingScreen.Load(screenManager, true, PlayerIndex.One, new RaldevelGameScreen(screenManager.Game.Content));
					break;
				case ButtonFunctions.Quit:
				case ButtonFunctions.ExitReplay:
					LoadingScreen.Load(screenManager, false, null, new MainMenuScreen(screenManager.Game.Content));
					break;
			}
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
			// Remaps row slots. ScoreAttack keeps 0–2 and maps 3 to 5 and 4 to 6. ArcadeSurvival
			// keeps 0–3 and maps 4 to 5 and 5 to 6. StoryMode keeps 0–4 and maps 5 to 6. Practise
			// keeps 0–3 and maps 4 to 6. Replay keeps 0 as Resume, turns 1–3 into -3 to -1, 4–5
			// into Settings and Controls, and 6 into ExitReplay.
			switch(layout)
			{
					case Layout.ScoreAttack:
						if (index >= 3) {
							index += 2;
						}
						break;
					case Layout.ArcadeSurvival:
						if (index >= 4) {
							index += 1;
						}
						break;
					case Layout.StoryMode:
						if (index >= 5) {
							index += 1;
						}
						break;
					case Layout.Practise:
						if (index >= 4) {
							index += 2;
						}
						break;
					case Layout.Replay:
					if (index >= 6) {
						index = (int)ButtonFunctions.ExitReplay;
					} else if (index >= 4) {
						index -= 3;
					} else if (index > 0) {
						index -= 4;
					}
						break;
					default:
						throw new Exception("no such layout");
			}
			var f = (ButtonFunctions)index;
			switch (f)
			{
				case ButtonFunctions.NextStage: 
					text = "Next Stage";
					functionValue = (int)ButtonFunctions.NextStage;
					tooltipText = "Skip to watching next stage";
					break;
				case ButtonFunctions.ReplayStage:
					text = "Replay Stage";
					functionValue = (int)ButtonFunctions.ReplayStage;
					tooltipText = "Restart replay from the beginning of the current stage";
					break;
				case ButtonFunctions.PreviousStage:
					text = "Previous Stage";
					functionValue = (int)ButtonFunctions.PreviousStage;
					tooltipText = "Rewind replay to the start of previous stage";
					break;
				case ButtonFunctions.Resume:
					text = "Resume";
					functionValue = (int)ButtonFunctions.Resume;
					tooltipText = "Continue playing";
					break;
				case ButtonFunctions.Settings:
					text = "Settings";
					functionValue = (int)ButtonFunctions.Settings;
					tooltipText = "Go to settings menu";
					break;
				case ButtonFunctions.Controls:
					text = "Controls";
					functionValue = (int)ButtonFunctions.Controls;
					tooltipText = "Go to controls menu";
					break;
				case ButtonFunctions.RestartMap:
					text = "Restart the level";
					functionValue = (int)ButtonFunctions.RestartMap;
					tooltipText = "Restart the current level";
					break;
				// The ReturnToUpgradeMenu case yields the Restart game button, and the RestartGame
				// case yields the upgrade-menu button. So index 5 restarts the game and index 4
				// returns to the upgrade menu. As a result, ScoreAttack and ArcadeSurvival offer
				// Restart game, and StoryMode offers the upgrade menu.
				case ButtonFunctions.ReturnToUpgradeMenu:
					text = "Restart game";
					functionValue = (int)ButtonFunctions.RestartGame;
					tooltipText = "Start the game again from the start";
					break;
				case ButtonFunctions.RestartGame:
					text = "Return to upgrade menu";
					functionValue = (int)ButtonFunctions.ReturnToUpgradeMenu;
					tooltipText = "Return to upgrade menu";
					break;
				case ButtonFunctions.Quit:
					text = "Quit";
					functionValue = (int)ButtonFunctions.Quit;
					tooltipText = "Quit to main menu";
					break;
				case ButtonFunctions.ExitReplay:
					text = "Exit Replay";
					functionValue = (int)ButtonFunctions.ExitReplay;
					tooltipText = "Quit to main menu";
					break;
				default:
					text = "Broken";
					functionValue = -1;
					tooltipText = "Error";
					break;
			}
		}

		protected override Vector2[] ButtonArea()
		{
			// Starts at 0.35, above the game-over menu's 0.4, and grows 0.06 per button, so the
			// seven Replay buttons reach 0.77.
			return new[] { new Vector2(0.2f, 0.35f), new Vector2(0.6f, 0.35f + 0.06f * ButtonCount) };
		}
	}
}
