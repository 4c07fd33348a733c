/*
 * Builds the ship or pilot choice screen of the upgrade menu, plus a background layer that shows
 * score and power level and a top layer that draws the cursor. ShipSelectGui makes one button per
 * index from GetButtonIndexes, then a final back button, so the last entry in buttons is the back
 * control and the loops stop before it. Moving the highlight goes through Select, which writes
 * GameData.ShipIndex[userIndexStored + 1], reloads weapons and rewrites the tip text. Confirming
 * also records the choice per game mode and sets MenuPosition in Start. In coop, confirming locks
 * the screen until back or cancel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using DordeRel.GUI;
using Alignment = DordeRel.GUI.Alignment;
using DordeRel.Input;

using DordeRel.Graphics;
using DordeRel.Audio;
using DordeRel.Common;
using Raldevel.Graphics;
using Raldevel.Screen;
using Raldevel.Story;
using Raldevel.Player;
using Raldevel.Level;
using Raldevel.Descriptions;
using Raldevel.Result;

namespace Raldevel.Gui.Upgrade
{
	/// <summary>
	/// Chooser for one player, identified by userIndexStored; slot userIndexStored + 1 of
	/// GameData.ShipIndex holds that player's choice.
	/// </summary>
	public class ShipSelectGui: UpgradeGui
	{
		/// <summary>
		/// Prefix joined to the portrait texture names in AddFacePortrait, giving for example
		/// "briefings/a-idle".
		/// </summary>
		private const string textureFolder = "briefings/";
		
		public ShipSelectGui(SpriteBatch spriteBatch, ContentManager content, int userIndex) : base(spriteBatch, content, userIndex) {
		}

		/// <summary>
		/// Restores the ship index remembered for the current mode (arcade, survival ships or
		/// story), the same three-way split that Start uses when saving it.
		/// </summary>
		public override void Selected() {
			int index;
			
			if (GameData.GetData.IsArcade()) {
				index = ResultManager.GetData.StateOfGame.LastArcadeIndex;
			} else if (GameData.GetData.IfSurvivalShips()) {
				index = ResultManager.GetData.StateOfGame.LastSurvivalIndex;
			} else {
				index = ResultManager.GetData.StateOfGame.LastStoryIndex;
			}
			
			// ShipIndex[0] is the power level index, shown as "Power level ShipIndex[0] + 1" by
			// UpgradeGuiBack; it takes the level power only in arcade and is 0 otherwise.
			if (GameData.GetData.IsArcade()) {
				GameData.GetData.ShipIndex[0] = DataModifier.LevelPowers[0];
			} else {
				GameData.GetData.ShipIndex[0] = 0;
			}
			GameData.GetData.ShipIndex[this.userIndexStored + 1] = index;
		}

		/// <summary>
		/// verticalScale shrinks row spacing and height when the game is neither story nor coop;
		/// for example, row 3 then starts at buttonTop + 3 * buttonInterval * 0.7.
		/// </summary>
		public override void Initialize() {
			float verticalScale = 1.0f;
			base.Initialize();

			if (GameData.GetData.GameMode != GameModeEnum.StoryMode && !GameData.GetData.Coop) {
				verticalScale = 0.7f;
			}

			// j is the layout row: ship buttons use their own index, and the back button (-1) goes
			// to row 10 outside single-player story and to row 7 inside it.
			foreach (int i in GetButtonIndexes()) {
				int j = i;
				if (i < 0 && GameData.GetData.GameMode != GameModeEnum.StoryMode) {
					j = 10;
				} else if (i < 0 && GameData.GetData.Coop) {
					j = 10;
				} else if (i < 0) {
					j = 7;
				}

				// In story mode the three first indexes are pilot portraits, except for the second
				// coop player, who gets text buttons instead.
				if (GameData.GetData.GameMode == GameModeEnum.StoryMode && i >= 0 && i < 3) {
					if (GameData.GetData.Coop) {
						if (this.userIndexStored == 0) {
							this.AddCoopFaces(j);
						} else {
							this.buttons.Add(
								new MenuTextButton(this.screenArea,
									new Vector2(this.buttonLeft,
										this.buttonTop + j * this.buttonInterval * verticalScale),
									new Vector2(this.buttonRight,
										this.buttonTop + j * this.buttonInterval * verticalScale +
										this.buttonHeight * verticalScale),
									this.buttonNormal, this.buttonSelected, this.buttonPressed, this.buttonFont,
									this.buttonActiveFont, GetText(i)) { Alignment = Alignment.FullFill });
						}
					} else {
						this.AddFace(i);
					}
				} else{
					this.buttons.Add(
						new MenuTextButton(this.screenArea,
							new Vector2(this.buttonLeft, this.buttonTop + j * this.buttonInterval * verticalScale),
							new Vector2(this.buttonRight,
								this.buttonTop + j * this.buttonInterval * verticalScale +
								this.buttonHeight * verticalScale),
							this.buttonNormal, this.buttonSelected, this.buttonPressed, this.buttonFont,
							this.buttonActiveFont, GetText(i),
							Alignment.Left | Alignment.VerticalCenter | Alignment.MaintainAspectRatio) { Alignment = Alignment.FullFill });
				}
				// Clears the click sound on each new button; HandleInput plays clickSound itself
				// on confirm, and only the back button gets a sound again below.
				this.buttons[this.buttons.Count - 1].SetClickSound("");
			}

			// tipRows is the wrap width that Select passes to ZLib.WrapText, so narrower tip areas
			// in coop get fewer characters per row.
			if (GameData.GetData.Coop) {
				if (GameData.GetData.GameMode.HasFlag(GameModeEnum.StoryMode) && this.userIndexStored == 0) {
					this.tipRows = 40;
				} else {
					this.tipRows = 30;
				}
			} else {
				this.tipRows = 65;
				// Single-player layouts also move the tip box into the lower left part of the
				// screen.
				this.menuTips.PosTopLeft = new Vector2(0.043f, 0.56f);
				this.menuTips.PosBotRight = new Vector2(0.53f, 0.98f);
			}

			foreach (CombinedButton b in this.buttons) {
				this.AddElement(b);
			}

			// Relies on the back button being last, which GetButtonIndexes ensures by appending -1
			// after the ship indexes.
			this.buttons[this.buttons.Count - 1].SetClickSound("menucancelsound");

			// The first highlight always comes from ShipIndex[1], whatever userIndexStored is;
			// that value must be below buttons.Count or the indexer throws.
			this.Select(this.buttons[GameData.GetData.ShipIndex[1]]);
			PickSecondary();
		}

		/// <summary>
		/// Single-player portrait rectangles in relative screen coordinates; an index outside 0 to
		/// 2 adds no button, so callers pass only 0, 1 or 2.
		/// </summary>
		private void AddFace(int index) {
			switch (index) {
				case 0:
					this.AddFacePortrait(index, "a-idle", new Vector2(0.27f, 0.076f), new Vector2(0.63f, 0.276f));
					break;
				case 1:
					this.AddFacePortrait(index, "b-idle", new Vector2(0.03f, 0.181f), new Vector2(0.26f, 0.381f));
					break;
				case 2:
					//Mona
					this.AddFacePortrait(index, "p-idle", new Vector2(0.27f, 0.286f), new Vector2(0.63f, 0.486f));
					break;
			}
		}

		/// <summary>
		/// Coop portraits share one narrow column, each 0.12 lower than the previous (0.07, 0.19,
		/// 0.31) with the same 0.115 height.
		/// </summary>
		private void AddCoopFaces(int index) {
			switch (index) {
				case 0:
					this.AddFacePortrait(index, "a-idle", new Vector2(0.08f, 0.07f),
						new Vector2(0.2115f, 0.185f));
					break;
				case 1:
					this.AddFacePortrait(index, "b-idle", new Vector2(0.08f, 0.19f),
						new Vector2(0.2115f, 0.305f));
					break;
				case 2:
					//Mona
					this.AddFacePortrait(index, "p-idle", new Vector2(0.08f, 0.31f),
						new Vector2(0.2115f, 0.425f));
					break;
			}
		}

		/// <summary>
		/// Secondary weapons are reset only when survival ships are in use; both Initialize and
		/// GetWeapons call this.
		/// </summary>
		private static void PickSecondary() {
			if (GameData.GetData.IfSurvivalShips()) {
				DataModifier.SetSecondary();
			}
		}

		/// <summary>
		/// Adds a framed button and then puts a speaker box over it to fill the whole frame. The
		/// box is attached through buttons[index], so the portrait must sit at list position index,
		/// which holds when portraits 0, 1 and 2 are the first buttons added.
		/// </summary>
		private void AddFacePortrait(int index, string textureName, Vector2 posTopLeft, Vector2 posBotRight) {
			this.buttons.Add(new CombinedButton(this.screenArea,
				StupidTextureLinker.LoadTexture("portrait", TextureType.Sprite),
				StupidTextureLinker.LoadTexture("portrait2", TextureType.Sprite),
				StupidTextureLinker.LoadTexture("portrait2", TextureType.Sprite)) {
				PosTopLeft = posTopLeft,
				PosBotRight = posBotRight,
				Alignment = Alignment.MaintainAspectRatio,
				PressMove = Vector2.Zero
			});
			this.buttons[index].AddComponent(new SpeakerBox(this.screenArea,
				textureFolder + textureName,
				textureFolder + textureName,
				this.content,
				100,
				StupidTextureLinker.LoadTexture("buttons/empty2", TextureType.Sprite),
				StupidTextureLinker.LoadTexture("buttons/empty2", TextureType.Sprite)) {
				PosTopLeft = new Vector2(0.0f, 0.0f),
				PosBotRight = new Vector2(1.0f, 1.0f),
				Alignment = Alignment.MaintainAspectRatio
			});
		}

		/// <summary>
		/// Index -1 is the back button; coop story uses the short coop name, and elsewhere the last
		/// argument is false only when survival ships are in use.
		/// </summary>
		private static string GetText(int i) {
			if (i == -1)
				return "Back to main menu";
			if (GameData.GetData.Coop && GameData.GetData.GameMode == GameModeEnum.StoryMode)
				return ShipDescriptions.ShipName(i, ShipDescriptions.DescriptionLenght.Coop, true);
			return ShipDescriptions.ShipName(i, ShipDescriptions.DescriptionLenght.Full,
				!GameData.GetData.IfSurvivalShips());
		}

		/// <summary>
		/// Yields 0 to 2, or 0 to 8 with survival ships, then -1; for survival that is ten entries,
		/// with the back button last.
		/// </summary>
		private static IEnumerable<int> GetButtonIndexes() {
			List<int> l = new List<int>();
			int to = 3;

			if (GameData.GetData.IfSurvivalShips()) {
				to = 9;
			}

			for (int i = 0; i < to; i++) {
				l.Add(i);
			}

			l.Add(-1);
			return l;
		}

		/// <summary>
		/// pressedButton latches a fresh left click so that a later release over another button
		/// only moves the highlight instead of confirming.
		/// </summary>
		public override void HandleInput(IInputService input, int userIndex) {
			ZMouse mouse = input.Mouse;
			if (mouse.IsLeftButtonJustPressed()) {
				this.pressedButton = true;
			}

			if (!this.locked) {
				// Single-player non-survival screens add left/right stepping, and pressing up from
				// item 2 jumps straight to item 0 with the cursor hidden.
				if (!GameData.GetData.IfSurvivalShips() && !GameData.GetData.Coop) {
					MenuLeftRight(input, userIndex);

					if (this.selected == 2 && input.IsMenuUp(userIndex)) {
						this.Select(0);
						this.cursor.Visible = false;
					} else {
						base.HandleInput(input, userIndex);
					}
				} else {
					base.HandleInput(input, userIndex);
				}

				// Ship buttons only; the back button is checked separately below so that it never
				// confirms a ship.
				for (int i = 0; i < this.buttons.Count - 1; i++) {
					if (this.buttons[i].HandleInput(input, userIndex)) {
						// A mouse click released over a button that is not yet selected only
						// selects it; every other activation confirms the ship.
						if (this.pressedButton &&
						    (input.Mouse.State.LeftButton == ButtonState.Released && this.selected != i)) {
							this.pressedButton = false;
							this.selected = i;
							this.Select();
						} else {
							if (GameData.GetData.Coop) {
								CoopLock(true);
							}

							// Writes the confirmed index directly, because the branch above may
							// have skipped Select for this button.
							GameData.GetData.ShipIndex[this.userIndexStored + 1] = i;

							if (GameData.GetData.GameMode == GameModeEnum.StoryMode)
							{
								// Only the pilot chooser sets PlayerCharacter (single player, or
								// coop player 0); the 1 to 3 value is what Start tests for weapon
								// unlocks.
								if (GameData.GetData.Coop && this.userIndexStored == 0 || !GameData.GetData.Coop)
								{
									GameData.GetData.PlayerCharacter = i + 1;
								}
							}
							
							((ISoundService) Z.Services.GetService(typeof(ISoundService))).PlayImportantSound(this.clickSound, 0.5f, 0.0f);
							
							// Weapons must be loaded for the chosen ship before Start decides
							// which menu comes next.
							GetWeapons();
							Start();
						}
					}
				}

				if (this.buttons[this.buttons.Count - 1].HandleInput(input, userIndex)) {
					this.GoBack();
				}
			} else {
				// While locked, only the back button or a menu cancel is handled, and GoBack then
				// unlocks instead of leaving.
				if (this.buttons[this.buttons.Count - 1].HandleInput(input, userIndex) ||
				    input.IsMenuCancel(userIndex)) {
					this.GoBack();
				}
			}
		}

		/// <summary>
		/// Steps left or right with wraparound, skipping disabled items. doOnce forces at least one
		/// step, and comparing with originalItem stops the loop after a full cycle when every other
		/// item is disabled; for example, with three items, right from 2 gives 0.
		/// </summary>
		private void MenuLeftRight(IInputService input, int userIndex) {
			if (input.IsMenuLeft(userIndex) || input.IsMenuRight(userIndex)) {
				this.cursor.Visible = false;
				int originalItem = this.selected;
				bool doOnce = true;
				if (input.IsMenuRight(userIndex)) { // Right
					while ((doOnce || !this.menuItems[this.selected].Enabled) &&
					       (this.selected != originalItem || doOnce)) {
						doOnce = false;
						this.selected++;
						if (this.selected >= this.menuItems.Count) {
							this.selected = 0;
						}
					}
				} else if (input.IsMenuLeft(userIndex)) { // Left

					while ((doOnce || !this.menuItems[this.selected].Enabled) &&
					       (this.selected != originalItem || doOnce)) {
						doOnce = false;
						this.selected--;
						if (this.selected < 0) {
							this.selected = this.menuItems.Count - 1;
						}
					}
				}

				this.Select();
			}
		}

		/// <summary>
		/// Story mode asks the pilot chooser for a pilot and the second coop player for a ship;
		/// every other mode asks for a ship.
		/// </summary>
		public override string HeaderText {
			get {
				if (GameData.GetData.GameMode == GameModeEnum.StoryMode) {
					if (GameData.GetData.Coop && this.userIndexStored == 1) {
						return "Choose your ship";
					}

					return "Choose your pilot";
				} else {
					return "Choose your ship";
				}
			}
		}

		/// <summary>
		/// After the base selection, previews the highlighted ship by storing it, reloading weapons
		/// and setting every weapon to fire; the back button shows the return text instead.
		/// </summary>
		protected override void Select() {
			base.Select();
			if (this.selected < this.buttons.Count - 1) {
				GameData.GetData.ShipIndex[this.userIndexStored + 1] = this.selected;
				this.GetWeapons();
				playerService.ChangeWeaponry(WeaponsFiring.All);
				// Survival, tutorial and the second coop player get survival descriptions,
				// numbered per player only in coop survival; story pilots get story descriptions.
				if (GameData.GetData.IfSurvivalShips() || (GameData.GetData.Coop && this.userIndexStored == 1) ||
				    GameData.GetData.GameMode == GameModeEnum.Tutorial) {
					if (GameData.GetData.IfSurvivalShips() && GameData.GetData.Coop) {
						this.menuTips.Text = ZLib.WrapText(
							ShipDescriptions.SurvivalDecription(this.selected, this.userIndexStored + 1), this.tipRows,
							this.tipLines);
					} else {
						this.menuTips.Text = ZLib.WrapText(
							ShipDescriptions.SurvivalDecription(this.selected, 1), this.tipRows, this.tipLines);
					}
				} else {
					this.menuTips.Text = ZLib.WrapText(ShipDescriptions.StoryModeDecription(this.selected),
						this.tipRows, this.tipLines);
				}
			} else {
				this.menuTips.Text = ZLib.WrapText(returnToMainMenu, this.tipRows, this.tipLines);
			}
		}

		/// <summary>
		/// Takes the first available main and rear weapon for the current ship form as both the
		/// original and the current weapon in slot 1. Rear weapons use ship form 1 in coop, and
		/// main weapons always use ship form 0.
		/// </summary>
		private void GetWeapons() {
			int coopPlayerIndex = 0;
			if (GameData.GetData.Coop) {
				coopPlayerIndex = 1;
			}

			List<int> newWeapons;
			DataModifier.GetAvailableWeapons(this.content,
				DataModifier.GetCurrentShipForm(this.content, GameData.GetData, 0), false, out newWeapons);
			GameData.GetData.OriginalMainWeaponIndex[1] = newWeapons[0];
			DataModifier.GetAvailableWeapons(this.content,
				DataModifier.GetCurrentShipForm(this.content, GameData.GetData, coopPlayerIndex), true, out newWeapons);
			GameData.GetData.OriginalRearWeaponIndex[1] = newWeapons[0];

			GameData.GetData.RearWeaponIndex[1] = GameData.GetData.OriginalRearWeaponIndex[1];
			GameData.GetData.MainWeaponIndex[1] = GameData.GetData.OriginalMainWeaponIndex[1];

			PickSecondary();
		}

		/// <summary>
		/// Saves ShipIndex[1] under the same mode split that Selected reads back, then picks the
		/// next menu.
		/// </summary>
		private void Start() {
			if (GameData.GetData.IsArcade()) {
				ResultManager.GetData.StateOfGame.LastArcadeIndex = GameData.GetData.ShipIndex[1];
			} else if (GameData.GetData.IfSurvivalShips()) {
				ResultManager.GetData.StateOfGame.LastSurvivalIndex = GameData.GetData.ShipIndex[1];
			} else {
				ResultManager.GetData.StateOfGame.LastStoryIndex = GameData.GetData.ShipIndex[1];
			}

			if (GameData.GetData.GameMode == GameModeEnum.Tutorial) {
				this.MenuPosition = UpgradeMenuPosition.StartMission;
			} else if (GameData.GetData.NextLevel == "level01") { // New player check
				bool unlockWeapons = false;
				if (GameData.GetData.PlayerCharacter == 1 && (ResultManager.GetData.StateOfGame.Unlocks & StoryUnlocks.AllWeaponsKen) == StoryUnlocks.AllWeaponsKen) {
					unlockWeapons = true;
				} else if (GameData.GetData.PlayerCharacter == 2 && (ResultManager.GetData.StateOfGame.Unlocks & StoryUnlocks.AllWeaponsJonas) == StoryUnlocks.AllWeaponsJonas) {
					unlockWeapons = true;
				} else if (GameData.GetData.PlayerCharacter == 3 && (ResultManager.GetData.StateOfGame.Unlocks & StoryUnlocks.AllWeaponsMona) == StoryUnlocks.AllWeaponsMona) {
					unlockWeapons = true;
				}

				if (GameData.GetData.GameMode == GameModeEnum.StoryMode &&
				    ((ResultManager.GetData.StateOfGame.Unlocks & StoryUnlocks.MultiRocket) == StoryUnlocks.MultiRocket ||  
				     (ResultManager.GetData.StateOfGame.Unlocks & StoryUnlocks.AllSecondaryWeapons) == StoryUnlocks.AllSecondaryWeapons ||
				     unlockWeapons)) {
					if ((ResultManager.GetData.StateOfGame.Unlocks & StoryUnlocks.MultiRocket) == StoryUnlocks.MultiRocket ||  
					    (ResultManager.GetData.StateOfGame.Unlocks & StoryUnlocks.AllSecondaryWeapons) == StoryUnlocks.AllSecondaryWeapons) {
						GameData.GetData.NewSecondaryWeapons = true;	
					}
					if (unlockWeapons) {
						GameData.GetData.NewMainWeapons = true;
						GameData.GetData.NewRearWeapons = true;
					}
					this.MenuPosition = UpgradeMenuPosition.MainUpgrade;
				} else {
					this.MenuPosition = UpgradeMenuPosition.StartMission;
				}
			} else {
				this.MenuPosition = UpgradeMenuPosition.MainUpgrade;
			}
		}

		/// <summary>
		/// Unlocks a coop choice first; only an unlocked screen returns to the main menu.
		/// </summary>
		protected override void GoBack() {
			if (this.locked) {
				this.CoopLock(false);
			} else {
				this.MenuPosition = UpgradeMenuPosition.GoMainMenu;
			}
		}

		/// <summary>
		/// Locking gives the selected ship gold fonts and relabels the back button as a cancel;
		/// unlocking restores every font and label and sets MenuPosition to NoChange, undoing the
		/// move that Start set.
		/// </summary>
		private void CoopLock(bool lockValue) {
			this.locked = lockValue;

			if (this.locked) {
				for (int i = 0; i < this.buttons.Count - 1; i++) {
					if (this.buttons[i].Selected) {
						this.buttons[i].NormalFont = this.goldMenuFont;
						this.buttons[i].SelectedFont = this.goldMenuSelectFont;
						this.buttons[this.buttons.Count - 1].Text = "Cancel selection";
					}
				}
			} else {
				this.MenuPosition = UpgradeMenuPosition.NoChange;
				foreach (CombinedButton b in this.buttons) {
					b.NormalFont = this.buttonFont;
					b.SelectedFont = this.buttonActiveFont;
				}

				this.buttons[this.buttons.Count - 1].Text = returnToMainMenu;
			}
		}

		/// <summary>
		/// Set by a fresh left click and cleared when a release selects another button.
		/// </summary>
		private bool pressedButton;
		/// <summary>
		/// True after a coop confirmation; HandleInput then ignores ship buttons.
		/// </summary>
		private bool locked;

		protected List<CombinedButton> buttons = new List<CombinedButton>();
	}

	/// <summary>
	/// Static backdrop drawn at background order: the mode's background image, a darkened strip at
	/// the top right, and score and power labels over it.
	/// </summary>
	public class UpgradeGuiBack : InputUIManager
	{
		public UpgradeGuiBack(SpriteBatch spriteBatch, ContentManager content) : base(spriteBatch, content, true) {
			this.DrawOrder = DrawOrdering.BackgroundTexture;
		}

		public override void Initialize() {
			base.Initialize();
			IGraphicsContainerService graphics = (IGraphicsContainerService) Z.Services.GetService(typeof(IGraphicsContainerService));
			// The area is set to the back area's size with its origin moved to zero, so the
			// relative positions below count from the top left of the screen.
			this.screenArea = graphics.BackArea.Bounds;
			this.screenArea.X = 0;
			this.screenArea.Y = 0;
			string textureToLoad;
			if (GameData.GetData.Coop) {
				textureToLoad = "coopupgradeuiback";
			} else {
				textureToLoad = "upgradeback";
			}

			this.back = new Background(this.screenArea,
				StupidTextureLinker.LoadTexture(textureToLoad, TextureType.Sprite)) {
				PosTopLeft = new Vector2(0.0f, 0.0f),
				PosBotRight = new Vector2(1.0f, 1.0f),
				Alignment = Alignment.VerticalFillHCenter
			};
			
			this.darkener = new Background(this.screenArea,
				StupidTextureLinker.LoadTexture("upgradedarkener", TextureType.Sprite)) {
				PosTopLeft = new Vector2(0.55f, 0.0f),
				PosBotRight = new Vector2(0.99f, 0.13f),
				Alignment = Alignment.FullFill
			};
			
			this.scorefont = StupidTextureLinker.LoadFont(UIManager.fontsFolder + "upgrademenuscore");
			this.score = new ZLabel(this.screenArea, this.scorefont) {
				Alignment = Alignment.HorizontalCenter | Alignment.VerticalCenter | Alignment.MaintainAspectRatio,
				PosTopLeft = new Vector2(0.54f, 0.015f),
				PosBotRight = new Vector2(1.0f, 0.06f),
				Text = GameData.GetData.Score.IntToText()
			};
			// For example, ShipIndex[0] = 2 shows "Power level 3: points / required experience for
			// index 2".
			this.level = new ZLabel(this.screenArea, this.scorefont)
			{
				Alignment = Alignment.HorizontalCenter | Alignment.VerticalCenter | Alignment.MaintainAspectRatio,
				PosTopLeft = new Vector2(0.54f, 0.07f),
				PosBotRight = new Vector2(1.0f, 0.1f),
				Text = String.Format("Power level {0}: {1} / {2}", GameData.GetData.ShipIndex[0] + 1, GameData.GetData.ShipPoints.IntToText(), DataModifier.GetRequiredExperience(GameData.GetData.ShipIndex[0]).IntToText())
			};

			// Elements are added in this order so that the darkener comes after the background and
			// the labels after both.
			this.AddElement(this.back);
			this.AddElement(this.darkener);
			this.AddElement(this.level);
			this.AddElement(this.score);
		}

		private Background back;
		private ZLabel score;
		private ZLabel level;
		private int scorefont;
		protected ZTexture darkener;
	}

	/// <summary>
	/// Layer drawn at cursor order with no player (user index -1), no header and no selection
	/// action; it only adds the mouse cursor.
	/// </summary>
	public class UpgradeGuiOnTop : UpgradeGui
	{
		public UpgradeGuiOnTop(SpriteBatch spriteBatch, ContentManager content) : base(spriteBatch, content, -1) {
			this.DrawOrder = DrawOrdering.UICursor;
		}

		public override string HeaderText {
			get { return ""; }
		}

		public override void Selected() {
		}

		public override void Initialize() {
			base.Initialize();
			this.AddElement(new ZCursor(this.screenArea, StupidTextureLinker.LoadTexture("cursor", TextureType.Sprite), 0.5f));
		}
	}
}
