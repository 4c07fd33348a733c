/*
 * Builds and updates the in-game HUD: score, power level, experience, progress and multiplier
 * readouts in the side panel, plus the boss bar, game-over text and the timed stage-clear summary
 * inside the play field. The constructor registers the instance as the GUI service, and Initialize
 * then pulls the story, player, sound and medal services, creates every element and pushes initial
 * values. Each element goes through AddOutsideElement or AddGameElement, which records which
 * rectangle it is drawn in so that GameWindowResized can retarget it. Update compares live
 * story-service values with cached last values and redraws only what changed. Once a stage is
 * cleared it also drives UpdateLevelClearUI, whose behaviour is keyed to the seconds accumulated
 * since the clear.
 */
#region Using Statements

using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using DordeRel.GUI;
using Alignment = DordeRel.GUI.Alignment;
using Raldevel.Level;
using Raldevel.Player;
using Raldevel.Story;
using Raldevel.Result;
using DordeRel.Audio;
using DordeRel.Graphics;
using DordeRel.Common;
#endregion

namespace Raldevel.Gui
{
	public class GuiManager : UIManager, IGUIService
	{
		/// <summary>
		/// Height factor for the scoreboard and score label; Initialize lowers it to 0.9 in arcade
		/// mode.
		/// </summary>
		private float scoreboardSize = 1.0f;
		private ZuperLabel fpsLabel;
		private Background sideBar;
		private Background scoreBoardBack;
		private ZuperLabel currentScore;
		private ZuperLabel currentShipPoints;

		private ZBar experienceBar;
		private ZBar multiplierBar;

		public ZLabel levelCleared { get; private set; }
		private ZuperLabel scoreMultiplierText;
		private ZuperLabel levelTime;

		protected ZLabel difficulty;
		protected ZLabel gameModeLabel;

		private ZuperLabel multiplierLabel;
		private ZuperLabel hitLabel;
		private ZuperLabel hitAverageLabel;
		private ZuperLabel maxLabel;
		private ZuperLabel maxAverageLabel;
		private ZuperLabel repairLabel;
		private ZuperLabel repairBonusLabel;
		public ZLabel gameOver { get; private set; }
		private ZLabel newSecondaryWeapon;
		public ZBar BossHealth { get; private set; }
		/// <summary>
		/// Strength of the most recent boss-bar update; SetBossHealth only overwrites the bar when
		/// a stronger change arrives, and Update decays this value toward zero every frame.
		/// </summary>
		private float bossHealthPower = 0;

		private IRaldevelStoryManagerService storyService;
		protected IRaldevelPlayerService playerService;
		protected ISoundService soundService;

		/// <summary>
		/// Both rectangles are kept with the game area's origin as (0,0): the game area sits at 0,0
		/// and the UI area is offset by the game area's position.
		/// </summary>
		protected Rectangle gameAreaStore;
		protected Rectangle screenAreaStore;
		
		/// <summary>
		/// Handles returned by RegisterSounds for soundNames; the code indexes this array by
		/// position in soundNames, so reordering the names changes which sound each index plays.
		/// </summary>
		int[] sounds;
		/// <summary>
		/// Step counter for the stage-clear jingle; it starts at 1 and advances once each time
		/// another 0.4 s has passed, stopping at 7.
		/// </summary>
		private int endSoundsPlayed = 1;
		readonly string[] soundNames = new string[]{
			"endscore",
			"stoneend",
			"copperend",
			"bronzegong",
			"goldend",
			"platinumend"};
		int secondaryWeaponSound;

		/// <summary>
		/// Seconds since the stage was cleared, summed from frame times in UpdateLevelClearUI;
		/// every reveal, bonus and sound threshold is compared with it.
		/// </summary>
		private float totalAfterClearTime = 0;
		/// <summary>
		/// Elements drawn inside the game area; GameWindowResized hands them the new gameAreaStore.
		/// </summary>
		private readonly List<Element> gameAreaList = new List<Element>();
		/// <summary>
		/// Elements drawn in the surrounding UI area; GameWindowResized hands them the new
		/// screenAreaStore.
		/// </summary>
		private readonly List<Element> outsideAreaList = new List<Element>();

		protected int rocketFont;
		protected int commonScoreFont;
		private int goldScoreFont;
		private int stoneScoreFont;
		private int platinumScoreFont;
		private int copperScoreFont;
		private int bronzeScoreFont;
		protected int headerFont;
		private int textFont;
		private int tipsFont;

		/// <summary>
		/// Repair ticks left in the survival stage-clear sequence; 15 ticks of roughly 1 % hull
		/// each, shown as a percentage.
		/// </summary>
		private int repair = 15;
		/// <summary>
		/// Total score awarded by repair ticks on full hull; repairBonusLabel shows this value.
		/// </summary>
		private int repairBonus;
		/// <summary>
		/// Number of repair ticks already applied; it spaces the ticks 0.1 s apart after the 3.2 s
		/// mark.
		/// </summary>
		private int repairTicks;
		/// <summary>
		/// Set when ship 0 has full hull before the first repair tick, so a gold bonus font and a
		/// sound are given once all repair ticks are used up.
		/// </summary>
		private bool repairMaxBonus;
		/// <summary>
		/// Ensures the new-weapon text and sound are produced only once per clear.
		/// </summary>
		private bool secondaryHandled;

		protected LevelProgressTracker levelProgressTracker;
		ZBar progressBar;

		IMedalManagerService medals;

		/// <summary>
		/// Constructor
		/// </summary>
		public GuiManager(SpriteBatch spriteBatch, ContentManager content,
			Rectangle gameArea, Rectangle screenArea)
			: base(spriteBatch, content, true)
		{
			// Offsets the UI rectangle by the game area's position, so both rectangles share the
			// game area's top-left as origin; e.g. game area at (300,0) and UI at (0,0) gives a UI
			// X of -300.
			screenAreaStore = screenArea;
			screenAreaStore.X -= gameArea.X;
			screenAreaStore.Y -= gameArea.Y;
			gameAreaStore = gameArea;
			gameAreaStore.X = 0;
			gameAreaStore.Y = 0;

			// Registered here rather than in Initialize, so the service exists as soon as the
			// object is built; Dispose removes it.
			Z.Services.AddService(typeof(IGUIService), this);
		}

		/// <summary>
		/// Must run after the medal, sound, story and player services are registered, because their
		/// results are used right away (soundService at once, the others through the
		/// UpdateScore/UpdateMultiplier calls at the end).
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();
			medals = Z.Services.GetService(typeof(IMedalManagerService)) as IMedalManagerService;
			soundService = Z.Services.GetService(typeof(ISoundService)) as ISoundService;
			storyService = Z.Services.GetService(typeof(IRaldevelStoryManagerService)) as IRaldevelStoryManagerService;
			playerService = Z.Services.GetService(typeof(IRaldevelPlayerService)) as IRaldevelPlayerService;

			sounds = soundService.RegisterSounds(soundNames);
			secondaryWeaponSound = soundService.RegisterImportantSounds("medalsound");

			levelProgressTracker = new LevelProgressTracker();

			tipsFont = StupidTextureLinker.LoadFont(UIManager.fontsFolder + "description-font");
			textFont = StupidTextureLinker.LoadFont(UIManager.fontsFolder + "upgrademenufont");
			rocketFont = StupidTextureLinker.LoadFont(UIManager.fontsFolder + "rocketsfont");
			commonScoreFont = StupidTextureLinker.LoadFont(UIManager.fontsFolder + "upgrademenuscore");
			goldScoreFont = StupidTextureLinker.LoadFont(UIManager.fontsFolder + "bonusscoregold");
			stoneScoreFont = StupidTextureLinker.LoadFont(UIManager.fontsFolder + "bonusscorestone");
			platinumScoreFont = StupidTextureLinker.LoadFont(UIManager.fontsFolder + "bonusscoreplatinum");
			bronzeScoreFont = StupidTextureLinker.LoadFont(UIManager.fontsFolder + "bonusscorebronze");
			copperScoreFont = StupidTextureLinker.LoadFont(UIManager.fontsFolder + "bonusscorecopper");
			headerFont = StupidTextureLinker.LoadFont(UIManager.fontsFolder + "MainMenuHeader");
			int numberFont = StupidTextureLinker.LoadFont(UIManager.fontsFolder + "scoreboardtest");

			// Aspect-ratio-based margin that pushes the scoreboard left as the UI area gets wider.
			// For example, a 400×1000 area gives 0.4 − 0.24 = 0.16, so the right edge is 0.95 −
			// 0.16 = 0.79 and the bottom is 0.08 + (0.06 + 0.016) × 1 = 0.156. Any ratio at or
			// below 0.24 gives a margin of 0.
			var screendif = (float)screenAreaStore.Width / (float)screenAreaStore.Height - 0.24f;

			var margin = Math.Max(screendif, 0) * 1f;

			string scoreBoardTexture;
			// Arcade mode uses a shorter scoreboard and a different texture, and it has no
			// experience bar.
			if (GameData.GetData.IsArcade())
			{
				scoreboardSize = 0.9f;
				scoreBoardTexture = "emptyscoreboardarcade";
			}
			else
				scoreBoardTexture = "emptyscoreboard";

			fpsLabel = new ZuperLabel(screenAreaStore, numberFont)
			{
				PosTopLeft = new Vector2(0.05f, 0.97f),
				PosBotRight = new Vector2(0.95f, 1.01f),
				Alignment = Alignment.HorizontalCenter | Alignment.VerticalCenter | Alignment.MaintainAspectRatio
			};

			// The score label and its backdrop use identical coordinates so the number sits on the
			// board; GameWindowResized recomputes both with the same formula.
			currentScore = new ZuperLabel(screenAreaStore, numberFont)
			{
				PosTopLeft = new Vector2(0f, 0.08f),
				PosBotRight = new Vector2(0.95f - margin, 0.08f + (0.06f + margin / 10) * scoreboardSize),
				Alignment = Alignment.Right | Alignment.VerticalCenter | Alignment.MaintainAspectRatio
			};

			scoreBoardBack = new Background(screenAreaStore, StupidTextureLinker.LoadTexture(scoreBoardTexture, TextureType.Sprite))
			{
				PosTopLeft = new Vector2(0f, 0.08f),
				PosBotRight = new Vector2(0.95f - margin, 0.08f + (0.06f + margin / 10) * scoreboardSize),
				Alignment = Alignment.Right | Alignment.VerticalCenter | Alignment.MaintainAspectRatio
			};

			if (GameData.GetData.IsArcade())
			{
				// Arcade gets a taller ship-points label, because it shows two text lines and
				// there is no experience bar below it.
				currentShipPoints = new ZuperLabel(screenAreaStore, textFont)
				{
					PosTopLeft = new Vector2(0.1f, 0.15f),
					PosBotRight = new Vector2(0.98f, 0.22f),
					Alignment = Alignment.Left | Alignment.VerticalCenter | Alignment.MaintainAspectRatio
				};
			}
			else
			{
				currentShipPoints = new ZuperLabel(screenAreaStore, textFont)
				{
					PosTopLeft = new Vector2(0.1f, 0.15f),
					PosBotRight = new Vector2(0.98f, 0.20f),
					Alignment = Alignment.Left | Alignment.VerticalCenter | Alignment.MaintainAspectRatio
				};

				// Created only outside arcade mode; in arcade this field stays null, and only the
				// non-arcade branch of UpdateScore touches it.
				experienceBar = new ZBar(screenAreaStore,
					content.Load<Texture2D>(spriteFolder + "volumeGradientFull"),
					content.Load<Texture2D>(spriteFolder + "volumeGradientEmpty"))
				{
					MaxValue = DataModifier.GetRequiredExperience(GameData.GetData.ShipIndex[0]),
					PosTopLeft = new Vector2(0.1f, 0.2f),
					PosBotRight = new Vector2(0.75f, 0.22f)
				};
			}

			// Hidden at first; Update shows it only while the story service reports a positive
			// extra multiplier.
			multiplierBar = new ZBar(gameAreaStore,
				content.Load<Texture2D>(spriteFolder + "RocketFull"),
				content.Load<Texture2D>(spriteFolder + "RocketEmpty"))
			{
				MaxValue = 1.0f,
				PosTopLeft = new Vector2(0.85f, 0.08f),
				PosBotRight = new Vector2(0.98f, 0.105f),
				Visible = false
			};

			levelTime = new ZuperLabel(screenAreaStore, textFont)
			{
				PosTopLeft = new Vector2(0.1f, 0.245f),
				PosBotRight = new Vector2(0.97f, 0.2725f),
				Alignment = Alignment.Left | Alignment.VerticalCenter | Alignment.MaintainAspectRatio
			};

			progressBar = new ZBar(screenAreaStore,
				content.Load<Texture2D>(spriteFolder + "volumeGradientFull"),
				content.Load<Texture2D>(spriteFolder + "volumeGradientEmpty"))
			{
				MaxValue = 1.0f,
				PosTopLeft = new Vector2(0.1f, 0.2725f),
				PosBotRight = new Vector2(0.75f, 0.285f),
			};

			scoreMultiplierText = new ZuperLabel(gameAreaStore, StupidTextureLinker.LoadFont(UIManager.fontsFolder + "counter"))
			{
				PosTopLeft = new Vector2(0.5f, 0),
				PosBotRight = new Vector2(0.98f, 0.05f),
				Alignment = Alignment.Right | Alignment.VerticalFill | Alignment.MaintainAspectRatio
			};

			difficulty = new ZLabel(screenAreaStore, headerFont)
			{
				PosTopLeft = new Vector2(0.2f, 0.01f),
				PosBotRight = new Vector2(0.8f, 0.06f),
				Alignment = Alignment.HorizontalCenter | Alignment.VerticalCenter | Alignment.MaintainAspectRatio
			};
			// Difficulty and game-mode texts are set once here and are not refreshed later.
			difficulty.Text = GameData.GetDifficulty().ToUpper();

			gameModeLabel = new ZLabel(screenAreaStore, textFont)
			{
				PosTopLeft = new Vector2(0.2f, 0.061f),
				PosBotRight = new Vector2(0.8f, 0.085f),
				Alignment = Alignment.HorizontalCenter | Alignment.VerticalCenter | Alignment.MaintainAspectRatio
			};
			gameModeLabel.Text = TurnGameModeToText();

			sideBar = new Background(screenAreaStore,
				StupidTextureLinker.LoadTexture("sidepanel", TextureType.Sprite))
			{
				PosTopLeft = new Vector2(0f, 0f),
				PosBotRight = new Vector2(1f, 1f),
				Alignment = Alignment.VerticalFillHCenter
			};


			// Hidden until the first SetBossHealth call.
			BossHealth = new ZBar(gameAreaStore,
				content.Load<Texture2D>(spriteFolder + "HullGradient"),
				content.Load<Texture2D>(spriteFolder + "ShieldGradientEmpty"))
			{
				MaxValue = 1f,
				PosTopLeft = new Vector2(0.2f, 0.02f),
				PosBotRight = new Vector2(0.75f, 0.05f),
				Visible = false
			};

			gameOver = new ZLabel(gameAreaStore, headerFont)
			{
				PosTopLeft = new Vector2(0.5f, 0.265f),
				PosBotRight = new Vector2(0.5f, 0.335f),
				Alignment = Alignment.VerticalFillHCenter
			};

			newSecondaryWeapon = new ZLabel(gameAreaStore, goldScoreFont)
			{
				PosTopLeft = new Vector2(0.5f, 0.465f),
				PosBotRight = new Vector2(0.5f, 0.535f),
				Alignment = Alignment.VerticalFillHCenter
			};

			// Registration order is the order passed to AddElement, starting with the FPS label,
			// side panel and scoreboard backdrop.
			AddOutsideElement(fpsLabel);
			AddOutsideElement(sideBar);
			AddOutsideElement(scoreBoardBack);
			AddOutsideElement(difficulty);
			AddOutsideElement(gameModeLabel);
			AddOutsideElement(currentScore);

			AddOutsideElement(currentShipPoints);

			// Matches the conditional creation above, so the resize loop never receives a null
			// experience bar.
			if (!GameData.GetData.IsArcade())
				AddOutsideElement(experienceBar);

			AddOutsideElement(levelTime);
			AddOutsideElement(progressBar);

			AddGameElement(scoreMultiplierText);
			AddGameElement(multiplierBar);
			AddGameElement(BossHealth);
			AddGameElement(gameOver);
			AddGameElement(newSecondaryWeapon);

			AddClearLabels();

			// Initial calls that fill the labels and seed lastScore, lastMultiplier and
			// lastPercentage, which Update compares against.
			UpdateScore(GameData.GetData.IsArcade());

			UpdateMultiplier(GameData.GetData.IsArcade());

			UpdateProgress(0);

		}

		/// <summary>
		/// Returns an empty string when NextLevelIndex is below 1. Story mode always returns plain
		/// "Story mode", even if the ScoreAttack flag is set. Arcade and survival get the "Score
		/// attack " prefix when that flag is present, e.g. "Score attack Arcade".
		/// </summary>
		private static string TurnGameModeToText()
		{
			if (GameData.GetData.NextLevelIndex < 1)
				return "";

			string result;
			if (GameData.GetData.IsArcade())
				result = "Arcade";
			else if (GameData.GetData.IfSurvivalShips())
				result = "Survival";
			else
				return "Story mode";
			if ((GameData.GetData.GameMode & GameModeEnum.ScoreAttack) == GameModeEnum.ScoreAttack)
				return "Score attack " + result;
			return result;
		}

		/// <summary>
		/// The first call shows the bar and takes the value whatever its power. After that, a value
		/// is accepted only if changePower exceeds the decaying bossHealthPower, so weaker updates
		/// are ignored until the stored power has decayed below them.
		/// </summary>
		public void SetBossHealth(float changePower, float value)
		{
			if (!BossHealth.Visible)
			{
				BossHealth.Value = value;
				BossHealth.Visible = true;
			}
			if (changePower > bossHealthPower)
			{
				bossHealthPower = changePower;
				BossHealth.Value = value;
			}
		}

		/// <summary>
		/// Rebuilds the text each call as a fixed prefix followed by the appended number.
		/// </summary>
		public void UpdateFps(float fps)
		{
			fpsLabel.ReplaceText("FPS: ");
			fpsLabel.Append(fps);
		}

		public void HideFps()
		{
			fpsLabel.ReplaceText(string.Empty);
		}

		/// <summary>
		/// Summary rows are spaced 0.07 apart starting from 0.22; row n spans 0.22 + 0.07n to 0.275
		/// + 0.07n. For example, row 1 (hits) spans 0.29–0.345, and the multiplier row at 5.5
		/// starts at 0.605. The average rows are indented to x 0.34. All start hidden and
		/// UpdateLevelClearUI reveals them.
		/// </summary>
		private void AddClearLabels()
		{
			float margin = 0.07f;
			float firstTop = 0.22f;
			float firstBot = 0.275f;
			float xCoordinate = 0.30f;
			float xCoordinate2 = 0.34f;
			levelCleared = new ZLabel(gameAreaStore, textFont)
			{
				PosTopLeft = new Vector2(0.5f, 0.065f),
				PosBotRight = new Vector2(0.5f, 0.150f),
				Alignment = Alignment.VerticalFillHCenter,
				Visible = false
			};
			hitLabel = new ZuperLabel(gameAreaStore, tipsFont)
			{
				PosTopLeft = new Vector2(xCoordinate, firstTop + margin * 1),
				PosBotRight = new Vector2(0.50f, firstBot + margin * 1),
				Alignment = Alignment.Left | Alignment.VerticalFill,
				Visible = false
			};
			hitAverageLabel = new ZuperLabel(gameAreaStore, tipsFont)
			{
				PosTopLeft = new Vector2(xCoordinate2, firstTop + margin * 2),
				PosBotRight = new Vector2(xCoordinate2, firstBot + margin * 2),
				Alignment = Alignment.Left | Alignment.VerticalFill,
				Visible = false
			};
			maxLabel = new ZuperLabel(gameAreaStore, tipsFont)
			{
				PosTopLeft = new Vector2(xCoordinate, firstTop + margin * 3),
				PosBotRight = new Vector2(0.50f, firstBot + margin * 3),
				Alignment = Alignment.Left | Alignment.VerticalFill,
				Visible = false
			};
			maxAverageLabel = new ZuperLabel(gameAreaStore, tipsFont)
			{
				PosTopLeft = new Vector2(xCoordinate2, firstTop + margin * 4),
				PosBotRight = new Vector2(xCoordinate2, firstBot + margin * 4),
				Alignment = Alignment.Left | Alignment.VerticalFill,
				Visible = false
			};
			multiplierLabel = new ZuperLabel(gameAreaStore, commonScoreFont)
			{
				PosTopLeft = new Vector2(xCoordinate, firstTop + margin * 5.5f),
				PosBotRight = new Vector2(0.50f, firstBot + margin * 5.6f),
				Alignment = Alignment.Left | Alignment.VerticalFill,
				Visible = false
			};
			repairLabel = new ZuperLabel(gameAreaStore, bronzeScoreFont)
			{
				PosTopLeft = new Vector2(xCoordinate, firstTop + margin * 6.5f),
				PosBotRight = new Vector2(0.50f, firstBot + margin * 6.6f),
				Alignment = Alignment.Left | Alignment.VerticalFill,
				Visible = false
			};
			repairBonusLabel = new ZuperLabel(gameAreaStore, commonScoreFont)
			{
				PosTopLeft = new Vector2(xCoordinate + 0.30f, firstTop + margin * 6.5f),
				PosBotRight = new Vector2(0.8f, firstBot + margin * 6.6f),
				Alignment = Alignment.Left | Alignment.VerticalFill,
				Visible = false
			};
			AddGameElement(levelCleared);

			AddGameElement(multiplierLabel);
			AddGameElement(hitLabel);
			AddGameElement(hitAverageLabel);
			AddGameElement(maxLabel);
			AddGameElement(maxAverageLabel);

			AddGameElement(repairLabel);
			AddGameElement(repairBonusLabel);
		}

		/// <summary>
		/// Game elements must be added through this method, not AddElement directly, or a resize
		/// will not move them to the new game area.
		/// </summary>
		protected void AddGameElement(Element element)
		{
			AddElement(element);
			gameAreaList.Add(element);
		}

		/// <summary>
		/// Outside elements must be added through this method so a resize moves them to the new UI
		/// area.
		/// </summary>
		protected void AddOutsideElement(Element element)
		{
			AddElement(element);
			outsideAreaList.Add(element);
		}

		/// <summary>
		/// This method simply ensures that the GUI is occupying certain parts of the UI/game area.
		/// </summary>
		public virtual void GameWindowResized(Rectangle uiArea, Rectangle gameArea)
		{
			// The combined screen area is the union of both rectangles, then moved to origin (0,0)
			// like the other two.
			this.screenArea = Rectangle.Union(uiArea, gameArea);
			this.screenAreaStore = uiArea;
			screenAreaStore.X -= gameArea.X;
			screenAreaStore.Y -= gameArea.Y;
			this.gameAreaStore = gameArea;
			this.gameAreaStore.X = 0;
			this.gameAreaStore.Y = 0;
			this.screenArea.X = 0;
			this.screenArea.Y = 0;

			// Same margin formula as Initialize; the two must stay in step or the scoreboard will
			// jump after a resize.
			var screendif = (float)screenAreaStore.Width / (float)screenAreaStore.Height - 0.24f;
			var margin = Math.Max(screendif, 0) * 1f;

			currentScore.PosBotRight = new Vector2(0.95f - margin, 0.08f + (0.06f + margin / 10) * scoreboardSize);
			scoreBoardBack.PosBotRight = new Vector2(0.95f - margin, 0.08f + (0.06f + margin / 10) * scoreboardSize);

			foreach (Element element in outsideAreaList)
			{
				element.SetDrawArea(screenAreaStore);
			}

			foreach (Element element in gameAreaList)
			{
				element.SetDrawArea(gameAreaStore);
			}
		}

		public override void Dispose()
		{
			Z.Services.RemoveService(typeof(IGUIService));
		}

		public void HideGameOver()
		{
			gameOver.Visible = false;
		}

		public override void Draw(GameTime gameTime, Camera cam)
		{

			base.Draw(gameTime, cam);

		}

		public override void Update(ZGameTime zTime)
		{
			// Decays the boss-change power by 4× per second proportionally plus 1000 per second
			// flat, and clamps it at 0. For example, with F = 0.016 a power of 5000 becomes 5000 ×
			// 0.936 − 16 = 4664.
			bossHealthPower = Math.Max(bossHealthPower * (1 - zTime.F * 4) - 1000 * zTime.F, 0);

			if (GameData.GetData.IsArcade())
			{
				// Arcade compares the raw multiplier, so any change redraws it.
				if (storyService.TotalScore != lastScore)
					UpdateScore(true);

				if (storyService.ScoreMultiplier != lastMultiplier)
					UpdateMultiplier(true);
			}
			else
			{
				if (storyService.TotalScore != lastScore)
					UpdateScore(false);

				// Outside arcade the multiplier is compared rounded to two decimals, matching the
				// rounded value UpdateMultiplier caches, so changes under 0.005 do not trigger a
				// redraw.
				if (Math.Round(storyService.ScoreMultiplier, 2) != lastMultiplier)
					UpdateMultiplier(false);
			}

			if (storyService.ExtraMultiplier > 0)
			{
				multiplierBar.MaxValue = 1.0f;
				// Shows the remaining extra multiplier as a fraction of the last one granted, e.g.
				// 3 of 6 gives a half-full bar.
				multiplierBar.Value = storyService.ExtraMultiplier / storyService.LastExtraMultiplier;
				multiplierBar.Visible = true;
			}
			else
				multiplierBar.Visible = false;

			double progressPercentage = 0;
			// Progress is rounded to two decimals before comparing, so the label redraws only in
			// whole-percent steps.
			levelProgressTracker.CalculateProgress(zTime, BossHealth.Value,out progressPercentage);
			progressPercentage = Math.Round(progressPercentage, 2);
			if (lastPercentage != progressPercentage)
				UpdateProgress(progressPercentage);

			// Runs on every frame while the stage counts as cleared, which is what advances
			// totalAfterClearTime.
			if (storyService.StageCleared)
			{
				UpdateLevelClearUI(zTime);
			}
		}

		long lastScore = 0;

		/// <summary>
		/// Caches the total score first so Update stops calling this method until the score moves
		/// again.
		/// </summary>
		private void UpdateScore(bool arcade)
		{
			lastScore = storyService.TotalScore;
			if (arcade)
			{
				// ShipIndex is zero-based and displayed plus one; index 7 or above shows MAX.
				if (GameData.GetData.ShipIndex[0] >= 7)
					currentShipPoints.ReplaceText("Power Level MAX");
				else
				{
					currentShipPoints.ReplaceText("Power Level ");
					currentShipPoints.Append(GameData.GetData.ShipIndex[0] + 1);
				}


				long nextExtend = DataModifier.NextExtend(storyService.TotalScore);
				currentShipPoints.Append(" \n Extend at ");
				// A non-positive next-extend value is shown as "-".
				if (nextExtend <= 0)
					currentShipPoints.Append("-");
				else
					currentShipPoints.Append(nextExtend);
			}
			else
			{
				currentShipPoints.ReplaceText("Power Level ");
				currentShipPoints.Append(GameData.GetData.ShipIndex[0] + 1);
				currentShipPoints.Append(" \n");
				// The text shows points and the requirement, both scaled by DifficultyMultiplier,
				// while the bar uses unscaled values, so the fill ratio is the same. For example,
				// 500 of 1000 with a multiplier of 1.5 reads "750/1500" and the bar is half full.
				currentShipPoints.Append((long)(storyService.Points * DataModifier.DifficultyMultiplier));
				currentShipPoints.Append("/");
				currentShipPoints.Append((int)Math.Round(DataModifier.GetRequiredExperience(GameData.GetData.ShipIndex[0]) * DataModifier.DifficultyMultiplier));

				experienceBar.MaxValue = DataModifier.GetRequiredExperience(GameData.GetData.ShipIndex[0]);
				experienceBar.Value = storyService.Points;
			}

			currentScore.ReplaceText(storyService.TotalScore);
		}

		double lastMultiplier = 0;

		/// <summary>
		/// Picks one font tier by ordered thresholds: above 5.00001 platinum, above 3.995 gold, up
		/// to 1.495 stone, up to 1.995 copper, up to 2.495 bronze, otherwise (up to 3.995) common.
		/// For example, 2.3 gets bronze. Arcade shows ScoreMultiplier but chooses the font from
		/// ExplosionMultiplier.
		/// </summary>
		private void UpdateMultiplier(bool arcade)
		{
			float explosionMultiplier;
			if (arcade)
			{
				lastMultiplier = storyService.ScoreMultiplier;

				scoreMultiplierText.ReplaceMultiplier(lastMultiplier);

				explosionMultiplier = storyService.ExplosionMultiplier;
				if (explosionMultiplier > 5.00001f)
					scoreMultiplierText.SpriteFont = platinumScoreFont;
				else if (explosionMultiplier > 3.994999f + 0.000001f)
					scoreMultiplierText.SpriteFont = goldScoreFont;
				else if (explosionMultiplier <= 1.494999f + 0.000001f)
					scoreMultiplierText.SpriteFont = stoneScoreFont;
				else if (explosionMultiplier <= 1.994999f + 0.000001f)
					scoreMultiplierText.SpriteFont = copperScoreFont;
				else if (explosionMultiplier <= 2.494999f + 0.000001f)
					scoreMultiplierText.SpriteFont = bronzeScoreFont;
				else if (explosionMultiplier <= 3.994999f + 0.000001f)
					scoreMultiplierText.SpriteFont = commonScoreFont;

			}
			else
			{
				// Outside arcade the cached value is rounded to two decimals, matching the
				// comparison in Update.
				lastMultiplier = Math.Round(storyService.ScoreMultiplier, 2);

				// The words use the raw multiplier while the font below uses the rounded one.
				if (storyService.ScoreMultiplier > 5.00001f)
					scoreMultiplierText.ReplaceText("BREAK!");
				else if (storyService.ScoreMultiplier > 3.994999f + 0.000001f)
					scoreMultiplierText.ReplaceText("MAX!");
				else
					scoreMultiplierText.ReplaceMultiplier(lastMultiplier);

				if (lastMultiplier > 5.00001f)
					scoreMultiplierText.SpriteFont = platinumScoreFont;
				else if (lastMultiplier > 3.994999f + 0.000001f)
					scoreMultiplierText.SpriteFont = goldScoreFont;
				else if (lastMultiplier <= 1.494999f + 0.000001f)
					scoreMultiplierText.SpriteFont = stoneScoreFont;
				else if (lastMultiplier <= 1.994999f + 0.000001f)
					scoreMultiplierText.SpriteFont = copperScoreFont;
				else if (lastMultiplier <= 2.494999f + 0.000001f)
					scoreMultiplierText.SpriteFont = bronzeScoreFont;
				else if (lastMultiplier <= 3.994999f + 0.000001f)
					scoreMultiplierText.SpriteFont = commonScoreFont;
			}

			// The label's height grows with the fourth root of twice the explosion multiplier: 1
			// gives 2^0.25 / 22 ≈ 0.054, and 8 gives 16^0.25 / 22 ≈ 0.091.
			float len = ((float)Math.Pow(storyService.ExplosionMultiplier * 2f, 1f / 4f)) / 22f;
			scoreMultiplierText.PosBotRight = new Vector2(0.98f, len);
		}

		double lastPercentage = 0;

		/// <summary>
		/// The percentage is a 0–1 fraction, truncated to a whole number for display (0.5 shows
		/// "50%"), and passed unchanged to the bar.
		/// </summary>
		private void UpdateProgress(double percentage)
		{
			lastPercentage = percentage;

			levelTime.ReplaceText("Progress: ");
			levelTime.Append((long)(percentage * 100));
			levelTime.Append("%");
			progressBar.Value = (float)percentage;
		}

		/// <summary>
		/// Staged summary driven by seconds since the clear: rows appear at 0.4, 0.8, 1.2 and 1.6
		/// s, and the multiplier row from 2.4 s. After 3.2 s the code runs exactly one of three
		/// branches: the arcade no-miss bonus, the new-weapon screen after 6.4 s, or the survival
		/// repair ticks. The jingle steps and the stat text are refreshed on every call.
		/// </summary>
		private void UpdateLevelClearUI(ZGameTime zTime)
		{
			totalAfterClearTime += zTime.F;

			levelCleared.Visible = true;

			if (totalAfterClearTime > 0.4f)
			{
				hitLabel.Visible = true;
			}
			if (totalAfterClearTime > 0.8f)
			{
				hitAverageLabel.Visible = true;
			}
			if (totalAfterClearTime > 1.2f)
			{
				maxLabel.Visible = true;
			}
			if (totalAfterClearTime > 1.6f)
			{
				maxAverageLabel.Visible = true;
			}
			// This block runs on every call once 2.4 s have passed, including the font choice, the
			// AddLevelScore call and the EndMultiplier call.
			if (totalAfterClearTime > 2.4f)
			{
				var avgMulti = storyService.MultiplierAverage;
				bool arcade = GameData.GetData.IsArcade();

				if (arcade)
				{
					// In arcade, the value used for the tier drops by 10 plus item value / 65000,
					// capped at 99.99 and rounded to two places. For example, an item value of
					// 130000 subtracts 12. On the first level the code subtracts a flat 10.
					if (GameData.GetData.NextLevelIndex > 0)
						avgMulti -= (float)Math.Round(Math.Min(10 + GameData.GetData.ItemValue / 65000d, 99.99f) + 0.00001, 2);
					else
						avgMulti -= 10;
				}

				// Tier checks run from best to worst; the first match sets the font, and stone is
				// the fallback.
				if (DataModifier.PlatinumEnd(avgMulti, arcade, GameData.GetData.NextLevelIndex))
					multiplierLabel.SpriteFont = platinumScoreFont;
				else if (DataModifier.GoldEnd(avgMulti, arcade, GameData.GetData.NextLevelIndex))
					multiplierLabel.SpriteFont = goldScoreFont;
				else if (DataModifier.BlueEnd(avgMulti, arcade, GameData.GetData.NextLevelIndex))
					multiplierLabel.SpriteFont = commonScoreFont;
				else if (DataModifier.BronzeEnd(avgMulti, arcade, GameData.GetData.NextLevelIndex))
					multiplierLabel.SpriteFont = bronzeScoreFont;
				else if (DataModifier.CopperEnd(avgMulti, arcade, GameData.GetData.NextLevelIndex))
					multiplierLabel.SpriteFont = copperScoreFont;
				else
					multiplierLabel.SpriteFont = stoneScoreFont;

				multiplierLabel.Visible = true;

				GameData.GetData.Results.AddLevelScore(GameData.GetData.NextLevelIndex, 1, storyService.RepairScore, GameData.GetData.Difficulty, storyService.MultiplierAverage);

				medals.EndMultiplier(storyService.MultiplierAverage);
			}
			// In arcade, once 3.2 s have passed this branch always matches, so the weapon and
			// repair branches below are not reached in arcade.
			if (GameData.GetData.IsArcade() && totalAfterClearTime > 3.2f)
			{
				if (storyService.NoMiss)
				{
					// The flag is cleared before the bonus is added, so the no-miss bonus is
					// granted only once.
					storyService.NoMiss = false;

					int bonus = (int)DataModifier.NoMissBonus;
					storyService.TotalScore += bonus;
					storyService.RepairScore += bonus;
					GameData.GetData.AddRepairBonus(1);

					medals.ConvertCheck();
					repairLabel.Visible = true;
					if (repairBonus > 0)
						repairBonusLabel.Visible = true;
					repairLabel.SpriteFont = goldScoreFont;

					repairLabel.ReplaceText("No damage taken: ");
					repairLabel.Append(bonus);
					soundService.PlaySound(sounds[4], 0.61749995f, 0.0f);
				}
			}
			else if (totalAfterClearTime > 6.4f && NewSecondaryWeaponStage())
			{
				multiplierLabel.Visible = false;
				hitLabel.Visible = false;
				hitAverageLabel.Visible = false;
				maxLabel.Visible = false;
				maxAverageLabel.Visible = false;
				repairLabel.Visible = false;
				repairBonusLabel.Visible = false;

				if (!secondaryHandled)
				{
					newSecondaryWeapon.Text = "You receive: ";
					// The cases match the stage indices accepted by NewSecondaryWeaponStage.
					switch (GameData.GetData.NextLevelIndex)
					{
						case 3:
							newSecondaryWeapon.Text += "Swarm missiles";
							break;
						case 7:
							newSecondaryWeapon.Text += "Bomb";
							break;
						case 11:
							newSecondaryWeapon.Text += "Homing missiles";
							break;
						case 14:
							newSecondaryWeapon.Text += "Railgun";
							break;
					}
					soundService.PlayImportantSound(secondaryWeaponSound, 0.5f, 0);
					secondaryHandled = true;
				}
			}
			else if ((GameData.GetData.GameMode & GameModeEnum.Survival) == GameModeEnum.Survival && totalAfterClearTime > 3.2f && GameData.GetData.NextLevelIndex < 18)//risky in laste stages
			{
				// Checked each call, but only while no tick has been spent (repair still 15) can
				// it set the full-hull bonus flag.
				if ((playerService.Ships[0].HitPoints >= playerService.Ships[0].MaxHitPoints) && repair == 15)
					repairMaxBonus = true;
				// At most one tick per call, spaced 0.1 s apart after 3.2 s; 15 ticks finish
				// around 4.7 s if frames are short enough.
				if (repair > 0 && totalAfterClearTime - 3.2f > repairTicks * 0.1f)
				{
					if (GameData.GetData.Coop)
					{
						// In co-op, both ships are compared with ship 0's maximum hull, and the
						// bonus is paid only when both are full.
						if (playerService.Ships[0].HitPoints >= playerService.Ships[0].MaxHitPoints - 0.01f
							&& playerService.Ships[1].HitPoints >= playerService.Ships[0].MaxHitPoints - 0.01f)
						{
							soundService.PlaySound(sounds[4], 0.5f, 0.0f);
							// The bonus is twice the ship index (at least 0.5) times
							// RepairBonusMultiplier, truncated before doubling. For example, with
							// a multiplier of 100, index 3 gives 600 and index 0 gives 100.
							int bonus = ((int)(Math.Max(GameData.GetData.ShipIndex[0], 0.5f) * DataModifier.RepairBonusMultiplier)) * 2;
							storyService.TotalScore += bonus;
							repairBonus += bonus;
							storyService.RepairScore += bonus;
							GameData.GetData.AddRepairBonus(1);
						}
						else
						{
							// Both ships are revived at 0.01 before healing. Equal hulls each gain
							// about 1 % of their maximum; otherwise only the weaker ship gains
							// about 2 %, and the result is capped at the maximum.
							playerService.ResurrectShip(0, 0.01f);
							playerService.ResurrectShip(1, 0.01f);
							if (Math.Abs(playerService.Ships[0].HitPoints - playerService.Ships[1].HitPoints) <= 0.01f)
							{
								playerService.Ships[0].HitPoints = Math.Min(playerService.Ships[0].HitPoints + playerService.Ships[0].MaxHitPoints / 99.9999f, playerService.Ships[0].MaxHitPoints);
								playerService.Ships[1].HitPoints = Math.Min(playerService.Ships[1].HitPoints + playerService.Ships[1].MaxHitPoints / 99.9999f, playerService.Ships[1].MaxHitPoints);
							}
							else if (playerService.Ships[0].HitPoints > playerService.Ships[1].HitPoints)
							{
								playerService.Ships[1].HitPoints = Math.Min(playerService.Ships[1].HitPoints + playerService.Ships[1].MaxHitPoints / 99.9999f * 2, playerService.Ships[1].MaxHitPoints);
							}
							else
							{
								playerService.Ships[0].HitPoints = Math.Min(playerService.Ships[0].HitPoints + playerService.Ships[0].MaxHitPoints / 99.9999f * 2, playerService.Ships[0].MaxHitPoints);
							}

							soundService.PlaySound(sounds[2], 0.65f / 2, 0.0f);
						}
					}
					else
					{
						if (playerService.Ships[0].HitPoints >= playerService.Ships[0].MaxHitPoints - 0.01f)
						{
							soundService.PlaySound(sounds[4], 0.65f / 2, 0.0f);
							int bonus = ((int)(Math.Max(GameData.GetData.ShipIndex[0], 0.5f) * DataModifier.RepairBonusMultiplier)) * 2;
							storyService.TotalScore += bonus;
							repairBonus += bonus;
							storyService.RepairScore += bonus;
							GameData.GetData.AddRepairBonus(1);
						}
						else
						{
							// A single ship heals about 1 % of its maximum per tick, capped at the
							// maximum.
							playerService.Ships[0].HitPoints = Math.Min(playerService.Ships[0].HitPoints + playerService.Ships[0].MaxHitPoints / 99.9999f, playerService.Ships[0].MaxHitPoints);
							soundService.PlaySound(sounds[2], 0.65f / 2, 0.0f);
						}
					}
					repair--;
					repairTicks++;
					// The medal check runs after every tick, whether it healed or paid a bonus.
					medals.ConvertCheck();
				}
				else if (repair == 0 && repairMaxBonus)
				{
					repairBonusLabel.SpriteFont = goldScoreFont;
					soundService.PlaySound(sounds[4], 0.61749995f, 0.0f);
					repairMaxBonus = false;
				}
				repairLabel.Visible = true;
				if (repairBonus > 0)
					repairBonusLabel.Visible = true;

				repairLabel.ReplaceText("Repair: ");
				// Co-op shows twice the remaining tick count, so 15 ticks read as 30 %.
				if (GameData.GetData.Coop)
					repairLabel.Append(repair * 2);
				else
					repairLabel.Append(repair);
				repairLabel.Append("%");

				repairBonusLabel.ReplaceText((long)repairBonus);
			}

			// Advances one step each time another 0.4 s passes. Steps 2–5 (at 0.4, 0.8, 1.2 and
			// 1.6 s) play the score tick, panned left on even steps and right on odd steps (2 × (0
			// − 0.5) = −1, then +1). Step 6 at 2.0 s is silent, and step 7 at 2.4 s plays the tier
			// sound, after which the condition stops matching.
			if (endSoundsPlayed < 7 && totalAfterClearTime > 0.4f * endSoundsPlayed)
			{
				var avgMulti = storyService.MultiplierAverage;
				bool arcade = GameData.GetData.IsArcade();

				if (arcade)
				{
					if (GameData.GetData.NextLevelIndex > 0)
						avgMulti -= (float)Math.Round(Math.Min(10 + GameData.GetData.ItemValue / 65000d, 99.99f) + 0.00001, 2);
					else
						avgMulti -= 10;
				}

				endSoundsPlayed++;

				if (endSoundsPlayed < 6)
					soundService.PlaySound(sounds[0], 0.48749998f, 2 * (endSoundsPlayed % 2 - 0.5f));
				else if (endSoundsPlayed == 7)
				{
					// Same tier order and same adjusted average as the multiplier-row font choice
					// at 2.4 s, so the sound matches the colour shown.
					if (DataModifier.PlatinumEnd(avgMulti, GameData.GetData.IsArcade(), GameData.GetData.NextLevelIndex))
						soundService.PlaySound(sounds[5], 0.65f / 2.5f, 0.0f);
					else if (DataModifier.GoldEnd(avgMulti, arcade, GameData.GetData.NextLevelIndex))
						soundService.PlaySound(sounds[4], 0.585f, 0.0f);
					else if (DataModifier.BlueEnd(avgMulti, arcade, GameData.GetData.NextLevelIndex))
						soundService.PlaySound(sounds[0], 0.65f, 0.0f);
					else if (DataModifier.BronzeEnd(avgMulti, arcade, GameData.GetData.NextLevelIndex))
						soundService.PlaySound(sounds[3], 0.65f, 0.0f);
					else if (DataModifier.CopperEnd(avgMulti, arcade, GameData.GetData.NextLevelIndex))
						soundService.PlaySound(sounds[2], 0.65f, 0.0f);
					else
						soundService.PlaySound(sounds[1], 0.65f, 0.0f);
				}
			}

			// Stat text is rewritten every call even while rows are hidden, so they show current
			// values when revealed.
			hitLabel.ReplaceText("Hits : ");
			hitLabel.Append(storyService.HitCount);
			hitAverageLabel.ReplaceText("Points from hits: ");
			hitAverageLabel.Append(storyService.HitTotalPoints);
			if (GameData.GetData.IsArcade())
			{
				var avgMulti = storyService.MultiplierAverage;
				if (GameData.GetData.NextLevelIndex > 0)
					avgMulti -= (float)Math.Round(Math.Min(10 + GameData.GetData.ItemValue / 65000d, 99.99f) + 0.00001, 2);
				else
					avgMulti -= 10;

				maxLabel.ReplaceText("Points from items: ");
				maxAverageLabel.ReplaceText("Points from Cancel: ");
				multiplierLabel.ReplaceText("Break Multiplier: ");
				maxLabel.Append(storyService.MaxTotalPoints);
				maxAverageLabel.Append(storyService.MaxCancelPoints);
				// Arcade shows the raw average followed by the adjusted value computed above in
				// parentheses.
				multiplierLabel.Append(storyService.MultiplierAverage);
				multiplierLabel.Append(" (+");
				multiplierLabel.Append(avgMulti);
				multiplierLabel.Append(")");
			}
			else
			{
				maxLabel.ReplaceText("Break hits: ");
				maxAverageLabel.ReplaceText("Points from breaks: ");
				multiplierLabel.ReplaceText("Effective Multiplier: ");
				maxLabel.Append(storyService.MaxCount);
				maxAverageLabel.Append(storyService.MaxTotalPoints);
				multiplierLabel.Append(storyService.MultiplierAverage);
			}
		}

		/// <summary>
		/// True only in plain story mode while not every secondary weapon is unlocked, and only on
		/// stage indices 3, 7, 11 and 14; any other game-mode value returns false.
		/// </summary>
		public static bool NewSecondaryWeaponStage()
		{
			if (GameData.GetData.GameMode != GameModeEnum.StoryMode ||
				(ResultManager.GetData.StateOfGame.Unlocks & StoryUnlocks.AllSecondaryWeapons) == StoryUnlocks.AllSecondaryWeapons)
				return false;
			if (GameData.GetData.NextLevelIndex == 3 || GameData.GetData.NextLevelIndex == 7 ||
				GameData.GetData.NextLevelIndex == 11 || GameData.GetData.NextLevelIndex == 14)
				return true;
			return false;
		}
	}
}
