/*
 * Warns before a new game starts and offers alternatives chosen by the caller's layout.
 * ButtonValues maps each row slot to a ButtonFunctions value. ButtonPressed either switches
 * GameData's mode or records in NewGameWarningStatus which warning was dismissed, then always
 * closes the popup through GoBack.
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

namespace Raldevel.Gui.Popup
{
	public class TutorialWarningGui : ZMenuGui
	{
		private TutorialWarningLayout layout;
		/// <summary>
		/// Makes "Continue anyway" record status 2 even outside the NoStoryMode layout, unless an
		/// earlier layout check matched.
		/// </summary>
		private readonly bool survivalShips;
		public TutorialWarningGui(SpriteBatch spriteBatch, ContentManager content, string title, ScreenManager screenManager, GameScreen owner, bool addToGraphics, TutorialWarningLayout layout, bool survivalShips)
		:base(spriteBatch, content, title, screenManager, owner, addToGraphics)
		{
			this.layout = layout;
			this.survivalShips = survivalShips;
		}

		private enum ButtonFunctions {
			StartTutorial = 0, // Play tutorial
			StartStorymode = 1, 
			StartWhatever = 2,
			Back = 3,
		}

		public enum TutorialWarningLayout {
			NoTutorial = 0,
			NoStoryMode = 1,
			NoClear = 2,
			OldGameInProgress = 3
		}

		/// <summary>
		/// NoClear and OldGameInProgress show only Continue anyway and Cancel; the other two
		/// layouts add one alternative start.
		/// </summary>
		protected override int ButtonCount
		{
			get
			{
				if (layout == TutorialWarningLayout.NoClear || layout == TutorialWarningLayout.OldGameInProgress) {
					return 2;
				} else {
					return 3;
				}
			}
		}

		protected override void GoBack()
		{
			ExitScreen();
		}

		protected override void ButtonPressed(int i)
		{ 
			var f = (ButtonFunctions)i;
			switch (f)
			{
				case ButtonFunctions.StartTutorial:
					// Assigning replaces the whole mode value, dropping any other flags, before
					// the popup closes.
					GameData.GetData.GameMode = GameModeEnum.Tutorial;
					goto case ButtonFunctions.Back;
				case ButtonFunctions.StartStorymode:
					GameData.GetData.GameMode = GameModeEnum.StoryMode;
					goto case ButtonFunctions.Back;
				// Checks run in order, so OldGameInProgress and NoClear set 4 and 3 regardless of
				// survivalShips. For NoTutorial, the status is 2 when survivalShips is true and 1
				// when it is false.
				case ButtonFunctions.StartWhatever:
					if (layout == TutorialWarningLayout.OldGameInProgress) {
						ResultManager.GetData.StateOfGame.NewGameWarningStatus = 4;
						goto case ButtonFunctions.Back;
					}
					else if (layout == TutorialWarningLayout.NoClear) {
						ResultManager.GetData.StateOfGame.NewGameWarningStatus = 3;
						goto case ButtonFunctions.Back;

					}
					else if (layout == TutorialWarningLayout.NoStoryMode || survivalShips) {
						ResultManager.GetData.StateOfGame.NewGameWarningStatus = 2;
						goto case ButtonFunctions.Back;
					}
					else {
						ResultManager.GetData.StateOfGame.NewGameWarningStatus = 1;
						goto case ButtonFunctions.Back;
					}
				case ButtonFunctions.Back:
					GoBack();
					break;
				// Values outside the four functions throw.
				default:
					throw new Exception("no such layout");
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
			// NoTutorial maps 0 to StartTutorial, 1 to StartWhatever and 2 to Back. NoStoryMode
			// shifts by one, giving StartStorymode, StartWhatever and Back. NoClear and
			// OldGameInProgress shift by two, giving StartWhatever and Back.
			switch(layout) {
				case TutorialWarningLayout.NoTutorial:
					if (index > 0) {
						index += 1;
					}
					break;
				case TutorialWarningLayout.NoStoryMode:
					index += 1;
					break;
				case TutorialWarningLayout.NoClear:
				case TutorialWarningLayout.OldGameInProgress:
					index += 2;
					break;
			}
			functionValue = index;
			var f = (ButtonFunctions)index;
			switch (f)
			{
				case ButtonFunctions.StartTutorial:
					text = "Play Tutorial";
					tooltipText = "Start tutorial instead.";
					break;
				case ButtonFunctions.StartStorymode:
					text = "Play story mode";
					tooltipText = "Start story mode instead.";
					break;
				case ButtonFunctions.StartWhatever:
					text = "Continue anyway";
					tooltipText = "Ignore this warning and continue anyway.";
					break;
				case ButtonFunctions.Back:
					text = "Cancel";
					tooltipText = "Go back to previous menu";
					break;
				// Any slot beyond Back throws instead of showing a placeholder.
				default:
					throw new Exception("no such layout");
			}
		}

		protected override Vector2[] ButtonArea()
		{
			return new[] { new Vector2(0.2f, 0.6f), new Vector2(0.8f, 0.6f + 0.06f * ButtonCount) };
		}
	}
}
