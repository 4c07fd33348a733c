/*
 * A main-menu screen that shows a filtered high-score table, with a detail panel for the selected
 * row. Four combo buttons choose board type, game mode, difficulty and ship. FilterChanged turns
 * their values into a query to ResultManager and fills up to fifteen table rows. Each Update
 * compares the combo values with lastValue to spot filter changes, refreshes the combo captions
 * and row fonts, and fills the side panel through ShowData while a row button is selected, or
 * hides it through HideData. Initialize builds every control and loads the fonts, so it must run
 * before Selected, Update or HandleInput. SizeComparer orders sizes by width, then by height.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using DordeRel.Common;
using DordeRel.GUI;
using DordeRel.Input;
using Raldevel.Result;
using Raldevel.Story;
using Raldevel.Descriptions;
using Alignment = DordeRel.GUI.Alignment;
using Size = System.Drawing.Size;

namespace Raldevel.Gui.MainMenu
{
	public class ScoresGui : BaseMainMenuGui
	{
		#region components
		protected DordeRel.GUI.ComboButton boardTypeButton;
		protected DordeRel.GUI.ComboButton gameModeButton;
		protected DordeRel.GUI.ComboButton difficultyButton;
		protected DordeRel.GUI.ComboButton shipTypeButton;
		
		protected DordeRel.GUI.CombinedButton cancelButton;
		
		protected ZLabel header;

		/// <summary>
		/// Integer font handles returned by StupidTextureLinker.LoadFont; the gold menu fonts are
		/// loaded in Initialize and the score-tier fonts in AddLabels.
		/// </summary>
		protected int commonScoreFont;
		protected int goldScoreFont;
		protected int stoneScoreFont;
		protected int platinumScoreFont;
		protected int copperScoreFont;
		protected int bronzeScoreFont;
		protected int goldMenuFont;
		protected int goldMenuSelectFont;

		#endregion

		#region definitions
		/// <summary>
		/// Corners of the filter column as fractions of the screen area. AddFilterButtons splits
		/// the 0.20 height into four sections of 0.05, and places the board type button one section
		/// above the top edge, at 0.09 to 0.13.
		/// </summary>
		protected readonly Vector2[] comboBorders =
		new Vector2[2] {
			new Vector2(0.15f, 0.14f),// top left
			new Vector2(0.61f, 0.34f) // bot right
		};

		/// <summary>
		/// Corners of the score table. Its 0.52 height is split into resultCount + 1 = 16 rows of
		/// 0.0325, and each row uses 95% of its row (0.030875).
		/// </summary>
		protected readonly Vector2[] labelBorders =
		new Vector2[2] {
			new Vector2(0.02f, 0.36f),// top left
			new Vector2(0.68f, 0.88f) // bot right
		};

		
		/// <summary>
		/// Corners of the detail panel that ShowData fills. Its 0.75 height is divided by
		/// resultLabelCount into sections of 0.0375.
		/// </summary>
		protected readonly Vector2[] gameBorders =
		new Vector2[2] {
			new Vector2(0.7f, 0.10f),// top left
			new Vector2(0.95f, 0.85f) // bot right
		};



		/// <summary>
		/// Number of table rows and of row buttons. Each label list holds one more entry, because
		/// its index 0 is the column header.
		/// </summary>
		protected const int resultCount = 15;

		/// <summary>
		/// Share of a section that a control fills; the rest is the gap to the next control. The
		/// detail panel uses this value too.
		/// </summary>
		protected const float comboBtnHeight = 0.8f;
		protected const float labelHeightP = 0.95f;

		protected const float gameHeightP = 0.95f;
		/// <summary>
		/// AddResultDataLabels creates resultLabelCount + 1 = 21 panel labels: three summary lines,
		/// then eighteen per-level lines.
		/// </summary>
		protected const int resultLabelCount = 20;

		#endregion

		#region result data

		/// <summary>
		/// Replaced on every FilterChanged call. Table row i and row button i both show
		/// filteredScores[i].
		/// </summary>
		protected List<ScoreResult> filteredScores = new List<ScoreResult>();

		/// <summary>
		/// Holds one button per data row, so button i belongs to label index i + 1.
		/// </summary>
		protected readonly List<CombinedButton> resultButton = new List<CombinedButton>();

		protected readonly List<ZLabel> rankLabels = new List<ZLabel>();
		protected readonly List<ZLabel> nameLabels = new List<ZLabel>();
		protected readonly List<ZLabel> scoreLabels = new List<ZLabel>();
		protected readonly List<ZLabel> multiplierLabels = new List<ZLabel>();
		protected readonly List<ZLabel> levelReachedLabels = new List<ZLabel>();
		protected readonly List<ZLabel> shipTypeLabels = new List<ZLabel>();
		protected readonly List<ZLabel> difficultyLabels = new List<ZLabel>();
		protected readonly List<ZLabel> dateLabels = new List<ZLabel>();

		protected readonly List<ZLabel> resultDataLabels = new List<ZLabel>();

		#endregion

		/// <summary>
		/// Combo values seen on the previous Update, in the order board, mode, difficulty, ship.
		/// They start at zero, so matching combos at the start raise no change. Selected refreshes
		/// the table to cover that case.
		/// </summary>
		protected int[] lastValue = new int[4];

		public ScoresGui (SpriteBatch spriteBatch, ContentManager content, bool addToGraphics)
			: base(spriteBatch, content, addToGraphics)
		{}

		#region KeyTipsListener

		/// <summary>
		/// Returns the Back tip name while the Back button has focus, with underscores replaced by
		/// spaces, and an empty key otherwise.
		/// </summary>
		protected override string GetTipsKey()
		{		
			if (cancelButton.Selected) { return NewGameButtonEnum.Back.ToString().Replace("_", " "); }

			return "";
		}

		#endregion

		/// <summary>
		/// Rebuilds the table each time the screen gains focus, because Update only refreshes when
		/// a combo value differs from lastValue.
		/// </summary>
		public override void Selected()
		{
			FilterChanged();
		}	
		#region InputListener

		/// <summary>
		/// Every control is polled on every call, with no early exit. A true result from Back calls
		/// GoBack, and a true result from any other control moves focus to it with Select.
		/// </summary>
		public override void HandleInput (IInputService input, int userIndex)
		{	
			base.HandleInput (input, userIndex);			

			if (cancelButton.HandleInput(input, userIndex))
			{							
				GoBack();
			}

			if (boardTypeButton.HandleInput(input, userIndex))
			{
				Select(boardTypeButton);
			}

			if (gameModeButton.HandleInput(input, userIndex))
			{
				Select(gameModeButton);
			}

			if (difficultyButton.HandleInput(input, userIndex))
			{
				Select(difficultyButton);
			}

			if (shipTypeButton.HandleInput(input, userIndex))
			{
				Select(shipTypeButton);
			}
			
			foreach (CombinedButton button in resultButton)
			{
				if (button.HandleInput(input, userIndex))
				{
					Select(button);
				}
			}
		}
		#endregion
		#region Update and Draw
		public override void Update(ZGameTime zTime)
		{
			// While hidden, no filter checks or font changes happen, so a change made then is
			// picked up on the first visible frame.
			if (!Visible) { return; }

			base.Update(zTime);

			// The values are compared before lastValue is overwritten, so each change triggers
			// FilterChanged exactly once.
			if (lastValue[0] != boardTypeButton.Value
				|| lastValue[1] != gameModeButton.Value
				|| lastValue[2] != difficultyButton.Value
				|| lastValue[3] != shipTypeButton.Value)
			{			
				FilterChanged();
			}

			lastValue[0] = boardTypeButton.Value;
			lastValue[1] = gameModeButton.Value;
			lastValue[2] = difficultyButton.Value;
			lastValue[3] = shipTypeButton.Value;
			
			// Captions follow the combo index. A value outside the listed cases keeps the previous
			// text.
			switch (boardTypeButton.Value)
			{
				case 0: boardTypeButton.Text = "Single player"; break;	
				case 1: boardTypeButton.Text = "Co-op"; break;
			}

			switch (gameModeButton.Value)
			{
				case 0: gameModeButton.Text = "Story mode"; break;
				case 1: gameModeButton.Text = "Survival"; break;
				case 2: gameModeButton.Text = "Arcade"; break;
				case 3: gameModeButton.Text = "Score Attack Survival"; break;
				case 4: gameModeButton.Text = "Score Attack Arcade"; break;
			}

			switch (difficultyButton.Value)
			{
				case 0: difficultyButton.Text = "Any difficulty"; break;	
				case 1: difficultyButton.Text = "Easy"; break;
				case 2: difficultyButton.Text = "Normal"; break;
				case 3: difficultyButton.Text = "Hard"; break;
				case 4: difficultyButton.Text = "Insane"; break;
			}

			// Subtracting one matches the shipIndex that FilterChanged queries with, so combo
			// value 0 passes index -1. Story mode is flagged when the mode combo is 0.
			shipTypeButton.Text = ShipDescriptions.ShipName(shipTypeButton.Value - 1, ShipDescriptions.DescriptionLenght.Short, gameModeButton.Value == 0);

			bool anySelectButton = false;

			int i;

			// Row i of the table uses label index i + 1, because index 0 is the header row. The
			// top row uses the gold fonts and every other row uses the normal fonts, each with a
			// brighter variant when its button is selected. If more than one button reports
			// Selected, the last one's data stays in the panel.
			for (i = 0; i < resultButton.Count; i++)
			{
				if (resultButton[i].Selected)
				{
					ShowData(i);
					anySelectButton = true;

					if (i == 0)
					{
						rankLabels[i + 1].SpriteFont = goldMenuSelectFont;
						nameLabels[i + 1].SpriteFont = goldMenuSelectFont;
						scoreLabels[i + 1].SpriteFont = goldMenuSelectFont;
					}
					else
					{
						rankLabels[i + 1].SpriteFont = buttonActiveFont;
						nameLabels[i + 1].SpriteFont = buttonActiveFont;
						scoreLabels[i + 1].SpriteFont = buttonActiveFont;
					}

					levelReachedLabels[i + 1].SpriteFont = buttonActiveFont;

					shipTypeLabels[i + 1].SpriteFont = buttonActiveFont;
					difficultyLabels[i + 1].SpriteFont = buttonActiveFont;
					dateLabels[i + 1].SpriteFont = buttonActiveFont;
				}
				else
				{
					if (i == 0)
					{
						rankLabels[i + 1].SpriteFont = goldMenuFont;
						nameLabels[i + 1].SpriteFont = goldMenuFont;
						scoreLabels[i + 1].SpriteFont = goldMenuFont;
					}
					else
					{
						rankLabels[i + 1].SpriteFont = buttonFont2;
						nameLabels[i + 1].SpriteFont = buttonFont2;
						scoreLabels[i + 1].SpriteFont = buttonFont2;
					}

					levelReachedLabels[i + 1].SpriteFont = buttonFont2;

					shipTypeLabels[i + 1].SpriteFont = buttonFont2;
					difficultyLabels[i + 1].SpriteFont = buttonFont2;
					dateLabels[i + 1].SpriteFont = buttonFont2;
				}
			}

			// With no row selected, the detail panel is hidden for this frame.
			if (!anySelectButton) { HideData(); }
		}

		protected void HideData()
		{
			foreach (ZLabel label in resultDataLabels)
			{
				label.Visible = false;
			}
		}

		/// <summary>
		/// Fills the detail panel for filteredScores[i]. Labels 0 to 2 hold the total, the continue
		/// count (Restarts - 1, so one restart shows 0) and the repair bonus. Arcade runs show that
		/// bonus without a percent sign and under a different caption. The labels are made visible
		/// only at the end.
		/// </summary>
		protected virtual void ShowData(int i)
		{
			long levelScore = 0;

			resultDataLabels[0].Text = "Score: " + ZLib.IntToText(filteredScores[i].TotalScore);
			resultDataLabels[1].Text = "Continues: " + (filteredScores[i].Restarts - 1).ToString();
			
			if ((filteredScores[i].GameMode & GameModeEnum.Arcade) == GameModeEnum.Arcade)
			{
				resultDataLabels[2].Text = "no damage bonuses: " + filteredScores[i].RepairBonusPercentage.ToString();
			}
			else
			{
				resultDataLabels[2].Text = "Repair bonus: " + filteredScores[i].RepairBonusPercentage.ToString() + "%";
			}
			
			// Label j shows level j - 2 from list entry k = j - 3. levelScore is a running total:
			// it adds the level's score minus its repair part, prints, then adds the repair part.
			// Example: levels of 1000 (repair 200) and 1500 (repair 300) print "1: 800 +200" and
			// "2: 2200 +300", leaving 2500.
			for (int j = 3; j < resultDataLabels.Count; j++)
			{
				int k = j - 3;
				int levelNumber = j - 2;

				if (filteredScores[i].LevelScore.Count > k)
				{
					levelScore += filteredScores[i].LevelScore[k] - filteredScores[i].LevelRepairScore[k];

					float avgMulti = filteredScores[i].LevelMultiplier[k];

					if ((filteredScores[i].GameMode & GameModeEnum.Arcade) == GameModeEnum.Arcade)
					{                                         
						resultDataLabels[j].Text = levelNumber.ToString()
							+ ": " + ZLib.IntToText(levelScore)
							+ " +" + ZLib.IntToText(filteredScores[i].LevelRepairScore[k])
							+ " (" + ZLib.FloatToText(filteredScores[i].LevelMultiplier[k]) + " x)";
					}
					else
					{
						resultDataLabels[j].Text = levelNumber.ToString()
							+ ": " + ZLib.IntToText(levelScore)
							+ " +" + ZLib.IntToText(filteredScores[i].LevelRepairScore[k])
							+ " R (" + ZLib.FloatToText(filteredScores[i].LevelMultiplier[k]) + " x)";
					}

					// The repair part is added only after printing, so each line shows the total
					// before that level's repair bonus.
					levelScore += filteredScores[i].LevelRepairScore[k];

					// For arcade runs, the tier is judged on how much the multiplier grew during
					// the level. Level 1 subtracts 10 and later levels subtract the previous
					// multiplier. Example: multipliers 12.5 and 15 give 2.5 for both levels.
					var arcade = (filteredScores[i].GameMode & GameModeEnum.Arcade) == GameModeEnum.Arcade;

					if (arcade)
					{
						if (k > 0) 
						{
							avgMulti -= filteredScores[i].LevelMultiplier[k - 1];
						}
						else	
						{
							avgMulti -= 10f;
						}
					}

					// The first tier predicate that returns true picks the font, so the order of
					// these checks decides the result when more than one holds.
					if (DataModifier.PlatinumEnd(avgMulti, arcade, levelNumber))
					{
						resultDataLabels[j].SpriteFont = platinumScoreFont;
					}
					else if (DataModifier.GoldEnd(avgMulti, arcade, levelNumber))
					{
						resultDataLabels[j].SpriteFont = goldScoreFont;
					}
					else if (DataModifier.BlueEnd(avgMulti, arcade, levelNumber))
					{
						resultDataLabels[j].SpriteFont = commonScoreFont;
					}
					else if (DataModifier.BronzeEnd(avgMulti, arcade, levelNumber))
					{
						resultDataLabels[j].SpriteFont = bronzeScoreFont;
					}
					else if (DataModifier.CopperEnd(avgMulti, arcade, levelNumber))
					{
						resultDataLabels[j].SpriteFont = copperScoreFont;
					}
					else
					{
						resultDataLabels[j].SpriteFont = stoneScoreFont;
					}
				}
				else
				{
					// Levels past the recorded count show a dash in the normal font.
					resultDataLabels[j].SpriteFont = buttonFont2;
					resultDataLabels[j].Text = levelNumber.ToString() + ": -";
				}
			}

			foreach (ZLabel label in resultDataLabels)
			{
				label.Visible = true;
			}
		}

		#endregion

		/// <summary>
		/// Converts the combo values into the arguments for GetFilteredScores and rewrites the
		/// table. Story mode limits the ship combo to 0-3 and the other modes allow 0-9. Arcade
		/// modes head the multiplier column "MAX X" instead of "AVG X". A mode value outside 0-4
		/// leaves GameModeEnum.Any.
		/// </summary>
		protected virtual void FilterChanged()
		{
			GameModeEnum gameMode = GameModeEnum.Any;
			int difficulty = -1;
			int shipIndex;

			switch (gameModeButton.Value)
			{
				case 0: 
					gameMode = GameModeEnum.StoryMode;
					shipTypeButton.MaxValue = 3;
					multiplierLabels[0].Text = "AVG X";
					break;

				case 1: 
					gameMode = GameModeEnum.Survival; 
					shipTypeButton.MaxValue = 9;
					multiplierLabels[0].Text = "AVG X";
					break;

				case 2: 
					gameMode = GameModeEnum.Arcade;  
					shipTypeButton.MaxValue = 9;
					multiplierLabels[0].Text = "MAX X";
					break;

				case 3: 
					gameMode = GameModeEnum.Survival | GameModeEnum.ScoreAttack;
					shipTypeButton.MaxValue = 9;
					multiplierLabels[0].Text = "AVG X";
					break;

				case 4: 
					gameMode = GameModeEnum.Arcade | GameModeEnum.ScoreAttack;
					shipTypeButton.MaxValue = 9;
					multiplierLabels[0].Text = "MAX X";
					break;
				default:
					break;
			}

			// Difficulty combo 0 ("Any difficulty") leaves -1; values 1 to 4 pass through
			// unchanged.
			switch (difficultyButton.Value)
			{
				case 1: difficulty = 1; break;
				case 2: difficulty = 2;  break;
				case 3: difficulty = 3;  break;
				case 4: difficulty = 4;  break;
				default:
					break;
			}

			shipIndex = shipTypeButton.Value - 1;

			// In story mode the index is taken modulo 3. A combo still holding 9 from another mode
			// gives 8 % 3 = 2, and -1 stays -1 because C# keeps the sign of the dividend.
			if (gameMode == GameModeEnum.StoryMode)
			{
				shipIndex = shipIndex % 3;
			}
			// Board type 1 selects co-op results.
			filteredScores = ResultManager.GetData.GetFilteredScores(boardTypeButton.Value == 1, difficulty, gameMode, shipIndex);

			for (int i = 0; i < resultCount; i++)
			{
				// Rows past the result count are emptied and their buttons disabled.
				if (i >= filteredScores.Count)
				{
					resultButton[i].Enabled = false;
					rankLabels[i + 1].Text = "";
					nameLabels[i + 1].Text = "";
					scoreLabels[i + 1].Text = "";
					multiplierLabels[i + 1].Text = "";
					levelReachedLabels[i + 1].Text = "";
					shipTypeLabels[i + 1].Text = "";
					difficultyLabels[i + 1].Text = "";
					dateLabels[i + 1].Text = "";
				}
				else
				{
					resultButton[i].Enabled = true;
					rankLabels[i + 1].Text = (i + 1).ToString();
					nameLabels[i + 1].Text = filteredScores[i].PlayerName;
					scoreLabels[i + 1].Text = ZLib.IntToText(filteredScores[i].TotalScore);
					// Rounded to two decimals, so 3.456 shows as "3.46".
					multiplierLabels[i + 1].Text = string.Format("{0:0.00}", Math.Round((float) filteredScores[i].AverageMultiplier, 2));
					
					bool arcade = (filteredScores[i].GameMode & GameModeEnum.Arcade) == GameModeEnum.Arcade;

					// The tier colour for the multiplier column is always judged with level number
					// 19, whatever level the run reached.
					if (DataModifier.PlatinumEnd(filteredScores[i].AverageMultiplier, arcade, 19))
					{
						multiplierLabels[i + 1].SpriteFont = platinumScoreFont;
					}
					else if (DataModifier.GoldEnd(filteredScores[i].AverageMultiplier, arcade, 19))
					{
						multiplierLabels[i + 1].SpriteFont = goldScoreFont;
					}
					else if (DataModifier.BlueEnd(filteredScores[i].AverageMultiplier, arcade, 19))
					{
						multiplierLabels[i + 1].SpriteFont = commonScoreFont;
					}
					else if (DataModifier.BronzeEnd(filteredScores[i].AverageMultiplier, arcade, 19))
					{
						multiplierLabels[i + 1].SpriteFont = bronzeScoreFont;
					}
					else if (DataModifier.CopperEnd(filteredScores[i].AverageMultiplier, arcade, 19))
					{
						multiplierLabels[i + 1].SpriteFont = copperScoreFont;
					}
					else
					{
						multiplierLabels[i + 1].SpriteFont = stoneScoreFont;
					}

					// A fully cleared run with fewer than ten recorded levels shows "DEMO", one
					// with ten or more shows "ALL", and any other run shows its recorded level
					// count.
					if (filteredScores[i].AllClear && filteredScores[i].LevelScore.Count < 10)
					{
						levelReachedLabels[i + 1].Text = "DEMO";
					}
					else if (filteredScores[i].AllClear)
					{
						levelReachedLabels[i + 1].Text = "ALL";
					}
					else
					{
						levelReachedLabels[i + 1].Text = filteredScores[i].LevelScore.Count.ToString();
					}

					// Co-op rows name both ships through CoopName; single-player rows name one
					// ship in the shortest description form.
					if (!filteredScores[i].Coop)
					{
						shipTypeLabels[i + 1].Text = ShipIndexToString(filteredScores[i].ShipIndex, filteredScores[i].GameMode);
					}
					else
					{
						shipTypeLabels[i + 1].Text = CoopIndexesToString(filteredScores[i].ShipIndex, filteredScores[i].Ship2Index, filteredScores[i].GameMode);
					}
								
					difficultyLabels[i + 1].Text = DataModifier.DifficultyToString(filteredScores[i].OverallDifficulty);
					// ToShortDateString formats with the current culture, so the date layout
					// depends on the machine settings.
					dateLabels[i + 1].Text = filteredScores[i].Date.ToShortDateString();
				}
			}
		}

		/// <summary>
		/// The story flag is tested as a bit, so any mode value that contains StoryMode is named as
		/// a story ship.
		/// </summary>
		protected static String ShipIndexToString(int value, GameModeEnum gameMode)
		{
			return ShipDescriptions.ShipName(value, ShipDescriptions.DescriptionLenght.Minimum, (gameMode & GameModeEnum.StoryMode) == GameModeEnum.StoryMode);
		}

		protected static String CoopIndexesToString(int value1, int value2, GameModeEnum gameMode)
		{
			return ShipDescriptions.CoopName(value1, value2, (gameMode & GameModeEnum.StoryMode) == GameModeEnum.StoryMode);
		}
		
		public override void Initialize()
		{
			// The base class runs first because the code below uses screenArea, its fonts and its
			// button textures. The gold fonts must be loaded before AddLabels, because row 1 is
			// built with goldMenuFont.
			base.Initialize ();

			goldMenuFont = DordeRel.Graphics.StupidTextureLinker.LoadFont(UIManager.fontsFolder + "upgrademenugoldfont");
			goldMenuSelectFont = DordeRel.Graphics.StupidTextureLinker.LoadFont (UIManager.fontsFolder + "goldfontselect");

			// The header spans the same horizontal range as the filter column, above it at 0.02 to
			// 0.09.
			header = new ZLabel (screenArea, floatHeaderTextFont)
			{
				PosTopLeft = new Vector2 (comboBorders[0].X, 0.02f),
				PosBotRight = new Vector2 (comboBorders[1].X, 0.09f),
				Alignment = Alignment.HorizontalCenter | Alignment.VerticalCenter | Alignment.MaintainAspectRatio,
				Text = "Results"
			};

			AddElement(header);

			
			AddFilterButtons();
			AddLabels();
			AddResultDataLabels();		
		}

		/// <summary>
		/// Stacks the panel labels one section apart from the top of gameBorders. The count is
		/// resultLabelCount + 1, so the last label starts exactly at the bottom border, 0.10 + 20 ×
		/// 0.0375 = 0.85.
		/// </summary>
		protected void AddResultDataLabels()
		{
			float sectionHeight = (gameBorders[1].Y - gameBorders[0].Y) / (float)resultLabelCount;
			float realHeight = sectionHeight * comboBtnHeight;

			for (int i = 0; i < resultLabelCount + 1; i++)
			{
				resultDataLabels.Add
				(
					new ZLabel (screenArea, buttonFont2)
					{			
						Alignment = Alignment.Left | Alignment.VerticalCenter | Alignment.MaintainAspectRatio,
						
						PosTopLeft = new Vector2 (gameBorders[0].X, gameBorders[0].Y + i * sectionHeight),
						PosBotRight = new Vector2 (gameBorders[1].X, gameBorders[0].Y + i * sectionHeight + realHeight),
					}
				);

				AddElement(resultDataLabels[resultDataLabels.Count - 1]);
			}
		}

		/// <summary>
		/// Builds the sixteen table rows: a header row, then fifteen data rows. It also loads the
		/// six score-tier fonts that ShowData and FilterChanged use.
		/// </summary>
		protected virtual void AddLabels()
		{
			commonScoreFont = DordeRel.Graphics.StupidTextureLinker.LoadFont(UIManager.fontsFolder + "upgrademenuscore");
			goldScoreFont = DordeRel.Graphics.StupidTextureLinker.LoadFont(UIManager.fontsFolder + "bonusscoregold");
			stoneScoreFont = DordeRel.Graphics.StupidTextureLinker.LoadFont(UIManager.fontsFolder + "bonusscorestone");
			platinumScoreFont = DordeRel.Graphics.StupidTextureLinker.LoadFont(UIManager.fontsFolder + "bonusscoreplatinum");
			bronzeScoreFont = DordeRel.Graphics.StupidTextureLinker.LoadFont(UIManager.fontsFolder + "bonusscorebronze");
			copperScoreFont = DordeRel.Graphics.StupidTextureLinker.LoadFont(UIManager.fontsFolder + "bonusscorecopper");
			
			// Each entry is the right edge of a column as a fraction of the table width (0.66),
			// and the next column starts 0.01 after it. Example: rank spans 0.02 to 0.0596, and
			// name spans 0.0696 to 0.185.
			float[] widthUV = new float[]
			{
				0.06f, 0.25f, 0.45f, 0.55f, 0.63f, 0.72f, 0.88f
			};
			
			float sectionHeight = (labelBorders[1].Y - labelBorders[0].Y) / (float)(resultCount + 1);
			float realHeight = sectionHeight * labelHeightP;

			for (int i = 0; i < resultCount + 1; i++)
			{
				//top string is the header font.
				int font = 0;
				
				// Row 0 keeps its header captions in the header font, row 1 starts gold, and later
				// rows use the normal font. Update later reassigns fonts for the data rows.
				switch (i)
				{
					case 0: font = floatHeaderTextFont; break;

					case 1: font = goldMenuFont; break;
					
					default: font = buttonFont2; break;
				}

				rankLabels.Add
				(
					new ZLabel(screenArea, font)
					{			
						Alignment = Alignment.Right | Alignment.VerticalCenter | Alignment.MaintainAspectRatio,
						
						PosTopLeft = new Vector2(labelBorders[0].X, labelBorders[0].Y + i * sectionHeight),
						PosBotRight = new Vector2(labelBorders[0].X + (labelBorders[1].X - labelBorders[0].X) * widthUV[0], labelBorders[0].Y + i * sectionHeight + realHeight),
						Text = "rank"
					}
				);

				nameLabels.Add
				(
					new ZLabel(screenArea, font)
					{
						Alignment = Alignment.Right | Alignment.VerticalCenter | Alignment.MaintainAspectRatio,
						
						PosTopLeft = new Vector2(labelBorders[0].X + (labelBorders[1].X - labelBorders[0].X) * widthUV[0] + 0.01f, labelBorders[0].Y + i * sectionHeight),
						PosBotRight = new Vector2(labelBorders[0].X + (labelBorders[1].X - labelBorders[0].X) * widthUV[1], labelBorders[0].Y + i * sectionHeight + realHeight),
						Text = "Player ID"
					}
				);

				// The name column is switched to left alignment after construction; the other
				// columns stay right-aligned.
				nameLabels[nameLabels.Count - 1].Alignment = Alignment.Left | Alignment.VerticalCenter | Alignment.MaintainAspectRatio;

				scoreLabels.Add
				(
					new ZLabel(screenArea, font)
					{
						Alignment = Alignment.Right | Alignment.VerticalCenter | Alignment.MaintainAspectRatio, 
						PosTopLeft = new Vector2(labelBorders[0].X + (labelBorders[1].X - labelBorders[0].X) * widthUV[1] + 0.01f, labelBorders[0].Y + i * sectionHeight),
						PosBotRight = new Vector2(labelBorders[0].X + (labelBorders[1].X - labelBorders[0].X) * widthUV[2], labelBorders[0].Y + i * sectionHeight + realHeight),
						Text = "Score"
					}
				);

				multiplierLabels.Add
				(
					new ZLabel(screenArea, (i == 0) ? floatHeaderTextFont : buttonFont2)
					{
						Alignment = Alignment.Right | Alignment.VerticalCenter | Alignment.MaintainAspectRatio, 
						PosTopLeft = new Vector2(labelBorders[0].X + (labelBorders[1].X - labelBorders[0].X) * widthUV[2] + 0.01f, labelBorders[0].Y + i * sectionHeight),
						PosBotRight = new Vector2(labelBorders[0].X + (labelBorders[1].X - labelBorders[0].X) * widthUV[3], labelBorders[0].Y + i * sectionHeight + realHeight),
						Text = "avg x"
					}
				);

				levelReachedLabels.Add
				(
					new ZLabel(screenArea, (i == 0) ? floatHeaderTextFont : buttonFont2)
					{
						Alignment = Alignment.Right | Alignment.VerticalCenter | Alignment.MaintainAspectRatio, 
						
						PosTopLeft = new Vector2(labelBorders[0].X + (labelBorders[1].X - labelBorders[0].X) * widthUV[3] + 0.01f, labelBorders[0].Y + i * sectionHeight),
						PosBotRight = new Vector2(labelBorders[0].X + (labelBorders[1].X - labelBorders[0].X) * widthUV[4], labelBorders[0].Y + i * sectionHeight + realHeight),
						Text = "Stage"
					}
				);

				shipTypeLabels.Add
				(
					new ZLabel(screenArea, (i == 0) ? floatHeaderTextFont : buttonFont2)
					{
						Alignment = Alignment.Right | Alignment.VerticalCenter | Alignment.MaintainAspectRatio, 
						
						PosTopLeft = new Vector2(labelBorders[0].X + (labelBorders[1].X - labelBorders[0].X) * widthUV[4] + 0.01f, labelBorders[0].Y + i * sectionHeight),
						PosBotRight = new Vector2(labelBorders[0].X + (labelBorders[1].X - labelBorders[0].X) * widthUV[5], labelBorders[0].Y + i * sectionHeight + realHeight),
						Text = "ship"
					}
				);


				difficultyLabels.Add
				(
					new ZLabel(screenArea, (i == 0) ? floatHeaderTextFont : buttonFont2)
					{
						Alignment = Alignment.Right | Alignment.VerticalCenter | Alignment.MaintainAspectRatio,						
						PosTopLeft = new Vector2(labelBorders[0].X + (labelBorders[1].X - labelBorders[0].X) * widthUV[5] + 0.01f, labelBorders[0].Y + i * sectionHeight),
						PosBotRight = new Vector2(labelBorders[0].X + (labelBorders[1].X - labelBorders[0].X) * widthUV[6], labelBorders[0].Y + i * sectionHeight + realHeight),
						Text = "difficulty"
					}
				);

				dateLabels.Add
				(
					new ZLabel(screenArea, (i == 0) ? floatHeaderTextFont : buttonFont2)
					{
						Alignment = Alignment.Right | Alignment.VerticalCenter | Alignment.MaintainAspectRatio, 					
						
						PosTopLeft = new Vector2(labelBorders[0].X + (labelBorders[1].X - labelBorders[0].X) * widthUV[6] + 0.01f, labelBorders[0].Y + i * sectionHeight),
						PosBotRight = new Vector2(labelBorders[1].X, labelBorders[0].Y + i * sectionHeight + realHeight),
						Text = "date"
					}
				);
				
				// Only data rows get a button. Each button spans the full table width behind its
				// row, so button i - 1 belongs to row i.
				if (i > 0)
				{
					resultButton.Add
					(
					new CombinedButton (screenArea, buttonNormal, buttonSelected, buttonSelected)
					{
						PosTopLeft = new Vector2 (labelBorders[0].X,labelBorders[0].Y + i * sectionHeight),
						PosBotRight = new Vector2 (labelBorders[1].X, labelBorders[0].Y + i * sectionHeight + realHeight)
					}
					);

					AddElement (resultButton [resultButton.Count - 1]);
				}

				AddElement(rankLabels[rankLabels.Count - 1]);
				// Indexing by rankLabels.Count works here because every label list grows by one
				// per pass.
				AddElement(nameLabels[rankLabels.Count - 1]);
				AddElement(scoreLabels[scoreLabels.Count - 1]);
				AddElement(multiplierLabels[multiplierLabels.Count - 1]);
				AddElement(levelReachedLabels[levelReachedLabels.Count - 1]);
				AddElement(shipTypeLabels[shipTypeLabels.Count - 1]);
				AddElement(difficultyLabels[difficultyLabels.Count - 1]);
				AddElement(dateLabels[dateLabels.Count - 1]);
			}
		}

		/// <summary>
		/// Splits the filter column into four sections. Board type sits one section above the top,
		/// and mode, difficulty, ship and Back fill the four sections below. The MaxValue settings
		/// give the ranges 0-1, 0-4, 0-4 and 0-9, and FilterChanged later resets the ship range for
		/// each mode.
		/// </summary>
		protected virtual void AddFilterButtons()
		{
			float sectionHeight = (comboBorders[1].Y - comboBorders[0].Y) / 4f;
			float realHeight = sectionHeight * comboBtnHeight;
		
			boardTypeButton = new MainMenuComboButton (screenArea, 
				new Vector2 (comboBorders[0].X, comboBorders[0].Y - sectionHeight),
				new Vector2 (comboBorders[1].X, comboBorders[0].Y - sectionHeight + realHeight),
				buttonNormal, buttonSelected, comboTextureList, buttonFont, buttonActiveFont)
			{
				MaxValue = 1
			};				
			
			gameModeButton = new MainMenuComboButton (screenArea, 
				new Vector2 (comboBorders[0].X, comboBorders[0].Y),
				new Vector2 (comboBorders[1].X, realHeight + comboBorders[0].Y),
				buttonNormal, buttonSelected, comboTextureList, buttonFont, buttonActiveFont)
			{
				MaxValue = 4
			};
			
			difficultyButton = new MainMenuComboButton (screenArea, 
				new Vector2 (comboBorders[0].X, comboBorders[0].Y + sectionHeight * 1),
				new Vector2 (comboBorders[1].X, realHeight + comboBorders[0].Y + sectionHeight * 1),
				buttonNormal, buttonSelected, comboTextureList, buttonFont, buttonActiveFont)
			{
				MaxValue = 4
			};
						
			shipTypeButton = new MainMenuComboButton (screenArea, 
				new Vector2 (comboBorders[0].X, comboBorders[0].Y + sectionHeight * 2),
				new Vector2 (comboBorders[1].X, realHeight + comboBorders[0].Y + sectionHeight * 2),
				buttonNormal, buttonSelected, comboTextureList, buttonFont, buttonActiveFont)
			{
				MaxValue = 9
			};
	
			
			AddElement(boardTypeButton);
			AddElement(gameModeButton);
			AddElement(difficultyButton);
			AddElement(shipTypeButton);

			cancelButton = new MenuTextButton(screenArea,
				new Vector2 (comboBorders[0].X, comboBorders[0].Y + sectionHeight * 3),
				new Vector2 (comboBorders[1].X, realHeight + comboBorders[0].Y + sectionHeight * 3),
				buttonNormal, buttonSelected, buttonPressed, buttonFont, buttonActiveFont, "Back");

			cancelButton.SetClickSound("menucancelsound");
			
			AddElement(cancelButton);
		}
		
		/// <summary>
		/// Leaving this screen only sets MenuPosition to Results; nothing here hides the screen or
		/// clears its state.
		/// </summary>
		protected override void GoBack()
		{
			MenuPosition = Raldevel.Screen.MainMenuPosition.Results;
		}

		/// <summary>
		/// Used only to build the tip name for the Back button.
		/// </summary>
		protected enum NewGameButtonEnum
		{
			Back = 0
		};
	}

	/// <summary>
	/// Orders sizes by width first, then by height. Example: 800×480 sorts before 800×600, and both
	/// sort before 1024×300. The result is zero only when both sizes match.
	/// </summary>
	public class SizeComparer : IComparer<Size>
	{
		public int Compare(Size x, Size y)
		{
			if (x.Width.CompareTo(y.Width) != 0)
			{
				return x.Width.CompareTo(y.Width);
			}
			
			if (x.Height.CompareTo(y.Height) != 0)
			{
				return x.Height.CompareTo(y.Height);
			}
			
			return 0;
		}
	}
}
