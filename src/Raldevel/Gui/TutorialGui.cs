/*
 * Runs a scripted tutorial on top of the single-player HUD. A numbered stage indexes a list of
 * spoken lines, types each line out one character at a time, and waits for the fire binding before
 * moving on. Each Update reads the level phase, runs the stage state machine in HandleStage,
 * advances the typed text in HandleLabel, then pulses the continue prompt and ticks the speaker
 * and highlight widgets. HandleLabel sets speakFinished when a line is fully typed; HandleStage
 * then calls AddButtonNext, and CheckForFire clears waitingForPress on a new press, which the next
 * stage branch acts on. Some stages wait on gameplay instead: the level phase, side firing mode,
 * or the explosion multiplier.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using System.Xml.Serialization;
using Raldevel.Level;
using Raldevel.Story;
using Raldevel.Weapons;
using Raldevel.Player;
using DordeRel.GUI;
using Alignment = DordeRel.GUI.Alignment;
using DordeRel.Audio;
using DordeRel.Common;
using DordeRel.Graphics;
using DordeRel.Input;

namespace Raldevel.Gui
{
	public class TutorialGui : SinglePlayerGui, ITutorialGui
	{
		const string textsoundName = "textsound";
		const string textureFolder = "briefings/"; 
		
		/// <summary>
		/// One-based index into instructions, so stage N shows instructions[N - 1]. Stage changes
		/// go through this property so that a change restarts the typed text.
		/// </summary>
		private int Stage
		{
			get { return stage; }
			set {
				// Only a real change restarts the line. characters goes back to zero so
				// HandleLabel types the new text from its start, the speaker animation restarts,
				// and baseText is rewrapped. Assigning the current value again does nothing.
				if (stage != value) {
					characters = 0;
					billionaire.ActivateSpeak();
					baseText = ZLib.WrapText(instructions[value - 1], maxLineWidth, minimumLines);
				}
				stage = value;
			}
			
		}
		/// <summary>
		/// Sound id returned by RegisterSounds in Initialize and played by HandleLabel as words are
		/// typed.
		/// </summary>
		private int textsound;
		
		/// <summary>
		/// HandleLabel adds a character only when characterSkip exceeds this value. With 1, a
		/// character appears on every second update: characterSkip reaches 1 (no step), then 2
		/// (step, reset to 0).
		/// </summary>
		const int characterSkipInterval = 1; //number of updates to wait until adding the next character to the text 
		 																													 
		/// <summary>
		/// Passed to ZLib.WrapText both when baseText is built and when the shown prefix is
		/// rewrapped, so both wraps use the same limits.
		/// </summary>
		const int maxLineWidth = 50;
		const int minimumLines = 4;
		
		/// <summary>
		/// Base color for the prompt pulse in Update.
		/// </summary>
		Color originalColor;
		ZuperLabel tutorialInstructions;
		ZuperLabel pressToContinue;
        bool speakFinished;
		IInputService inputService;
        /// <summary>
        /// time ramps between 0 and 1, and timeUp records which way it is moving; together they
        /// drive the prompt pulse.
        /// </summary>
        private bool timeUp = true;
        /// <summary>
        /// True while the current stage waits for the player. CheckForFire clears it on a new fire
        /// press, and the stage branch that sees it false advances and usually sets it again.
        /// </summary>
        private bool waitingForPress;
		
		private float time;
		private int phase;
		private int stage = 1;
		private float timer;
		/// <summary>
		/// Holds the ship's guns while the ship's own references are nulled. This happens from
		/// stage 1 to the 4-to-5 step, and again from the 23-to-24 step to the phase 9 step. The
		/// same two fields serve both periods.
		/// </summary>
		private WeaponSystem tempMainGun;
		private WeaponSystem tempRearGun;
		/// <summary>
		/// MaxSpeed saved when stage 1 sets it to zero, and restored on the step from stage 4 to 5.
		/// </summary>
		private float originalSpeed;
		
		private HighlightBackground counterHighLight;
		private HighlightBackground fireModeHighLight;
		private HighlightBackground hitBoxHighLight;
		private HighlightBackground shieldHullHighLight;
		private HighlightBackground rocketHighLight;
		private ZLabel hlText;
		
		private SpeakerBox billionaire;
		
		private IRaldevelStoryManagerService storyService;
		private ILevelService levelService;
        private ISoundService soundManager;
		
		/// <summary>
		/// Must hold one entry per stage. CreateInstructions adds 37 with either controller, so
		/// stage 37 is the highest stage that can be read.
		/// </summary>
		private List<string> instructions = new List<string>();
		
		private List<HighlightBackground> highlights = new List<HighlightBackground>();

		/// <summary>
		/// Number of characters of the current line shown so far. The Stage setter resets it, and
		/// HandleLabel increases it.
		/// </summary>
		int characters;
		int characterSkip; //number of updates before incrementing the number of characters displayed
		string baseText;
		string controllerText;
		/// <summary>
		/// Lets the text sound play once per word: it is cleared after the sound plays and set
		/// again when a space is typed.
		/// </summary>
		private bool textSoundReady = true;

		public TutorialGui (SpriteBatch spriteBatch, ContentManager content, Rectangle gameArea, Rectangle screenArea) : base(spriteBatch, content, gameArea, screenArea)
		{ 
			// Registered as ITutorialGui at construction and removed again in Dispose.
			Z.Services.AddService(typeof(ITutorialGui), this);
		}

		public override void Update (ZGameTime zTime)
		{
			// Cached once per update, so every stage check in HandleStage sees the same phase even
			// after a branch writes levelService.Phase.
			phase = levelService.Phase;
			
			HandleStage(zTime);
			HandleLabel();
			// Ping-pongs the pulse value. time climbs by zTime.F until it passes 1, is clamped and
			// starts falling, then clamps at 0 and climbs again.
			if (timeUp) {
				time += zTime.F;
				if (time > 1.0f) {
					time = 1.0f;
					timeUp = !timeUp;
				}
			}
			else {
				time -= zTime.F;
				if (time < 0.0f) {
					time = 0.0f;
					timeUp = !timeUp;
				}
			}
			
			// The brightness factor runs from 0.5 at time 0 to 1.0 at time 1. For example, time
			// 0.4 gives 0.7 of the stored color.
			pressToContinue.Color = new Color( originalColor.ToVector3() * (((time / 2.0f) + 0.5f))); 
			billionaire.Update(zTime);
			foreach (HighlightBackground highlight in highlights)
			{
				highlight.Update(zTime);
			}
			base.Update(zTime);
		}
		
		private void HandleStage(ZGameTime zTime)
		{
			timer += zTime.F;
			
			// Input is read only once the line is fully typed and a press is awaited, so presses
			// during typing are ignored. A press clears waitingForPress, and the stage branches
			// below act on that in the same call.
			if (waitingForPress)
			{
				if (speakFinished)
				{
					CheckForFire();
				}
			}
			
			// This runs on every stage 1 update: secondary ammo is held at zero, and the ship is
			// frozen and disarmed until stage 4 ends.
			if (Stage == 1)
			{
				(this.playerService.Ships[0].secondaryWeapon as SecondaryWeapon).CurrentAmmo = 0;
				
				// MaxSpeed above zero means the freeze has not happened yet. After the first pass
				// it is zero, so later updates do not overwrite the saved speed and guns.
				if (playerService.Ships[0].CollisionBody.MaxSpeed > 0)
				{
					originalSpeed = playerService.Ships[0].CollisionBody.MaxSpeed;
					playerService.Ships[0].CollisionBody.MaxSpeed = 0;
					
					tempMainGun = playerService.Ships[0].mainGun;
					tempRearGun = playerService.Ships[0].rearGun;
					playerService.Ships[0].mainGun = null;
					playerService.Ships[0].rearGun = null;
				}
			}
			
			// Stages 1 and 2 are separate if statements, each with its own prompt check. From
			// stage 3 on, one else-if chain runs at most one branch per update. A usual stage has
			// two branches: with waitingForPress cleared, move to the next stage and wait again;
			// otherwise, once the line is fully typed, show the prompt. AddButtonNext then runs on
			// every update while the line stays finished.
			if (Stage == 1 && !waitingForPress)
			{
				Stage = 2;
				timer = 0;
				waitingForPress = true;
			}
			else if (stage == 1 && speakFinished)
			{
				this.AddButtonNext();
			}
			// Stage 1 has just set waitingForPress again, so this check does not fire in the same
			// call that entered stage 2.
			if (Stage == 2 && !waitingForPress)
			{
				Stage = 3;
				timer = 0;
				hitBoxHighLight.Visible = true;
				hlText.Visible = true;
				waitingForPress = true;
			}
			else if (stage == 2 && speakFinished)
			{
				this.AddButtonNext();
			}
			if (Stage == 3 && !waitingForPress)
			{
				Stage = 4;
				timer = 0;
				// This write, and the later writes to levelService.Phase at stages 6, 8, 19, 23,
				// 27, 28 and 36, are the only places this class moves the level phase. The other
				// steps change only text and highlights.
				levelService.Phase = 2;
				waitingForPress = true;
			}
			else if (stage == 3 && speakFinished)
			{
				this.AddButtonNext();
			}
			else if (Stage == 4 && !waitingForPress)
			{
				// Leaving stage 4 hides the hit area marker and restores the speed and guns saved
				// at stage 1. It also clears speakFinished, so the next line must finish typing
				// before a prompt shows.
				hitBoxHighLight.Visible = false;
				hlText.Visible = false;
				
				playerService.Ships[0].CollisionBody.MaxSpeed = originalSpeed;
				playerService.Ships[0].mainGun = tempMainGun;
				playerService.Ships[0].rearGun = tempRearGun;
				
				Stage = 5;
				timer = 0;
				speakFinished = false;
				waitingForPress = true;
			}
			else if (stage == 4 && speakFinished)
			{
				this.AddButtonNext();
			}
			else if (Stage == 5 && !waitingForPress)
			{
				Stage = 6;
				timer = 0;
				waitingForPress = true;
			}
			else if (stage == 5 && speakFinished)
			{
				this.AddButtonNext();
			}
			
			else if (Stage == 6 && !waitingForPress)
			{
				Stage = 7;
				timer = 0;
				levelService.Phase = 3;
				waitingForPress = true;
			}
			else if (stage == 6 && speakFinished)
			{
				this.AddButtonNext();
			}
			
			else if (Stage == 7 && this.phase == 4)
			{
				Stage = 8;
				timer = 0;
				speakFinished = false;
				waitingForPress = true;
			}
			
			else if (Stage == 8 && !waitingForPress)
			{
				Stage = 9;
				levelService.Phase = 5;
				timer = 0;
				waitingForPress = true;
			}
			else if (stage == 8 && speakFinished)
			{
				this.AddButtonNext();
			}
			
			else if (Stage == 9 && !waitingForPress)
			{
				Stage = 10;
				timer = 0;
				waitingForPress = true;
			}
			else if (stage == 9 && speakFinished)
			{
				this.AddButtonNext();
			}
			else if (Stage == 10 && !waitingForPress)
			{
				Stage = 11;
				timer = 0;
				waitingForPress = true;
			}
			else if (stage == 10 && speakFinished)
			{
				this.AddButtonNext();
			}
			else if (Stage == 11 && !waitingForPress)
			{
				Stage = 12;
				timer = 0;
				
				SetText("Shield" + '\n' + "Hull");
				shieldHullHighLight.Visible = true;
				
				waitingForPress = true;
			}
			else if (stage == 11 && speakFinished)
			{
				this.AddButtonNext();
			}
			else if (Stage == 12 && !waitingForPress)
			{
				Stage = 13;
				timer = 0;
				waitingForPress = true;
			}
			else if (stage == 12 && speakFinished)
			{
				this.AddButtonNext();
			}
			else if (Stage == 13 && !waitingForPress)
			{
				Stage = 14;
				timer = 0;
				waitingForPress = true;
			}
			else if (stage == 13 && speakFinished)
			{
				this.AddButtonNext();
			}
			else if (Stage == 14 && !waitingForPress)
			{
				Stage = 15;
				timer = 0;
				shieldHullHighLight.Visible = false;
				hlText.Visible = false;
				waitingForPress = true;
			}
			else if (stage == 14 && speakFinished)
			{
				this.AddButtonNext();
			}
			else if (Stage == 15 && !waitingForPress)
			{
				Stage = 16;
				timer = 0;
				waitingForPress = true;
			}
			else if (stage == 15 && speakFinished)
			{
				this.AddButtonNext();
			}
			else if (Stage == 16 && !waitingForPress)
			{
				Stage = 17;
				timer = 0;
				fireModeHighLight.Visible = true;
				SetText("fire mode");
				waitingForPress = true;
			}
			else if (stage == 16 && speakFinished)
			{
				this.AddButtonNext();
			}
			else if (Stage == 17 && !waitingForPress)
			{
				Stage = 18;
				timer = 0;
				waitingForPress = true;
			}
			else if (stage == 17 && speakFinished)
			{
				this.AddButtonNext();
			}
			else if (Stage == 18 && !waitingForPress)
			{
				Stage = 19;
				timer = 0;
				fireModeHighLight.Visible = false;
				hlText.Visible = false;
				waitingForPress = true;
			}
			else if (stage == 18 && speakFinished)
			{
				this.AddButtonNext();
			}
			else if (Stage == 19)
			{
				// Stage 19 advances only when the player switches the ship to side firing, not on
				// a press. waitingForPress is left as it was, and the stage 20 branches below do
				// nothing until the level reaches phase 7.
				if (this.playerService.Ships[0].FiringMode == FiringMode.sides)
				{
					levelService.Phase = 6;
					Stage = 20;
					speakFinished = false;
				}
			}
			else if (Stage == 20 && phase == 7 && !speakFinished && waitingForPress)
			{
				// Once phase 7 is reached while the line is still typing and a press is awaited,
				// this branch runs on every update and keeps setting ChangePhaseValue. When
				// speakFinished turns true, the prompt branch below takes over. If waitingForPress
				// is already clear when phase 7 arrives, the next branch moves straight to stage
				// 21.
				storyService.ChangePhaseValue = 0.001f;
				timer = 0;
				speakFinished = false;
				waitingForPress = true;
			}
			else if (Stage == 20 && phase == 7 && !waitingForPress)
			{
				Stage = 21;
				timer = 0;
				speakFinished = false;
				waitingForPress = true;
			}
			else if (stage == 20 && phase == 7 && speakFinished)
			{
				this.AddButtonNext();
			}
			else if (Stage == 21 && !waitingForPress)
			{
				Stage = 22;
				timer = 0;
				speakFinished = false;
				waitingForPress = true;
			}
			else if (stage == 21 && speakFinished)
			{
				this.AddButtonNext();
			}
			
			else if (Stage == 22 && !waitingForPress)
			{
				// Stage is assigned before SetText, so SetTextPosition places the label for stage
				// 23 next to the rocket highlight.
				storyService.ChangePhaseValue = 0.001f;
				Stage = 23;
				timer = 0;
				rocketHighLight.Visible = true;
				SetText("secondary weapon");
				waitingForPress = true;
			}
			else if (stage == 22 && speakFinished)
			{
				this.AddButtonNext();
			}
			else if (Stage == 23 && !waitingForPress)
			{
				// The step from stage 23 to 24 disarms the main and rear guns again and sets
				// secondary ammo to 150, so only the secondary weapon fires. waitingForPress is
				// not set, because stage 24 waits for phase 9 rather than a press.
				tempMainGun = playerService.Ships[0].mainGun;
				tempRearGun = playerService.Ships[0].rearGun;
				playerService.Ships[0].mainGun = null;
				playerService.Ships[0].rearGun = null;
				
				(this.playerService.Ships[0].secondaryWeapon as SecondaryWeapon).CurrentAmmo = 150;
				Stage = 24;
				timer = 0;
				levelService.Phase = 8;
			}
			else if (stage == 23 && speakFinished)
			{
				this.AddButtonNext();
			}
			
			else if (Stage == 24 && rocketHighLight.Visible)
			{
				// The first stage 24 update only hides the rocket highlight and its label. Later
				// updates reach the ammo and phase checks.
				rocketHighLight.Visible = false;
				hlText.Visible = false;
			}
			else if (Stage == 24 && (this.playerService.Ships[0].secondaryWeapon as SecondaryWeapon).CurrentAmmo < 1)
			{
				(this.playerService.Ships[0].secondaryWeapon as SecondaryWeapon).CurrentAmmo = 2;
			}
			else if (Stage == 24 && phase == 9)
			{
				// The ammo branch above refills to 2 whenever ammo drops below 1. Because it comes
				// first, an update with empty ammo delays this phase 9 check by one update.
				// Reaching phase 9 gives back the guns and starts the multiplier lesson.
				playerService.Ships[0].mainGun = tempMainGun;
				playerService.Ships[0].rearGun = tempRearGun;
				
				Stage = 25;
				timer = 0;
				counterHighLight.Visible = true;
				SetText("Multiplier");
				waitingForPress = true;
				speakFinished = false;
			}
			
			else if (Stage == 25 && !waitingForPress)
			{
				Stage = 26;
				timer = 0;
				waitingForPress = true;
			}
			else if (stage == 25 && speakFinished)
			{
				this.AddButtonNext();
			}
			
			else if (Stage == 26 && !waitingForPress)
			{
				counterHighLight.Visible = false;
				hlText.Visible = false;
				
				Stage = 27;
				timer = 0;
				waitingForPress = true;
			}
			else if (stage == 26 && speakFinished)
			{
				this.AddButtonNext();
			}
			
			else if (Stage == 27 && !waitingForPress)
			{
				Stage = 28;
				timer = 0;
				// The step from stage 27 to 28 raises the phase by one and leaves waitingForPress
				// clear, because stage 28 waits on the multiplier instead of a press.
				levelService.Phase += 1;
			}
			else if (Stage == 27 && speakFinished)
			{
				this.AddButtonNext();
			}
			else if (Stage == 28 && storyService.ExplosionMultiplier >= 6.0f)
			{
				// Stage 28 ends once the story service's explosion multiplier reaches 6.0. The
				// speaker is restarted here explicitly, and also by the Stage setter.
				billionaire.ActivateSpeak();
				levelService.Phase += 1;
				Stage = 29;
				timer = 0;
				waitingForPress = true;
				speakFinished = false;
			}
			else if (Stage == 29 && !waitingForPress)
			{
				Stage = 30;
				timer = 0;
				waitingForPress = true;
			}
			else if (stage == 29 && speakFinished)
			{
				this.AddButtonNext();
			}
			else if (Stage == 30 && !waitingForPress)
			{
				Stage = 31;
				timer = 0;
				waitingForPress = true;
			}
			else if (stage == 30 && speakFinished)
			{
				this.AddButtonNext();
			}
			else if (Stage == 31 && !waitingForPress)
			{
				Stage = 32;
				timer = 0;
				waitingForPress = true;
			}
			else if (stage == 31 && speakFinished)
			{
				this.AddButtonNext();
			}
			else if (Stage == 32 && !waitingForPress)
			{
				Stage = 33;
				timer = 0;
				waitingForPress = true;
			}
			else if (stage == 32 && speakFinished)
			{
				this.AddButtonNext();
			}
			else if (Stage == 33 && !waitingForPress)
			{
				Stage = 34;
				timer = 0;
				waitingForPress = true;
			}
			else if (stage == 33 && speakFinished)
			{
				this.AddButtonNext();
			}
			else if (Stage == 34 && !waitingForPress)
			{
				Stage = 35;
				timer = 0;
				waitingForPress = true;
			}
			else if (stage == 34 && speakFinished)
			{
				this.AddButtonNext();
			}
			else if (Stage == 35 && !waitingForPress)
			{
				Stage = 36;
				timer = 0;
				waitingForPress = true;
			}
			else if (stage == 35 && speakFinished)
			{
				this.AddButtonNext();
			}
			else if (Stage == 36 && !waitingForPress)
			{
				// The last step stops the speaker and moves to stage 37, whose entry is the empty
				// string. No branch handles stage 37, so the state machine rests there.
				billionaire.StopSpeak();
				levelService.Phase += 1;
				Stage = 37;
			}
			else if (Stage == 36 && speakFinished)
			{
				this.AddButtonNext();
			}
		}

		private void HandleLabel ()
		{
			// Typing step: characters grows by one every characterSkipInterval + 1 updates.
			// Progress is measured against the unwrapped instruction, while the shown text is a
			// prefix of the wrapped baseText.
			characterSkip++;
			if (characterSkip > characterSkipInterval) {
				characterSkip = 0;
				characters++;
				if (characters <= instructions[Stage - 1].Length)
				{
					string check = instructions[Stage - 1].Substring(0, characters);
					// A sound plays on the first non-space character at the line start or after a
					// space, so each word plays it once. For "Not bad!" it plays at N and at b.
					if (check[check.Length - 1] != ' ')
					{
                        if (textSoundReady)
                        {
                            soundManager.PlaySound(textsound, 0.065f, 0);
                            textSoundReady = false;
                        }
					}
                    else
                    {
                        textSoundReady = true;
                    }
				} else {
					// Once characters passes the line's length, the line counts as finished. This
					// branch repeats on each later step, so speakFinished stays true until a press
					// or a stage step clears it.
					speakFinished = true;
					billionaire.StopSpeak();
				}
				
				tutorialInstructions.TextBuilder.Clear();
				if (!string.IsNullOrEmpty(this.baseText))
				{
					// Math.Min keeps the prefix inside baseText even after characters has run past
					// it. The prefix is then passed through WrapText with the same limits used for
					// baseText.
					tutorialInstructions.TextBuilder.Append(this.baseText, 0, Math.Min(characters, this.baseText.Length));
					
					ZLib.WrapText(this.tutorialInstructions.TextBuilder, maxLineWidth, minimumLines);
					tutorialInstructions.drawChanged = true;
				}
			}
		}
		
		public override void GameWindowResized(Rectangle uiArea, Rectangle gameArea)
		{
			base.GameWindowResized(uiArea, gameArea);
			
			// After the base class resizes, each widget gets back the area it was built with in
			// Initialize: game-area widgets get gameAreaStore and screen-area highlights get
			// screenArea.
			this.billionaire.SetDrawArea(this.gameAreaStore);
			this.tutorialInstructions.SetDrawArea(this.gameAreaStore);
			this.hlText.SetDrawArea(this.gameAreaStore);
			this.hitBoxHighLight.SetDrawArea(this.gameAreaStore);
			
			this.shieldHullHighLight.SetDrawArea(this.screenArea);
			this.hitBoxHighLight.SetDrawArea(this.gameAreaStore);
			this.counterHighLight.SetDrawArea(this.gameAreaStore);
			this.fireModeHighLight.SetDrawArea(this.screenArea);
			this.rocketHighLight.SetDrawArea(this.screenArea);
			
			// The screen-area highlight positions depend on width ratios, so they are recomputed
			// after the areas change.
			SetResizePositions();
		}
		
		public override void Initialize ()
		{
			base.Initialize();
			levelService = (ILevelService)Z.Services.GetService(typeof(ILevelService));
			storyService = (IRaldevelStoryManagerService)Z.Services.GetService(typeof(IRaldevelStoryManagerService));
			playerService = (IRaldevelPlayerService)Z.Services.GetService(typeof(IRaldevelPlayerService));
			soundManager = (ISoundService)Z.Services.GetService(typeof(ISoundService));
			
			textsound = soundManager.RegisterSounds(textsoundName);
			
			tutorialInstructions = new ZuperLabel(gameAreaStore, 
        		StupidTextureLinker.LoadFont(UIManager.fontsFolder + "description-font")) {
					PosTopLeft = new Vector2(0.33f,0.81f),
					PosBotRight = new Vector2(0.99f,0.95f),
					Alignment = Alignment.MaintainAspectRatio,
				};
			pressToContinue = new ZuperLabel(gameAreaStore,
				StupidTextureLinker.LoadFont(UIManager.fontsFolder + "MainMenuHeader")) {
					PosTopLeft = new Vector2(0.33f, 0.75f),
                     PosBotRight = new Vector2(0.99f, 0.79f),
					Alignment = Alignment.MaintainAspectRatio
				};
			// Captured before any Update changes the prompt's color, so the pulse always scales
			// the label's starting color.
			originalColor = pressToContinue.Color;
			
			difficulty.Text = "TUTORIAL";
			
			const string technoSpeak = textureFolder + "billionaire-speak";
			const string technoIdle = textureFolder + "billionaire-idle";
			
			this.billionaire = new SpeakerBox(gameAreaStore, 
				technoSpeak, 
				technoIdle, 
				this.content, 
				100, 
				StupidTextureLinker.LoadTexture("portrait", TextureType.Sprite),
				StupidTextureLinker.LoadTexture("portrait2", TextureType.Sprite)) {
					
					PosTopLeft = new Vector2(0.03f,0.79f),
					PosBotRight = new Vector2(0.39f,0.99f),
					Alignment = Alignment.MaintainAspectRatio,
				};

			// The stage field starts at 1, so the Stage setter never runs for the first line. The
			// speaker is started here, and baseText is built by hand at the end of Initialize.
			this.billionaire.ActivateSpeak();
			
			this.shieldHullHighLight = new HighlightBackground(this.screenArea, 
				StupidTextureLinker.LoadTexture("hullshieldtutorial", TextureType.Sprite));
			this.shieldHullHighLight.Alignment = Alignment.Right | Alignment.MaintainAspectRatio;
			this.shieldHullHighLight.Visible = false;
			
			this.hitBoxHighLight = new HighlightBackground(this.gameAreaStore, StupidTextureLinker.LoadTexture("hitboxtutorial", TextureType.Sprite)) {
				PosTopLeft = new Vector2(0.4864105f, 0.616875f),
				PosBotRight = new Vector2(0.7265625f, 0.656875f),
				Alignment = Alignment.FullFill,
				Visible = false
			};
			
			// One label is shared by every highlight. It starts as "Hit area" for the stage 3
			// marker, and SetText later moves it and changes its text.
			this.hlText = new ZLabel(this.gameAreaStore, headerFont){
				Alignment = Alignment.HorizontalCenter | Alignment.VerticalCenter | Alignment.MaintainAspectRatio,
				Visible = false,
				Text = "Hit area",
			};
			
			this.counterHighLight = new HighlightBackground(this.gameAreaStore, StupidTextureLinker.LoadTexture("countertutorial", TextureType.Sprite)) {
				PosTopLeft = new Vector2(0.25f,0),
                PosBotRight = new Vector2(1, 0.32f),
                Alignment = Alignment.Right | Alignment.Top | Alignment.MaintainAspectRatio,
				Visible = false
			};
			
			this.fireModeHighLight = new HighlightBackground(this.screenArea, StupidTextureLinker.LoadTexture("firemodetutorial", TextureType.Sprite)) {
                Alignment = Alignment.Right | Alignment.MaintainAspectRatio,
				Visible = false
			};
			
			this.rocketHighLight = new HighlightBackground(this.screenArea, StupidTextureLinker.LoadTexture("rockettutorial", TextureType.Sprite)) {
                Alignment = Alignment.Right | Alignment.VerticalCenter | Alignment.MaintainAspectRatio,
				Visible = false
			};
			
			// Runs after the highlights and hlText above exist, because it sets their positions.
			this.SetResizePositions();
			
			AddGameElement(billionaire);
			AddGameElement(tutorialInstructions);
			AddGameElement(shieldHullHighLight);
			AddGameElement(hitBoxHighLight);
			AddGameElement(counterHighLight);
			AddGameElement(fireModeHighLight);
			AddGameElement(rocketHighLight);
			AddGameElement(pressToContinue);
			AddGameElement(hlText);
			
			// Update ticks only the widgets in this list.
			highlights.Add(this.shieldHullHighLight);
			highlights.Add(this.hitBoxHighLight);
			highlights.Add(this.counterHighLight);
			highlights.Add(this.fireModeHighLight);
			highlights.Add(this.rocketHighLight);
			
			// Must run before baseText is built below, because that line indexes the list.
			CreateInstructions();
			
			inputService = (IInputService)Z.Services.GetService(typeof(IInputService));
			
			// Starting with waitingForPress set keeps HandleStage from jumping from stage 1 to 2
			// on the first update. The first line must be typed and confirmed.
			this.waitingForPress = true;
			
			this.baseText = ZLib.WrapText(instructions[Stage - 1], maxLineWidth, minimumLines);
		}
		
		private void SetResizePositions()
		{
			// Positions are fractions of the widget's area. The right edges of the screen-area
			// highlights add the game area's share of the screen width to offsets scaled by the
			// ratio of stored to current screen width, so they shift as the window width changes.
			this.shieldHullHighLight.PosTopLeft = new Vector2(
				0.5000f, 
				0.48375f
			);
			this.shieldHullHighLight.PosBotRight = new Vector2(
				(float)this.gameAreaStore.Width / (float)this.screenArea.Width + 0.615f * this.screenAreaStore.Width / 
					(float)this.screenArea.Width + 0.013f * this.screenArea.Width / 
				this.screenAreaStore.Width, 
				0.64375f
			);

			this.fireModeHighLight.PosTopLeft = new Vector2(
				0.30000f, 
				0.47375f
			);
			this.fireModeHighLight.PosBotRight = new Vector2(
				(float)this.gameAreaStore.Width / (float)this.screenArea.Width + 
					fireModeLeft * this.screenAreaStore.Width / this.screenArea.Width + 0.052f + 
					0.00275f * ((float)this.screenArea.Width / (float)this.screenAreaStore.Width - 6), 
				0.63375f
			);
			
			// Worked example: if screenArea is four times as wide as screenAreaStore, the rocket
			// highlight spans x from 0.98 - 0.5 = 0.48 to 1.0375 - 0.0625 = 0.975.
			this.rocketHighLight.PosTopLeft = new Vector2(
				0.98f - 2f * this.screenAreaStore.Width/this.screenArea.Width, 
				0.296875f
			);
			this.rocketHighLight.PosBotRight = new Vector2(
				1.0375f - 0.25f*screenAreaStore.Width/screenArea.Width, 
				0.521875f
			);

			this.SetTextPosition();
		}

		private void SetTextPosition()
		{
			// hlText is placed by stage range: stages below 5 on the hit area marker, 5 to 12
			// beside the shield and hull highlight, 13 to 17 on the fire mode highlight, 18 to 23
			// on the rocket highlight, and 24 and above under the multiplier counter. The last
			// four ranges read the Y of the matching highlight, so that highlight must be
			// positioned first.
			if (Stage < 5)
			{
				this.hlText.PosTopLeft = new Vector2(
					0.5932521f,
					0.596875f
				);
				this.hlText.PosBotRight = new Vector2(
					0.77062505f,
					0.656875f
				);
			}
			else if (Stage < 13)
			{
				this.hlText.PosTopLeft = new Vector2(0.75f, this.shieldHullHighLight.PosTopLeft.Y);
				this.hlText.PosBotRight = new Vector2(1.0f, this.shieldHullHighLight.PosBotRight.Y - 0.03f);
			}
			else if (Stage < 18)
			{
				this.hlText.PosTopLeft = new Vector2(0.6f, this.fireModeHighLight.PosTopLeft.Y + 0.06f);
				this.hlText.PosBotRight = new Vector2(1.0f, this.fireModeHighLight.PosBotRight.Y - 0.04f);
			}
			else if (Stage < 24)
			{
				this.hlText.PosTopLeft = new Vector2(0.5f, this.rocketHighLight.PosTopLeft.Y + 0.04f);
				this.hlText.PosBotRight = new Vector2(0.95f, this.rocketHighLight.PosBotRight.Y - 0.02f);
			}
			else
			{
				this.hlText.PosTopLeft = new Vector2(0.5f, this.counterHighLight.PosBotRight.Y - 0.1f);
				this.hlText.PosBotRight = new Vector2(1.0f, this.counterHighLight.PosBotRight.Y - 0.02f);
			}
		}

		private void SetText(string text)
		{
			// Reads the current Stage, so callers assign Stage before calling this.
			this.SetTextPosition();
			this.hlText.Visible = true;
			this.hlText.Text = text;
		}
		
		public void CreateInstructions()
		{
			// The order here is the stage order. Each controller branch adds exactly one line, so
			// keyboard and gamepad both give 37 entries and stay aligned with the stage numbers in
			// HandleStage.
			instructions = new List<string>();
			
			instructions.Add("All right ace. Since you have somehow forgotten how to fly a ship, we'll go over the basics real quick.");
			instructions.Add("As you might remember, your job as a pilot is to destroy the enemies while avoiding their fire.");
			instructions.Add("Since your ship is using the experimental quantum compress technology, the bullets have to hit the center of your ship to cause any damage.");
			instructions.Add("The circle shaped indicator on top of your ship shows the area which is vulnerable to bullets.");
                            
			// Keyboard players see their bound keys by index, with movement at 0 to 3 and fire at
			// 4. Gamepad players get generic movement text and the pad binding at 4.
			if (GlobalSettings.GetSettings.ActiveController[0] == Controller.KeyBoard)
			{
				instructions.Add("Use your movement keys [" + GlobalSettings.GetSettings.BindKeys[0] + 
				                 ", " + GlobalSettings.GetSettings.BindKeys[1] + 
				                 ", " + GlobalSettings.GetSettings.BindKeys[2] + 
				                 ", " + GlobalSettings.GetSettings.BindKeys[3] + 
				                 "] to move your ship.");
				
				instructions.Add("Use your fire button [" + GlobalSettings.GetSettings.BindKeys[4] + "] to shoot.");
			}
			else
			{
				instructions.Add("Use your left stick or digital pad to move your ship.");
				instructions.Add("Use your fire button [" + GlobalSettings.GetSettings.BindGamePad[4] + "] to shoot.");
			}
			
			instructions.Add("Try to destroy the incoming enemies now while avoiding their fire.");
			
			instructions.Add("Not bad!");
			
			instructions.Add("You can use the red warning icons provided by your radar to prepare for enemies entering the screen.");
			instructions.Add("The warning icons are different based on the type of the enemy.");
			
			instructions.Add("Your ship has two kinds of protection, shield and hull.");
			instructions.Add("You can see the remaining percentage of your shield and hull from the bottom of the UI on the right.");
			instructions.Add("When you first take damage it is absorbed by your shield. If you take damage before your shield has recovered, the damage goes to your hull.");
			instructions.Add("If your hull reaches 0, your ship will blow up so try to avoid that!");
			instructions.Add("It might be a good idea to play more defensively when your shield is down.");
			
			instructions.Add("Your ship has two fire modes, front fire mode and side fire mode.");
			instructions.Add("You can see the active fire mode from the UI next to health and shield percentages.");
			
			if (GlobalSettings.GetSettings.ActiveController[0] == Controller.KeyBoard)
			{
				instructions.Add("Use [" + GlobalSettings.GetSettings.BindKeys[6] + "] to switch between fire modes.");
			}
			else
			{
				instructions.Add("Use [" + GlobalSettings.GetSettings.BindGamePad[6] + "] to switch between fire modes.");
			}
			
			instructions.Add("Switch to side fire mode now.");
			
			instructions.Add("Destroy the incoming enemies now using side fire mode.");
			instructions.Add("Remember that while in side fire mode, your fire power is divided into 3 directions so you should only use it when the situation requires it.");

			
			instructions.Add("Your ship also has a limited amount of powerful secondary weapon ammunition.");
			instructions.Add("You can see the amount of ammunition left from the UI above the hull and shield percentages.");
			
			if (GlobalSettings.GetSettings.ActiveController[0] == Controller.KeyBoard)
			{
				instructions.Add("Use [" + GlobalSettings.GetSettings.BindKeys[5] + "] to destroy the incoming enemies now with your secondary weapon.");
			}
			else
			{
				instructions.Add("Use [" + GlobalSettings.GetSettings.BindGamePad[5] + "] to destroy the incoming enemies now with your secondary weapon.");
			}
			
			instructions.Add("Destroying enemies increases the multiplier shown on the top right hand of your hud.");
			instructions.Add("As the multiplier increases, destroying enemies results in larger and more powerful explosions.");
			instructions.Add("Destroying a very large amount of enemies in a short period of time increases your multiplier to powerful max and break modes which produces even larger explosions.");
			instructions.Add("Destroy the incoming enemies now to increase your multiplier.");
			instructions.Add("The multiplier drops automatically while you are not destroying enemies.");
			instructions.Add("Keeping the multiplier high helps you survive and wreak havoc easier as it makes destroying large number of enemies very easy.");
			instructions.Add("When the multiplier is higher, destroying enemies also results in more points so keeping the multiplier high at all times is the key to obtaining a good score.");
			
			instructions.Add("Your ship gathers combat data while you are fighting and when you reach a certain number of points, your ship will evolve to a new level.");
			instructions.Add("Evolving to a new level makes your ship more powerful by giving your ship more powerful weapons and increasing the secondary ammo payload.");
			instructions.Add("You can see the required amount of points for the next level and how much you are short of that from the UI above the secondary weapon ammunition.");
			
			
			instructions.Add("So ace, hopefully it's all coming back to you now. The real mission awaits and there is no time to waste.");
			instructions.Add("Good luck!");
			// Entry for stage 37. Its length is zero, so HandleLabel marks it finished on its
			// first character step.
			instructions.Add("");
            
			// Name of the fire binding at index 4, shown in the continue prompt. CheckForFire
			// listens on the same index.
			if (GlobalSettings.GetSettings.ActiveController[0] == Controller.KeyBoard)
			{
				controllerText = GlobalSettings.GetSettings.BindKeys[4].ToString();
			}
			else
			{
				controllerText = GlobalSettings.GetSettings.BindGamePad[4].ToString();
			}
		}

    public override void Dispose()
    {
 	     // Removes the service registration made in the constructor, then lets the base class
 	     // dispose.
 	     Z.Services.RemoveService(typeof(ITutorialGui));

        base.Dispose();
    }

        private void AddButtonNext()
        {
            // HandleStage calls this on every update while a finished line waits, so the prompt
            // text is rewritten each time.
            waitingForPress = true;
            pressToContinue.ReplaceText("Press ");
            pressToContinue.Append(controllerText);
            pressToContinue.Append(" to continue...");
        }

        private void CheckForFire()
        {
            // Each controller check clears speakFinished and waitingForPress and blanks the prompt
            // on a new press of binding 4. The two conditions are opposites, so only one of them
            // applies.
            if (waitingForPress)
            {
                if (GlobalSettings.GetSettings.ActiveController[0] == Controller.KeyBoard)
                {

                    if (inputService.Keyboard.IsNewKeyPress(GlobalSettings.GetSettings.BindKeys[4]))
                    {
                        speakFinished = false;
                        waitingForPress = false;
                        pressToContinue.ReplaceText("");
                    }
                }
                if (GlobalSettings.GetSettings.ActiveController[0] != Controller.KeyBoard)
                {
                    // For a gamepad, the active controller value is cast to PlayerIndex to choose
                    // which pad's state to read.
                    PlayerIndex player = (PlayerIndex)GlobalSettings.GetSettings.ActiveController[0];
                    if (inputService.GetGamePadState(player).IsNewButtonPress(GlobalSettings.GetSettings.BindGamePad[4]))
                    {
                        speakFinished = false;
                        waitingForPress = false;
                        pressToContinue.ReplaceText("");
                    }
                }
            }
        }
	}
}
