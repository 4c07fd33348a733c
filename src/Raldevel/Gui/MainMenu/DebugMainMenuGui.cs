/*
 * A debug main menu that lets a tester pick the player count, difficulty and starting level with
 * left and right arrow buttons, then start a game or open the controls or settings screens.
 * Initialize builds every label and button and registers them with AddElement. Only after that
 * does it seed the three selector properties from GameData, because each setter writes its label's
 * text. HandleInput polls the buttons on each call and changes the selectors. On Continue it
 * writes the chosen level into GameData and hands control to a loading screen for UpgradeScreen.
 * The level-start button only resets GameData's run state and loads nothing itself.
 */
#region Using Statements

using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using DordeRel.GUI;
using Alignment = DordeRel.GUI.Alignment;
using DordeRel.Graphics;
using DordeRel.Screen;
using DordeRel.Common;
using DordeRel.Input;
using Raldevel.Screen;
using Raldevel.Story;

#endregion

namespace Raldevel.Gui.MainMenu
{
	public class DebugMainMenuGui : BaseMainMenuGui
	{
		
		/// <summary>
		/// Font asset path shared by every label on this menu, built from the UI fonts folder.
		/// </summary>
		private static readonly String fontName = UIManager.fontsFolder + "debugfont";
			
		
		/// <summary>
		/// Backing field for Difficulty; once set through the arrow buttons it holds 1 to 5, and
		/// value minus one indexes availableDifficultyNames.
		/// </summary>
		private int difficulty;
		private readonly ScreenManager screenManager;

			
		private ZButton characterDownButton;
		private ZButton characterUpButton;
		
		private ZButton difficultydownButton;
		private ZButton difficultyupButton;
		
		private ZButton levelDownButton;
		private ZButton levelUpButton;
		private ZButton levelStartButton;
		
		private CombinedButton controlButton;
		private CombinedButton settingsButton;
		private CombinedButton exitButton;
		
		private ZLabel characterText;
		private ZLabel difficultyText;
		private ZLabel levelText;

		private Texture2D normalTextureR;
			
		
		/// <summary>
		/// Player-count selector where 0 shows "Single Player" and 1 shows "Two Players". The
		/// setter clamps with KeepInsideBounds and then writes characterText, so the label must
		/// exist before the first assignment.
		/// </summary>
		private int Character
		{
			get { return character; }
			set
			{
				character = value.KeepInsideBounds(0, 2);
				switch (character)
				{
					case 0: characterText.Text = "Single Player"; break;
					case 1: characterText.Text = "Two Players"; break;
				}
			}
		}

		

		/// <summary>
		/// The setter does no clamping: it indexes availableDifficultyNames with value minus one,
		/// so only 1 to 5 are valid and any other value throws. HandleInput clamps before
		/// assigning; for example, pressing down at 1 computes (0).KeepInsideBounds(1, 5) and keeps
		/// "Easy".
		/// </summary>
		private int Difficulty
		{
			get
			{
				return difficulty;
			}
			set
			{
				difficulty = value;
				difficultyText.Text = "Difficulty: " + availableDifficultyNames[difficulty - 1];
			}
		}
		
		
		

		
		/// <summary>
		/// Upper limit for SelectedLevel; the setter uses the smaller of this and the name count,
		/// which is 18 for both here.
		/// </summary>
		private int availableLevels = 18;
		
		/// <summary>
		/// Display names indexed by level number minus one, so position i names level i + 1.
		/// </summary>
		private String[] availableLevelNames = new String[]
		{
			"city1 (01)",
			"city2 (02)",
			"Boss01 (03)",
			"To space (04)",
			"Space 1(05)",
			"Space 2(06)",
			"Boss02 (07)",
			"viidakko1 (08)",
			"viidakko2 (09)",
			"tunnel2 (10)",
			"boss03 (11)",
			"iceworld1 (12)",
			"iceworld2 (13)",
			"boss04 (14)",
			"asteroid space (15)",
			"alien land 1 (16)",
			"alien land 2 (17)",
			"final boss (18)",
		};
		
		private int selectedLevel;
		
		
		/// <summary>
		/// The setter clamps into 1 up to min(availableLevels, name count) = 18 and shows the
		/// matching name. Assigning 0 yields 1 and "city1 (01)", and assigning 19 yields 18 and
		/// "final boss (18)". This is why SelectedLevel-- and ++ in HandleInput stop at the ends
		/// instead of wrapping.
		/// </summary>
		private int SelectedLevel
		{
			get
			{
				return selectedLevel;
			}
			set
			{
				selectedLevel = value.KeepInsideBounds(1, Math.Min(availableLevels, availableLevelNames.Length));
				levelText.Text = availableLevelNames[selectedLevel - 1];
			}
		}
		
		
		/// <summary>
		/// Names for Difficulty values 1 to 5 in order, so "Ultimate Debug" is value 5.
		/// </summary>
		private String[] availableDifficultyNames = new String[]
		{
			"Easy",
			"Normal",
			
			"Hard",
			"Insane",
			"Ultimate Debug"
		};
		private int character;
		private CombinedButton continueButton;
		
		
	
		/// <summary>
		/// The base constructor receives true as its third argument; screenManager is kept so the
		/// menu can start the game and exit.
		/// </summary>
		public DebugMainMenuGui(SpriteBatch spriteBatch, ContentManager content, ScreenManager screenManager)
			: base(spriteBatch, content, true)
		{
			this.screenManager = screenManager;
		}

		/// <summary>
		/// All widgets are created before Difficulty, SelectedLevel and Character are assigned,
		/// since those setters write to labels built here.
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();

			
			
			
			characterText = new ZLabel(screenArea, StupidTextureLinker.LoadFont(fontName))
			{
				PosTopLeft = new Vector2(0.39f, 0.22f),
				PosBotRight = new Vector2(0.61f, 0.30f),
				Alignment = Alignment.HorizontalCenter | Alignment.VerticalFill | Alignment.MaintainAspectRatio
			};
			
			
			// Texture handles are integers from StupidTextureLinker. The left-arrow set goes to
			// every down button and the right-arrow set to every up button.
			int normalTextureL = StupidTextureLinker.LoadTexture("buttons/leftactionnormal", TextureType.Sprite);
			int selectedTextureL = StupidTextureLinker.LoadTexture("buttons/leftactionselected", TextureType.Sprite);
			int pressedTextureL = StupidTextureLinker.LoadTexture("buttons/leftactionpressed", TextureType.Sprite);

			int normalTextureR = StupidTextureLinker.LoadTexture("buttons/rightactionnormal", TextureType.Sprite);
			int selectedTextureR = StupidTextureLinker.LoadTexture("buttons/rightactionselected", TextureType.Sprite);
			int pressedTextureR = StupidTextureLinker.LoadTexture("buttons/rightactionpressed", TextureType.Sprite);
			
			// Each selector row puts the down button at x 0.30–0.37, the label at 0.39–0.61 and
			// the up button at 0.63–0.70, with all three sharing one vertical band per row.
			characterDownButton = new ZButton(screenArea, normalTextureL, selectedTextureL, pressedTextureL)
			{
				PosTopLeft = new Vector2(0.30f, 0.22f),
				PosBotRight = new Vector2(0.37f, 0.30f)
			};

			characterUpButton = new ZButton(screenArea, normalTextureR, selectedTextureR, pressedTextureR)
			{
				PosTopLeft = new Vector2(0.63f, 0.22f),
				PosBotRight = new Vector2(0.70f, 0.30f)
			};
			
			
			
			
			
			
			
			difficultyText = new ZLabel(screenArea, StupidTextureLinker.LoadFont(fontName))
			{
				PosTopLeft = new Vector2(0.39f, 0.32f),
				PosBotRight = new Vector2(0.61f, 0.42f),
				Alignment = Alignment.HorizontalFill | Alignment.VerticalCenter | Alignment.MaintainAspectRatio
			};
			
			
			
			
			
			difficultydownButton = new ZButton(screenArea, normalTextureL, selectedTextureL, pressedTextureL)
			{
				PosTopLeft = new Vector2(0.30f, 0.32f),
				PosBotRight = new Vector2(0.37f, 0.42f)
			};
			
			difficultyupButton = new ZButton(screenArea, normalTextureR, selectedTextureR, pressedTextureR)
			{
				PosTopLeft = new Vector2(0.63f, 0.32f),
				PosBotRight = new Vector2(0.70f, 0.42f)
			};
			
			
			
			
			levelDownButton = new ZButton(screenArea, normalTextureL, selectedTextureL, pressedTextureL)
			{
				PosTopLeft = new Vector2(0.30f, 0.45f),
				PosBotRight = new Vector2(0.37f, 0.55f)
			};
			
			levelUpButton = new ZButton(screenArea, normalTextureR, selectedTextureR, pressedTextureR)
			{
				PosTopLeft = new Vector2(0.63f, 0.45f),
				PosBotRight = new Vector2(0.70f, 0.55f)
			};
			
			levelText = new ZLabel(screenArea, StupidTextureLinker.LoadFont(fontName))
			{
				PosTopLeft = new Vector2(0.39f, 0.45f),
				PosBotRight = new Vector2(0.61f, 0.55f),
				Alignment = Alignment.HorizontalCenter | Alignment.VerticalFill | Alignment.MaintainAspectRatio
			};
			

			
			
			
			// The large buttons use the selected texture as their idle look and the pressed
			// texture for both the selected and pressed states.
			int normalTextureB = StupidTextureLinker.LoadTexture("buttons/menubuttonselected", TextureType.Sprite);			
			int pressedTextureB = StupidTextureLinker.LoadTexture("buttons/menubuttonpressed", TextureType.Sprite);	
			
			continueButton = new CombinedButton(screenArea, normalTextureB, pressedTextureB, pressedTextureB)
			{
				PosTopLeft = new Vector2(0.40f, 0.05f),
				PosBotRight = new Vector2(0.60f, 0.12f)
			};
			// The caption label is inset by 0.1 on each side within the button.
			continueButton.AddComponent(new ZLabel(screenArea, StupidTextureLinker.LoadFont(fontName))
			{
				PosTopLeft = new Vector2(0.1f, 0.1f),
				PosBotRight = new Vector2(0.9f, 0.9f),
				Alignment = Alignment.HorizontalCenter | Alignment.VerticalFill | Alignment.MaintainAspectRatio,
				Text = "Continue"
			});
			
			
			// Unlike the other large buttons, the level-start button gets no caption component.
			levelStartButton = new ZButton(screenArea, normalTextureB, pressedTextureB, pressedTextureB)
			{
				PosTopLeft = new Vector2(0.40f, 0.13f),
				PosBotRight = new Vector2(0.60f, 0.2f)
			};
			
			
			
			
			
			
			controlButton = new CombinedButton(screenArea, normalTextureB, pressedTextureB, pressedTextureB)
			{
				PosTopLeft = new Vector2(0.40f, 0.55f),
				PosBotRight = new Vector2(0.60f, 0.65f)
			};
			controlButton.AddComponent(new ZLabel(screenArea, StupidTextureLinker.LoadFont(fontName))
			{
				PosTopLeft = new Vector2(0.1f, 0.1f),
				PosBotRight = new Vector2(0.9f, 0.9f),
				Alignment = Alignment.VerticalFillHCenter,
				Text = "Controls"
			});
			
			settingsButton = new CombinedButton(screenArea, normalTextureB, pressedTextureB, pressedTextureB)
			{
				PosTopLeft = new Vector2(0.40f, 0.7f),
				PosBotRight = new Vector2(0.60f, 0.8f)
			};
			settingsButton.AddComponent(new ZLabel(screenArea, StupidTextureLinker.LoadFont(fontName))
			{
				PosTopLeft = new Vector2(0.1f, 0.1f),
				PosBotRight = new Vector2(0.9f, 0.9f),
				Alignment = Alignment.VerticalFillHCenter,
				Text = "Settings"
			});
			
			exitButton = new CombinedButton(screenArea, normalTextureB, pressedTextureB, pressedTextureB)
			{
				PosTopLeft = new Vector2(0.45f, 0.85f),
				PosBotRight = new Vector2(0.55f, 0.95f)
			};
			exitButton.AddComponent(new ZLabel(screenArea, StupidTextureLinker.LoadFont(fontName))
			{
				PosTopLeft = new Vector2(0.1f, 0.1f),
				PosBotRight = new Vector2(0.9f, 0.9f),
				Alignment = Alignment.VerticalFillHCenter,
				Text = "Exit"
			});

			int cursorTexture = StupidTextureLinker.LoadTexture("cursor", TextureType.Sprite);

			AddElement(new ZCursor(screenArea, cursorTexture, 0.5f));
			
			// This must run after difficultyText exists, and GameData's stored difficulty must
			// already be 1 to 5 or the name lookup throws.
			Difficulty = GameData.GetData.Difficulty;
			AddElement(continueButton);
			AddElement(levelStartButton);
			
			AddElement(characterDownButton);
			AddElement(characterUpButton);
			AddElement(characterText);
			
			AddElement(difficultyText);
			AddElement(difficultydownButton);
			AddElement(difficultyupButton);
			
			AddElement(levelDownButton);
			AddElement(levelUpButton);
			AddElement(levelText);
			
			AddElement(controlButton);
			AddElement(settingsButton);
			AddElement(exitButton);
			
			// NextLevel is expected as "level" followed by digits, the same shape HandleInput
			// writes, so Substring(5) drops the five-letter prefix: "level07" parses to 7. A null
			// string, a string that is too short or a non-numeric tail all land in the catch.
			try
			{
				SelectedLevel = Int32.Parse(GameData.GetData.NextLevel.Substring(5));
			}
			catch (Exception)
			{
				// This writes the backing field directly, bypassing the setter, so levelText is
				// not updated and the field holds 0 until an arrow press. SelectedLevel++ or --
				// then clamps it to 1.
				selectedLevel = 0;
			}
			
			// The player count follows the saved coop flag: coop gives 1 and anything else gives
			// 0.
			if (GameData.GetData.Coop)
			{
				Character = 1;
			}
			else Character = 0;
		}

		protected override String GetTipsKey()
		{
			return "debug!";
		}

		public override void HandleInput(IInputService input, Int32 userIndex)
		{
			// The base class receives -1 as the user index, while every button below is polled
			// with the caller's userIndex.
			base.HandleInput(input, -1);

			// The six arrow checks are independent ifs, so more than one can take effect in the
			// same call.
			if (characterDownButton.HandleInput(input, userIndex))
			{
				Character--;
			}
			if (characterUpButton.HandleInput(input, userIndex))
			{
				Character++;
			}
			if (difficultydownButton.HandleInput(input, userIndex))
			{
				// The value is clamped before assignment because the Difficulty setter throws
				// outside 1 to 5. Down at 1 stays 1, and up at 5 stays 5.
				Difficulty = (Difficulty - 1).KeepInsideBounds(1, 5);
			}
			if (difficultyupButton.HandleInput(input, userIndex))
			{
				Difficulty = (Difficulty + 1).KeepInsideBounds(1, 5);
			}
			if (levelDownButton.HandleInput(input, userIndex))
			{
				SelectedLevel--;
			}
			if (levelUpButton.HandleInput(input, userIndex))
			{
				SelectedLevel++;
			}
			
			// Resets GameData to a fresh run at the selected level: ship and weapon indexes,
			// points, score, full health of 100 and perks. It also stores the difficulty and a new
			// ScoreResult whose two-player flag comes from character. Coop is not updated and
			// nothing is loaded here; that happens through Continue and Start.
			if (levelStartButton.HandleInput(input, userIndex))
			{
				GameData.GetData.NextLevel = "level" + ZLib.AddNulls(SelectedLevel.ToString());
				GameData.GetData.ShipIndex[0] = 0;
				GameData.GetData.ShipIndex[1] = 0;
				GameData.GetData.ShipIndex[2] = 0;
				GameData.GetData.RearWeaponIndex[0] = 0;
				GameData.GetData.RearWeaponIndex[1] = 0;
				GameData.GetData.MainWeaponIndex[0] = 0;
				GameData.GetData.MainWeaponIndex[1] = 0;
				GameData.GetData.ShipPoints = 0;
				GameData.GetData.Score = 0;
				GameData.GetData.GameStarted = false;
				GameData.GetData.FirstLoad = true;
				GameData.GetData.ShipHealth[0] = 100;
				GameData.GetData.ShipHealth[1] = 100;
				GameData.GetData.ResetPerks();
				GameData.GetData.Difficulty = Difficulty;
				GameData.GetData.Results = new Raldevel.Result.ScoreResult(GlobalSettings.GetSettings.PlayerName, -1, GameData.GetData.GameMode, character == 1);
			}

			// From here on only the first button that reports input is handled, in the order
			// continue, controls, settings, exit.
			if (continueButton.HandleInput(input, userIndex))
			{
				// NextLevel is set before Start, which stores Coop and Difficulty and then loads
				// the UpgradeScreen.
				GameData.GetData.NextLevel = "level" + ZLib.AddNulls(SelectedLevel.ToString());
				Start();
			}
			else if (controlButton.HandleInput(input, userIndex))
			{
				MenuPosition = MainMenuPosition.Controls;
			}
			else if (settingsButton.HandleInput(input, userIndex))
			{
				MenuPosition = MainMenuPosition.Settings;
			}
			else if (exitButton.HandleInput(input, userIndex))
			{
				// The screen manager is disposed before Game.Exit is called through it.
				screenManager.Dispose();
				screenManager.Game.Exit();
			}
		}

		

		

		/// <summary>
		/// Gives focus to the Continue button when this menu is selected.
		/// </summary>
		public override void Selected()
		{
			Select(continueButton);
		}
		
		/// <summary>
		/// Copies the selector state into GameData, where 0 turns coop off and any other value
		/// turns it on, along with the difficulty. It then shows a loading screen for a new
		/// UpgradeScreen built with the game's content manager.
		/// </summary>
		private void Start()
		{
			if (character == 0)
			{
				GameData.GetData.Coop = false;
			}
			else
			{
				GameData.GetData.Coop = true;
			}
			
			GameData.GetData.Difficulty = Difficulty;

			LoadingScreen.Load(screenManager, false, PlayerIndex.One,
				new UpgradeScreen(screenManager.Game.Content));
		}
	}
}
