/*
 * Builds the end-of-run menu, whose buttons depend on the current game mode. The constructor reads
 * GameData's mode flags once into layout. ButtonCount and ButtonValues then use layout to decide
 * how many rows appear and which ButtonFunctions value each row slot carries. ButtonPressed acts
 * on that value by reloading or wiping game data and loading the next screen. The header reads
 * "Practise Over" in practise mode and "Game Over" otherwise.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using DordeRel.GUI;
using DordeRel.Screen;
using Raldevel.Screen;
using Raldevel.Story;

namespace Raldevel.Gui.Popup
{
	public class GameOverGui : ZMenuGui
	{
		private Layout layout;
		public GameOverGui(SpriteBatch spriteBatch, ContentManager content, ScreenManager screenManager, GameScreen owner)
			: base(spriteBatch, content, GameData.GetData.GameMode.HasFlag(GameModeEnum.Practise) ? "Practise Over" : "Game Over", screenManager, owner, false)
		{
			// Checks run in priority order: Practise wins over Replay, and Replay over
			// ScoreAttack. A NextLevelIndex of 1 also selects the ScoreAttack layout, even in
			// story mode.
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
		/// These numeric values are what ButtonValues reports as functionValue and what
		/// ButtonPressed casts back, so renumbering changes both.
		/// </summary>
		private enum ButtonFunctions {
			Continue = 0,
			ReturnToUpgradeMenu = 1,
			Restart = 2,
			Quit = 3,
			ReplayStage = 4,
			ExitReplay = 5,
		}

		/// <summary>
		/// Each count matches how many slots ButtonValues maps for that layout; changing one means
		/// changing the other.
		/// </summary>
		protected override int ButtonCount
		{
			get
			{
				switch (layout)
				{
					case Layout.ScoreAttack:
						return 2;
					case Layout.ArcadeSurvival:
						return 3;
					case Layout.StoryMode:
						return 3;
					case Layout.Practise:
						return 2;
					case Layout.Replay:
						return 2;
					default:
						throw new Exception("no such layout");
				}
			}
		}

		/// <summary>
		/// This is empty, so unlike the pause menu this popup never exits itself through GoBack.
		/// </summary>
		protected override void GoBack()
		{
			return;
		}

		protected override void ButtonPressed(int i)
		{ 
			var f = (ButtonFunctions)i;
			switch (f)
			{
				// Practise reruns its setup; otherwise saved data is reloaded only when
				// NextLevelIndex is positive. The game screen is loaded in either case.
				case ButtonFunctions.Continue:
					if (GameData.GetData.GameMode.HasFlag(GameModeEnum.Practise)) {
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
				// Game data is wiped only when NextLevelIndex is above zero; at zero the game
				// screen loads on the current data.
				case ButtonFunctions.Restart:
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
				// Reloads the game screen without touching GameData.
				case ButtonFunctions.ReplayStage:
					LoadingScreen.Load(screenManager, true, PlayerIndex.One, new RaldevelGameScreen(screenManager.Game.Content));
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
			// Turns the row slot into a ButtonFunctions value. ScoreAttack maps 0 to Restart and 1
			// to Quit. ArcadeSurvival skips ReturnToUpgradeMenu: 0 is Continue, 1 is Restart, 2 is
			// Quit. StoryMode maps 0 to Continue, 1 to ReturnToUpgradeMenu and 2 to Quit. Practise
			// maps 0 to Continue and 1 to Quit. Replay maps 0 to ReplayStage and 1 to ExitReplay.
			switch(layout) {
				case Layout.ScoreAttack:
					index += (int)ButtonFunctions.Restart;
					break;
				case Layout.ArcadeSurvival:
					if (index >= 1) {
						index += 1;
					}
					break;
				case Layout.StoryMode:
					if (index == 2) {
						index = (int)ButtonFunctions.Quit;
					}
					break;
				case Layout.Practise:
					if (index > 0) {
						index = (int)ButtonFunctions.Quit;
					}
					break;
				case Layout.Replay:
					index += (int)ButtonFunctions.ReplayStage;
					break;
				default:
					throw new Exception("no such layout");

			}
			functionValue = index;
			var f = (ButtonFunctions)index;
			switch (f)
			{
				case ButtonFunctions.Continue:
					text = "Try Again";
					tooltipText = "Continue game by restarting the stage";
					break;
				case ButtonFunctions.ReturnToUpgradeMenu:
					text = "Return to upgrade menu";
					tooltipText = "Return to upgrade menu";
					break;
				case ButtonFunctions.Restart:
					text = "Restart game";
					tooltipText = "Start the game again from the start";
					break;
				case ButtonFunctions.Quit:
					text = "Quit";
					tooltipText = "Quit to main menu";
					break;
				case ButtonFunctions.ReplayStage:
					text = "Replay stage";
					tooltipText = "Replays this stage from the beginning";
					break;
				case ButtonFunctions.ExitReplay:
					text = "Quit";
					tooltipText = "Quit to main menu";
					break;
				// Any slot that maps outside the enum shows Broken with function -1, which no
				// ButtonPressed case handles.
				default:
					text = "Broken";
					functionValue = -1;
					tooltipText = "Error";
					break;
			}
		}

		protected override Vector2[] ButtonArea()
		{
			// The area's second coordinate grows by 0.06 per button; three buttons span 0.4 to
			// 0.58.
			return new[] { new Vector2(0.2f, 0.4f), new Vector2(0.6f, 0.4f + 0.06f * ButtonCount) };
		}
	}
}
