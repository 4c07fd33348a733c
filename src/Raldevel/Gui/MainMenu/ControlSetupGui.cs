using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using DordeRel.Common;
using DordeRel.GUI;
using DordeRel.Input;
using Alignment = DordeRel.GUI.Alignment;

namespace Raldevel.Gui.MainMenu
{
	/// <summary>
	/// The controls menu: shows the keys of both keyboard players and the fire buttons of both pad players,
	/// and rebinds one when it is pressed and then a new key or button is pressed. Escape cancels a rebind.
	/// </summary>
	public class ControlSetupGui : BaseMainMenuGui
	{
		private const int actionCount = 7; // KeyAction values
		private const int firstPadAction = (int)KeyAction.Fire; // Pads move with the sticks, only the buttons bind
		private const int keyButtonCount = actionCount * 2;
		private const float rowTop = 0.24f;
		private const float rowInterval = 0.07f;
		private const float rowHeight = 0.06f;

		private static readonly string[] actionNames = { "Move up", "Move down", "Move left", "Move right", "Fire", "Secondary fire", "Swap fire mode" };
		private static readonly string[] columnNames = { "Player 1 keys", "Player 2 keys", "Player 1 pad", "Player 2 pad" };

		private readonly List<MenuTextButton> bindButtons = new List<MenuTextButton>();
		private MenuTextButton backButton;
		private int waiting = -1; // The bind button waiting for a key or button, -1 when none

		public ControlSetupGui(SpriteBatch spriteBatch, ContentManager content, bool addToGraphics)
			: base(spriteBatch, content, addToGraphics)
		{
		}

		public override void Initialize()
		{
			base.Initialize();

			AddElement(new ZLabel(screenArea, floatHeaderTextFont)
			{
				PosTopLeft = new Vector2(0.0f, 0.05f),
				PosBotRight = new Vector2(1.0f, 0.12f),
				Alignment = Alignment.HorizontalCenter | Alignment.VerticalCenter | Alignment.MaintainAspectRatio,
				Text = "Controls"
			});
			for (int row = 0; row < actionCount; row++)
			{
				AddElement(new ZLabel(screenArea, buttonFont2)
				{
					PosTopLeft = new Vector2(0.02f, rowTop + row * rowInterval),
					PosBotRight = new Vector2(0.24f, rowTop + row * rowInterval + rowHeight),
					Alignment = Alignment.Right | Alignment.VerticalCenter | Alignment.MaintainAspectRatio,
					Text = actionNames[row]
				});
			}
			for (int column = 0; column < columnNames.Length; column++)
			{
				AddElement(new ZLabel(screenArea, buttonFont2)
				{
					PosTopLeft = new Vector2(ColumnLeft(column), rowTop - rowInterval),
					PosBotRight = new Vector2(ColumnLeft(column) + 0.17f, rowTop - rowInterval + rowHeight),
					Alignment = Alignment.HorizontalCenter | Alignment.VerticalCenter | Alignment.MaintainAspectRatio,
					Text = columnNames[column]
				});
				for (int row = column < 2 ? 0 : firstPadAction; row < actionCount; row++)
				{
					bindButtons.Add(new MenuTextButton(screenArea,
						new Vector2(ColumnLeft(column), rowTop + row * rowInterval),
						new Vector2(ColumnLeft(column) + 0.17f, rowTop + row * rowInterval + rowHeight),
						buttonNormal, buttonSelected, buttonPressed, buttonFont, buttonActiveFont, ""));
					bindButtons[bindButtons.Count - 1].SetClickSound("");
					AddElement(bindButtons[bindButtons.Count - 1]);
				}
			}
			backButton = new MenuTextButton(screenArea, new Vector2(0.35f, 0.8f), new Vector2(0.65f, 0.86f),
				buttonNormal, buttonSelected, buttonPressed, buttonFont, buttonActiveFont, "Back");
			backButton.SetClickSound("menucancelsound");
			AddElement(backButton);

			Selected();
		}

		public override void HandleInput(IInputService input, int userIndex)
		{
			if (waiting >= 0)
			{
				ReadBinding(input);
				return;
			}

			base.HandleInput(input, userIndex);

			for (int i = 0; i < bindButtons.Count; i++)
			{
				if (bindButtons[i].HandleInput(input, userIndex))
				{
					waiting = i;
					bindButtons[i].Text = i < keyButtonCount ? "Press a key" : "Press a button";
					return;
				}
			}
			if (backButton.HandleInput(input, userIndex))
			{
				GoBack();
			}
		}

		public override void Update(ZGameTime zTime)
		{
			for (int i = 0; i < bindButtons.Count; i++)
			{
				if (i != waiting)
				{
					bindButtons[i].Text = BindingText(i);
				}
			}
			base.Update(zTime);
		}

		protected override string GetTipsKey()
		{
			if (selected < keyButtonCount)
			{
				return "controlskeyboard";
			}
			if (selected < bindButtons.Count)
			{
				return "controlsgamepad";
			}
			return "Back";
		}

		public override void Selected()
		{
			waiting = -1;
			Select(bindButtons[0]);
		}

		/// <summary>
		/// Binds the first new key (or valid pad button) to the waiting button and saves the settings.
		/// </summary>
		private void ReadBinding(IInputService input)
		{
			if (input.Keyboard.IsNewKeyPress(Keys.Escape))
			{
				waiting = -1;
				return;
			}
			if (waiting < keyButtonCount)
			{
				foreach (Keys key in Enum.GetValues(typeof(Keys)))
				{
					if (key != Keys.None && input.Keyboard.IsNewKeyPress(key))
					{
						Keys[] keys = waiting < actionCount ? GlobalSettings.GetSettings.BindKeys : GlobalSettings.GetSettings.BindKeys2;
						keys[waiting % actionCount] = key;
						SaveBinding();
						return;
					}
				}
			}
			else
			{
				for (int pad = 0; pad < 4; pad++)
				{
					foreach (Buttons button in Enum.GetValues(typeof(Buttons)))
					{
						if (ZGamepad.IsValidBind(button) && input.GetGamePadState((PlayerIndex)pad).IsNewButtonPress(button))
						{
							GlobalSettings.GetSettings.BindGamePad[PadIndex(waiting)] = button;
							SaveBinding();
							return;
						}
					}
				}
			}
		}

		private void SaveBinding()
		{
			waiting = -1;
			GlobalSettings.GetSettings.SaveSettings();
		}

		private static string BindingText(int button)
		{
			if (button < actionCount)
			{
				return GlobalSettings.GetSettings.BindKeys[button].ToString();
			}
			if (button < keyButtonCount)
			{
				return GlobalSettings.GetSettings.BindKeys2[button - actionCount].ToString();
			}
			return GlobalSettings.GetSettings.BindGamePad[PadIndex(button)].ToString();
		}

		/// <summary>
		/// The BindGamePad slot of a pad button: 7 per player, only the fire actions shown.
		/// </summary>
		private static int PadIndex(int button)
		{
			int padButtons = actionCount - firstPadAction;
			int padButton = button - keyButtonCount;
			return padButton / padButtons * actionCount + firstPadAction + padButton % padButtons;
		}

		private static float ColumnLeft(int column)
		{
			return 0.27f + column * 0.18f;
		}
	}
}
