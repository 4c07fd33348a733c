/*
 * Builds the upgrade screen's main menu for one player: six stacked text buttons, plus a
 * difficulty combo box for the first user only. Initialize lays the buttons out and adapts them to
 * co-op. Update refreshes labels, gold highlighting and the tooltip each frame. HandleInput turns
 * button presses into a MenuPosition value for the surrounding screen to act on. In co-op,
 * pressing the mission button sets the locked flag, and from then on only cancel input is accepted
 * until GoBack clears it.
 */
namespace Raldevel.Gui.Upgrade
{
	using System.Collections.Generic;
	using Microsoft.Xna.Framework;
	using Microsoft.Xna.Framework.Content;
	using Microsoft.Xna.Framework.Graphics;
	using DordeRel.Input;
	using DordeRel.GUI;
	using Player;
	using Result;
	using Story;

	/// <summary>
	/// MainMenu for the upgrade Gui
	/// </summary>
	public class UpgradeMainGui : UpgradeGui
	{
		#region Private Fields

		/// <summary>
		/// True while this player has confirmed the mission start in co-op and is waiting;
		/// HandleInput then ignores everything but cancel.
		/// </summary>
		private bool locked;
		/// <summary>
		/// Indexed by GetText's numbers: 0 briefing, 1 perks, 2 front, 3 side, 4 secondary, and the
		/// last entry is the back button. Update, HandleInput and the tooltips all rely on this
		/// order.
		/// </summary>
		protected List<MenuTextButton> buttons = new List<MenuTextButton>();

		/// <summary>
		/// Stays null for any user other than 0, so every use is null-checked.
		/// </summary>
		private ComboButton difficultyButton;

		#endregion

		/// <summary>
		/// Constructs a new UpgradeMainGui object.
		/// </summary>
		/// <param name="spriteBatch">The main spritebatch object.</param>
		/// <param name="userIndex">Which user it belongs to.</param>
		public UpgradeMainGui(SpriteBatch spriteBatch, ContentManager content, int userIndex)
			: base(spriteBatch, content, userIndex)
		{
		}
		public override void Selected()
		{
			// Switches the player's ship so all weapons fire whenever this menu is selected.
			playerService.ChangeWeaponry(WeaponsFiring.All);
		}

		#region Overriden methods from GuiScreen

		/// <summary>
		/// Initializes the MainMenu.
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();
			int extraIndex = 4;

			foreach (int i in GetButtonIndexes())
			{
				int index = i;
				// The combo box takes row 5, the row the back button would otherwise use. It is
				// built before that button's row is moved further down.
				if (i == 5 && userIndexStored == 0)
				{
					difficultyButton = new MainMenuComboButton(screenArea, new Vector2(buttonLeft, buttonTop + index * buttonInterval), new Vector2(buttonRight, buttonTop + index * buttonInterval + buttonHeight), buttonNormal, buttonSelected, comboTextureList, buttonFont, buttonActiveFont);
					// Difficulty is stored 1-based and the combo value 0-based. The fifth entry is
					// reachable only when the saved difficulty is already 5; otherwise the range
					// stops at Insane. Example: Difficulty 3 gives Value 2, which Update shows as
					// Hard.
					if (GameData.GetData.Difficulty == 5)
					{
						difficultyButton.MaxValue = 4;
					}
					else
					{
						difficultyButton.MaxValue = 3;
					}

					difficultyButton.Text = GameData.GetDifficulty();
					difficultyButton.Value = GameData.GetData.Difficulty - 1;
					this.AddElement(difficultyButton);
				}
				// Only i = 5, the back button, passes this test. It is pushed down to row 10 in
				// co-op or row 7 otherwise, leaving room below the combo box.
				if (i > extraIndex)
				{
					if (GameData.GetData.Coop)
					{
						index = 10;
					}
					else
					{
						index = 7;
					}
				}
				else if (i > 4)
				{
					index++;
				}
				buttons.Add(new MenuTextButton(
						screenArea,
						new Vector2(buttonLeft, buttonTop + index * buttonInterval),
						new Vector2(buttonRight, buttonTop + index * buttonInterval + buttonHeight),
						buttonNormal,
						buttonSelected,
						buttonPressed,
						buttonFont,
						buttonActiveFont,
						GetText(i)
						){ Alignment = Alignment.FullFill });

				AddElement(buttons[buttons.Count - 1]);
			}
			// The last button is the back button, so it gets the cancel sound.
			buttons[buttons.Count - 1].SetClickSound("menucancelsound");
			if (GameData.GetData.Coop)
			{
				// In co-op each player gets a single weapon entry. User 0 keeps the front weapon
				// button; any other user keeps the side weapon button and moves it into the front
				// button's place, so both menus show "Weapon" in the same row.
				if (userIndexStored == 0)
				{
					buttons[2].Text = "Weapon";
					buttons[3].Visible = false;
					buttons[3].Enabled = false;
				}
				else
				{
					buttons[3].Text = "Weapon";
					buttons[2].Visible = false;
					buttons[2].Enabled = false;
					buttons[3].PosBotRight = buttons[2].PosBotRight;
					buttons[3].PosTopLeft = buttons[2].PosTopLeft;
				}
			}
		}

		/// <summary>
		/// Labels for the indices from GetButtonIndexes; any other index yields the fallback text.
		/// </summary>
		private static string GetText(int i)
		{
			switch (i)
			{
				case 0:
					return "Mission Briefing";
				case 1:
					return "Perks";
				case 2:
					return "Front Weapon";
				case 3:
					return "Side Weapon";
				case 4:
					return "Secondary Weapon";
				case 5:
					return "Back to main menu";
				default:
					return "wat";
			}
		}

		/// <summary>
		/// Updates the MainMenu.
		/// </summary>
		public override void Update(DordeRel.Common.ZGameTime zTime)
		{
			HandleToolTipTexts();
			(playerService.Ships[userIndexStored].secondaryWeapon as Weapons.SecondaryWeapon).CurrentAmmo = 9999;
			if (difficultyButton != null)
			{
				// Maps the 0-based combo value to a label; values outside 0-4 keep the previous
				// text.
				switch (difficultyButton.Value)
				{
					case 0: difficultyButton.Text = "Easy"; break;
					case 1: difficultyButton.Text = "Normal"; break;
					case 2: difficultyButton.Text = "Hard"; break;
					case 3: difficultyButton.Text = "Insane"; break;
					case 4: difficultyButton.Text = "Ultimate debug"; break;
				}
			}

			// A positive perk count is appended to the label and drawn in gold; for example, 2
			// perks show "Perks (2)".
			if (GameData.GetData.AvailablePerks[userIndexStored] > 0)
			{
				buttons[1].Text = GetText(1) + " (" + GameData.GetData.AvailablePerks[userIndexStored] + ")";
				buttons[1].NormalFont = goldMenuFont;
				buttons[1].SelectedFont = goldMenuSelectFont;
			}
			else
			{
				buttons[1].Text = GetText(1);
				buttons[1].NormalFont = buttonFont;
				buttons[1].SelectedFont = buttonActiveFont;
			}
			// Set when the current character (1, 2 or 3) has the story unlock for all its weapons;
			// any other character value leaves it false.
			bool unlocked = false;
			if (GameData.GetData.PlayerCharacter == 1 && (ResultManager.GetData.StateOfGame.Unlocks & StoryUnlocks.AllWeaponsKen) == StoryUnlocks.AllWeaponsKen)
			{
				unlocked = true;
			}
			else if (GameData.GetData.PlayerCharacter == 2 && (ResultManager.GetData.StateOfGame.Unlocks & StoryUnlocks.AllWeaponsJonas) == StoryUnlocks.AllWeaponsJonas)
			{
				unlocked = true;
				
			}
			else if (GameData.GetData.PlayerCharacter == 3 && (ResultManager.GetData.StateOfGame.Unlocks & StoryUnlocks.AllWeaponsMona) == StoryUnlocks.AllWeaponsMona)
			{
				unlocked = true;
			}
			
			// The gold "(new)" marker appears only if new weapons are flagged and either the
			// character lacks the full unlock or the next level index is 1.
			if (GameData.GetData.NewMainWeapons && (!unlocked || GameData.GetData.NextLevelIndex == 1))
			{
				buttons[2].Text = GetText(2) + " (new)";
				buttons[2].NormalFont = goldMenuFont;
				buttons[2].SelectedFont = goldMenuSelectFont;
			}
			else
			{
				buttons[2].Text = GetText(2);
				buttons[2].NormalFont = buttonFont;
				buttons[2].SelectedFont = buttonActiveFont;
			}
			if (GameData.GetData.NewRearWeapons && (!unlocked || GameData.GetData.NextLevelIndex == 1))
			{
				buttons[3].Text = GetText(3) + " (new)";
				buttons[3].NormalFont = goldMenuFont;
				buttons[3].SelectedFont = goldMenuSelectFont;
			}
			else
			{
				buttons[3].Text = GetText(3);
				buttons[3].NormalFont = buttonFont;
				buttons[3].SelectedFont = buttonActiveFont;
			}
			// Secondary weapons use the shared all-secondary-weapons unlock instead of a
			// per-character flag.
			if (GameData.GetData.NewSecondaryWeapons && ((ResultManager.GetData.StateOfGame.Unlocks & StoryUnlocks.AllSecondaryWeapons) != StoryUnlocks.AllSecondaryWeapons || GameData.GetData.NextLevelIndex == 1))
			{
				buttons[4].Text = GetText(4) + " (new)";
				buttons[4].NormalFont = goldMenuFont;
				buttons[4].SelectedFont = goldMenuSelectFont;
			}
			else
			{
				buttons[4].Text = GetText(4);
				buttons[4].NormalFont = buttonFont;
				buttons[4].SelectedFont = buttonActiveFont;
			}
			base.Update(zTime);
		}

		private void HandleToolTipTexts()
		{
			// The first selected element in this chain wins; with nothing selected the tip becomes
			// empty.
			string text = "";
			if (buttons[0].Selected)
			{
				text = "Start the mission briefing for the next level.";
			}
			else if (buttons[1].Selected)
			{
				if (GameData.GetData.AvailablePerks[userIndexStored] > 0)
				{
					text = "Select perks to boost your ship (new available).";
				}
				else
				{
					text = "Select perks to boost your ship.";
				}
			}
			else if (buttons[2].Selected)
			{
				if (GameData.GetData.NewMainWeapons)
				{
					text = "Select the front weapon of your ship (new available).";
				}
				else
				{
					text = "Select the front weapon of your ship.";
				}
			}
			else if (buttons[3].Selected)
			{
				if (GameData.GetData.NewRearWeapons)
				{
					text = "Select the side weapon of your ship (new available).";
				}
				else
				{
					text = "Select the side weapon of your ship.";
				}
			}
			else if (buttons[4].Selected)
			{
				text = "Select the secondary weapon used by your ship.";
			}
			else if (difficultyButton != null && difficultyButton.Selected)
			{
				text = "Choose the difficulty of the next level.";
			}
			else if (buttons[buttons.Count - 1].Selected)
			{
				text = returnToMainMenu;
			}
			// Wraps the tip to the tip area's row and line limits before display.
			menuTips.Text = DordeRel.Common.ZLib.WrapText(text, tipRows, tipLines);
		}

		private static IEnumerable<int> GetButtonIndexes()
		{
			// Yields 0 through 5, one index per button.
			var cheapo = new List<int>();

			int numberOfButtons = 6;
			for (int i = 0; i < numberOfButtons; i++)
			{
				cheapo.Add(i);
			}

			return cheapo;
		}

		/// <summary>
		/// Handles input from the the player
		/// </summary>
		/// <param name="input">The inputservice</param>
		public override void HandleInput(IInputService input, int userIndex)
		{
			// Buttons 1-4 are checked before the briefing button, so a press on button 0 in the
			// same frame overwrites their MenuPosition. The back button is only checked when
			// button 0 reports no press.
			if (!locked)
			{
				base.HandleInput(input, userIndex);
				if (difficultyButton != null)
				{
					difficultyButton.HandleInput(input, userIndex);

				}
				if (buttons[1].HandleInput(input, userIndex))
				{
					MenuPosition = Screen.UpgradeMenuPosition.Perks;
				}
				if (buttons[2].HandleInput(input, userIndex))
				{
					MenuPosition = Screen.UpgradeMenuPosition.MainGun;
				}
				if (buttons[3].HandleInput(input, userIndex))
				{
					MenuPosition = Screen.UpgradeMenuPosition.RearWeapon;
				}
				if (buttons[4].HandleInput(input, userIndex))
				{
					MenuPosition = Screen.UpgradeMenuPosition.SecondaryWeapon;
				}
				if (buttons[0].HandleInput(input, userIndex))
				{
					if (GameData.GetData.Coop)
					{
						CoopLock(true);
					}
					Start();
				}
				else if (buttons[buttons.Count - 1].HandleInput(input, userIndex))
				{
					GoBack();
				}
			}
			else
			{
				// While locked, either the back button (relabelled "Cancel selection") or the menu
				// cancel input undoes the confirmation.
				if (buttons[buttons.Count - 1].HandleInput(input, userIndex) || input.IsMenuCancel(userIndex))
				{
					GoBack();
				}
			}
		}

		/// <summary>
		/// Gets the header text.
		/// </summary>
		public override string HeaderText
		{
			get
			{
				return "Upgrade menu";
			}
		}
		#endregion

		#region Private Methods

		/// <summary>
		/// Start button was pressed
		/// </summary>
		private void Start()
		{
			// Starting the mission clears the new-secondary flag and writes the combo value back
			// as a 1-based difficulty.
			GameData.GetData.NewSecondaryWeapons = false;
			if (difficultyButton != null)
			{
				GameData.GetData.Difficulty = difficultyButton.Value + 1;
			}
			MenuPosition = Screen.UpgradeMenuPosition.StartMission;
		}

		/// <summary>
		/// Going back to the MainMenu.
		/// </summary>
		protected override void GoBack()
		{
			// In the locked co-op state, going back only releases the lock instead of leaving for
			// the main menu.
			if (locked)
			{
				CoopLock(false);
			}
			else
			{
				MenuPosition = Screen.UpgradeMenuPosition.GoMainMenu;
			}
		}
		#endregion

		/// <summary>
		/// Locking forces selection onto the briefing button and marks it in gold. Unlocking resets
		/// MenuPosition to NoChange, withdrawing the StartMission set by Start, and restores the
		/// fonts and the back label.
		/// </summary>
		private void CoopLock(bool lockValue)
		{
			locked = lockValue;
			if (locked)
			{
				this.Select(buttons[0]);
				buttons[0].NormalFont = goldMenuFont;
				buttons[0].SelectedFont = goldScoreFont;
				buttons[buttons.Count - 1].Text = "Cancel selection";
			}
			else
			{

				MenuPosition = Screen.UpgradeMenuPosition.NoChange;
				buttons[0].NormalFont = buttonFont;
				buttons[0].SelectedFont = buttonActiveFont;
				buttons[buttons.Count - 1].Text = returnToMainMenu;
			}
		}
	}
}
