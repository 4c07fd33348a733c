/*
 * Runs one stage of play: it builds the stage's engines, physics rules, GUI and screen layout,
 * paces the game loop by changing the game's TargetElapsedTime, and decides what follows a game
 * over or a cleared stage. CreateComponents first restores replay state when a replay is running,
 * then sets the frame timing from GameData.MaxFps, then creates the components and adds them to
 * the base screen's list. Update checks the StoryManager each frame and goes to the game over or
 * stage clear path. HandleInput and the static Steam overlay handler share the static paused flag.
 * UnloadContent restores the default frame time and stores the time played.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DordeRel.Screen;
using Microsoft.Xna.Framework.Content;
using Raldevel.Common;
using Raldevel.Weapons.BulletObjects;
using NFysics.Common;
using DordeRel.Common;
using Microsoft.Xna.Framework;
using Raldevel.Gui;
using Raldevel.Result;
using Raldevel.Player;
using Raldevel.Story;
using Raldevel.Physics;
using System.IO;
using Raldevel.Level;
using DordeRel.Graphics;
using Raldevel.Units;
using DordeRel.Graphics.Particles;
using Raldevel.World;
using Raldevel.Screen;
using Raldevel.Graphics;
using Microsoft.Xna.Framework.Graphics;
using DordeRel.Input;
using Raldevel.Sounds;
using Microsoft.Xna.Framework.Input;
using DordeRel.Audio;
using Steamworks;

using Debugging = System.Diagnostics.Debug;

namespace Raldevel
{
    public class RaldevelGameScreen: GamePlayScreen
    {

        DateTime startTime;

        /// <summary>
        /// Replay speed in frames per second before scaling by MaxFps; SpeedChange overwrites it.
        /// </summary>
        private double speedChangeFrames = 120;
        /// <summary>
        /// Frame duration in 100-nanosecond ticks at 60 fps: 169400 ticks is 16.94 ms. Every pacing
        /// formula here scales it by 60 divided by the target rate.
        /// </summary>
        private const int ticks = 169400;
        private const int defaultFrameSpeed = 140000;

        private GuiManager gui;
        bool started;

        PhysicsEngineCoordinatedBox physics;

        private PlayerManager playerManager;
        private StoryManager storyManager;
        private LevelHandler levelHandler;
        private RaldevelCollisionHandler collHandler;
        
        /// <summary>
        /// Set by GameOver so that GameOverEvent performs the end-of-game bookkeeping once and only
        /// runs the transition afterwards.
        /// </summary>
        private bool gameOvered;
        /// <summary>
        /// Static because the Steam overlay callback is a static method. It stays true until the
        /// overlay reports that it is inactive.
        /// </summary>
        private static bool paused;
        /// <summary>
        /// Game time in seconds before which a Score Attack run may not pause again.
        /// </summary>
        private float canPauseAgain;

        private ParticleEngineImportantDrawer particleEngineImportantDrawer;

        ExplosionSoundEngine explosionSoundEngine;
        InputReader inputReader;
        CameraManager cameraManager;

        private UnitEngine unitEngine;
        private WorldEngine worldEngine;
        private ParticleEngine particleEngine;

        /// <summary>
        /// Keeping the Callback object in a field keeps the overlay registration alive while the
        /// screen exists.
        /// </summary>
        private Callback<GameOverlayActivated_t> m_GameOverlayActivated = Callback<GameOverlayActivated_t>.Create(OnGameOverLayActivated);

        public RaldevelGameScreen(ContentManager content)
            : base(content)
        {
            
        }

        protected override void CreateComponents()
        {
            // SetupReplay must run before the timing lines below, because it overwrites MaxFps
            // with the recorded rate.
            if (GameData.GetData.IsReplay())
                SetupReplay();

            startTime = DateTime.Now;

            // With MaxFps 60 this gives 140000 and the frame time becomes 169400 ticks. A higher
            // MaxFps shortens both in proportion.
            timeProgress = defaultFrameSpeed * 60 / GameData.GetData.MaxFps;
            timeTicks = 0;

            screenManager.Game.TargetElapsedTime = new TimeSpan(Convert.ToInt64(ticks * 60 / GameData.GetData.MaxFps));

            IMusicService ms = (IMusicService)Z.Services.GetService(typeof(IMusicService));
            ms.KillMusic();

            // The particle cap is set before the ParticleEngine is created further down.
            if (GlobalSettings.GetSettings.HQParticles)
                DataModifier.MaxParticles = 2000;
            else
                DataModifier.MaxParticles = 600;

            collHandler = new RaldevelCollisionHandler();
            levelHandler = new LevelHandler(stageContent);

            // SetView writes the game and UI viewports into gContainer and returns them as [game
            // area, UI area] for the GUI.
            Rectangle[] rects = SetView();

            Rectangle gameArea = rects[0];
            Rectangle uiArea = rects[1];
            
            storyManager = new StoryManager();
            physics = new PhysicsEngineCoordinatedBox(Z.Services);

            CreatePhysicsRules(physics);

            physics.SetCollisionHandler(collHandler);
            // The physics engine takes its coordinate system from the level handler, so the
            // LevelHandler has to be created first.
            physics.Coordinates = levelHandler.Coordinates;

            playerManager = new PlayerManager(stageContent);

            components.Add(collHandler);
            components.Add(storyManager);

            explosionSoundEngine = new ExplosionSoundEngine();

            components.Add(explosionSoundEngine);
            
            inputReader = new InputReader();

            components.Add(inputReader);
            components.Add(levelHandler);
            components.Add(physics);

            cameraManager = new CameraManager();

            components.Add(cameraManager);

            unitEngine = new UnitEngine(stageContent);
          
            components.Add(unitEngine);

            worldEngine = new WorldEngine(stageContent);
           
            components.Add(playerManager);
            components.Add(worldEngine);

            particleEngine = new ParticleEngine(stageContent);
            components.Add(particleEngine);

            particleEngineImportantDrawer = new ParticleEngineImportantDrawer(particleEngine);

            components.Add(particleEngineImportantDrawer);

            // Co-op takes priority over Tutorial, so a co-op tutorial gets the co-op GUI.
            if (GameData.GetData.Coop)
                gui = new CoopGui(ScreenManager.SpriteBatch, stageContent, gameArea, uiArea);
            else if (GameData.GetData.GameMode == GameModeEnum.Tutorial)
                gui = new TutorialGui(ScreenManager.SpriteBatch, stageContent, gameArea, uiArea);
            else
                gui = new SinglePlayerGui(ScreenManager.SpriteBatch, stageContent, gameArea, uiArea);

            components.Add(gui);

            // The important-particle drawer is both an updated component and an object drawn by
            // the graphics container.
            gContainer.AddObject(particleEngineImportantDrawer);
        }

        /// <summary>
        /// Restores the player state recorded at the start of the current stage. The stage record
        /// is StageReplays[NextLevelIndex - 1], so NextLevelIndex 1 reads the first record.
        /// </summary>
        private void SetupReplay()
        {
            GameData.GetData.ResetPerks();
            GameData.GetData.Difficulty = ReplayRecord.CurrentReplay.StageReplays[GameData.GetData.NextLevelIndex-1].Difficulty;
            GameData.GetData.ShipPoints = ReplayRecord.CurrentReplay.StageReplays[GameData.GetData.NextLevelIndex-1].ShipPoints;
            GameData.GetData.Score = ReplayRecord.CurrentReplay.StageReplays[GameData.GetData.NextLevelIndex-1].Score;
            GameData.GetData.ItemValue = ReplayRecord.CurrentReplay.StageReplays[GameData.GetData.NextLevelIndex-1].ItemValue;
            ReplayRecord.CurrentReplay.StageReplays[GameData.GetData.NextLevelIndex-1].ShipIndex.CopyTo( GameData.GetData.ShipIndex, 0);
            GameData.GetData.ArcadeLifeBonusCount =ReplayRecord.CurrentReplay.StageReplays[GameData.GetData.NextLevelIndex-1].ArcadeLifeBonusCount;

            DataModifier.SetSecondary();

            List<int> weapons;

            // Slot 1 receives the first weapon the ship form allows. weapons[0] needs at least one
            // available weapon.
            DataModifier.GetAvailableWeapons(stageContent, DataModifier.GetCurrentShipForm(stageContent, GameData.GetData, 0), false, out weapons);
            GameData.GetData.OriginalMainWeaponIndex[1] = weapons[0];
            
            // The rear weapon is taken from form index 1 in co-op and form index 0 otherwise.
            int time = GameData.GetData.Coop ? 1 : 0;

            DataModifier.GetAvailableWeapons(stageContent, DataModifier.GetCurrentShipForm(stageContent, GameData.GetData, time), true, out weapons);
            GameData.GetData.OriginalRearWeaponIndex[1] = weapons[0];

            
            // The current indices start equal to the originals, as they would at the start of a
            // normal stage.
            GameData.GetData.RearWeaponIndex[1] = GameData.GetData.OriginalRearWeaponIndex[1];
            GameData.GetData.MainWeaponIndex[1] = GameData.GetData.OriginalMainWeaponIndex[1];

            GameData.GetData.MaxFps = ReplayRecord.CurrentReplay.MaxFps;
        }

        /// <summary>
        /// Load graphics content for the game.
        /// </summary>
        protected override void Initialize()
        {
            // SetView and CreateComponents both write to gContainer, so it has to exist before
            // they run.
            gContainer = new GraphicsContainer(Z.GraphicsDevice, ScreenManager.SpriteBatch, stageContent, GlobalSettings.GetSettings.Bloom);
        }

        protected override void Preload()
        {
            // StupidLinker is started here and closed in UnloadContent. Shield systems add their
            // EMP bullets through StupidLinker.UnitService, so it has to be open while the stage
            // runs.
            StupidItemHolder.Start();
            StupidLinker.Initialize();

            ExplosionEngine.LoadContent(stageContent);
        }

        #region Steam

        /// <summary>
        /// Event handler for Steam overlay activation changes.
        /// </summary>
        /// <param name="pCallBack">Information related to the change</param>
        private static void OnGameOverLayActivated(GameOverlayActivated_t pCallBack)
        {
            // m_bActive is 1 while the overlay is shown. HandleInput then treats the flag like a
            // pause key press on every call.
            if (pCallBack.m_bActive == 1)
            {
                // The Steam Overlay is on the top now, so pause the game
                paused = true;
            }
            else
            {
                // The Steam Overlay is no longer on the top now, so we can appear on the top now
                paused = false;
            }
        }

        #endregion

        private Rectangle[] SetView()
        {
            Rectangle[] rects = new Rectangle[2];
            // If reading the display area throws, the layout falls back to 640x480.
            int width;
            int height;
            try
            {
                width = Z.DisplayArea.Width;
                height = Z.DisplayArea.Height;
            }
            catch
            {
                width = 640;
                height = 480;
            }

            float ratio = (float)width / height;

            // r2 is the share of the screen width left over beside a 4:3 game area. At 1920x1080
            // the ratio is 1.778 and r2 is 0.25. At 640x480, r2 is 0.
            float r2 = (ratio - 1.333333333333333f) / ratio;

            Rectangle gameArea, uiArea;

            // Wide screens keep a 4:3 game area and a UI strip a quarter of the width wide. At
            // 1920x1080, diff is 0, the game area is 1440x1080 at x 0 and the UI is 480 wide at x
            // 1440. At 2560x1080, r2 is 0.4375 and diff is 0.1875, so the game area starts at x
            // 240 and is 1440 wide, and the UI is 640 wide at x 1680.
            if (r2 >= 0.24f)
            {
                float diff = r2 - 0.25f;
                gameArea = new Rectangle((int)(diff * width * 0.5f), 0, (int)(width * (1 - r2)), height);
                uiArea = new Rectangle(gameArea.Left + gameArea.Width, 0, (int)(width * 0.25f), height);
            }
            else if (r2 < 0.15f)
            {
                gameArea = new Rectangle(0, height / 2 - (int)(width * 0.85f / 1.3333333333f / 2), (int)(width * 0.85f), (int)(width * 0.85f / 1.333333333333f));
                uiArea = new Rectangle((int)(width * 0.85f), gameArea.Y, (int)(width * 0.15f), gameArea.Height);
            }
            else
            {
                // Between the two cases, for example 16:10 with r2 about 0.167, the game area
                // fills the full height and the UI takes the remaining width. Ceiling keeps
                // rounding from leaving a gap.
                gameArea = new Rectangle(0, 0, (int)Math.Ceiling(width * (1 - r2)), height);
                uiArea = new Rectangle(gameArea.Width, 0, (int)Math.Ceiling(width * r2), height);
            }

            gContainer.GameArea = new Viewport(gameArea);
            // The UI viewport starts at the game area's corner and spans both areas. It is clamped
            // so it never exceeds the screen size.
            gContainer.UIArea = new Viewport(new Rectangle(gameArea.X, gameArea.Y,
                ZMath.KeepInsideBounds(gameArea.Width + uiArea.Width, 0, width), ZMath.KeepInsideBounds(gameArea.Height, 0, height)));
                
            rects[0] = gameArea;
            rects[1] = uiArea;

            return rects;
        }

        /// <summary>
        /// Registers which alignment pairs the physics engine tests against each other.
        /// </summary>
        private static void CreatePhysicsRules(PhysicsEngineCoordinatedBox physics)
        {
            physics.AddCollisionRule(Alignment.Hostile, Alignment.Player);
            physics.AddCollisionRule(Alignment.InvulnerableEnemy, Alignment.Player);
            physics.AddCollisionRule(Alignment.HitPlayerOnly, Alignment.Player);
            physics.AddCollisionRule(Alignment.Neutral, Alignment.Player);
            physics.AddCollisionRule(Alignment.InvulnerableFriendly, Alignment.Hostile);
            physics.AddCollisionRule(Alignment.Explosion, Alignment.Neutral);
            physics.AddCollisionRule(Alignment.Explosion, Alignment.Hostile);
            
            physics.AddCollisionRule(Alignment.Friendly, Alignment.Hostile);
            physics.AddCollisionRule(Alignment.Team3, Alignment.Player);

            // Team4 pairs exist only in arcade games. The arcade shield's EMP uses Team4, so it
            // can hit invulnerable enemies, player-only hits and neutral objects only there.
            if (GameData.GetData.IsArcade())
            {
                physics.AddCollisionRule(Alignment.Team4, Alignment.InvulnerableEnemy);
                physics.AddCollisionRule(Alignment.Team4, Alignment.HitPlayerOnly);
                physics.AddCollisionRule(Alignment.Team4, Alignment.Neutral);
            }

            physics.AddCollisionRule(Alignment.Neutral, Alignment.Hostile);
            physics.AddCollisionRule(Alignment.Hostile, Alignment.Hostile);
            physics.AddCollisionRule(Alignment.Hostile, Alignment.InvulnerableEnemy);

            physics.AddCollisionRule(Alignment.Solid, Alignment.Player);
            physics.AddCollisionRule(Alignment.Solid, Alignment.Friendly);
            physics.AddCollisionRule(Alignment.Solid, Alignment.Hostile);
            physics.AddCollisionRule(Alignment.Solid, Alignment.Neutral);
            physics.AddCollisionRule(Alignment.Solid, Alignment.InvulnerableFriendly);
            physics.AddCollisionRule(Alignment.Solid, Alignment.InvulnerableEnemy);
        }
        
        /// <summary>
        /// Recomputes both viewports. The GUI takes the UI area first, then the game area.
        /// </summary>
        public override void GameWindowResized()
        {
            base.GameWindowResized();

            Rectangle[] rects = SetView();

            gui.GameWindowResized(rects[1], rects[0]);
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            levelHandler.MusicUpdate();
           
            // The base update always receives false for coveredByOtherScreen. The real value is
            // used only in the game over fade below.
            base.Update(gameTime, otherScreenHasFocus, false);

            if (storyManager.GameOver)
            {
                GameOverEvent(gameTime, otherScreenHasFocus, coveredByOtherScreen);
                // Returning here means a game over always takes precedence over a stage clear in
                // the same frame.
                return;
            }
            else if (storyManager.StageCleared)
            {
                StageClearedEvent();
            }
        }

        public override void UnloadContent()
        {
            Z.Game.TargetElapsedTime = new TimeSpan(ticks);

            // Wall-clock time since CreateComponents is scaled by timeProgressP before it is
            // recorded.
            ResultManager.GetData.StateOfGame.AddPlayedTime((long)((DateTime.Now - startTime).Ticks * timeProgressP), GameData.GetData.GameMode, GameData.GetData.Coop,
                                GameData.GetData.ShipIndex[1]);
            ResultManager.SaveScores();

            base.UnloadContent();

            // This closes StupidLinker only after the base unload has run.
            StupidLinker.Close();
        }

        private void GameOverEvent(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            
            // Nothing happens until 4 seconds after the story's end time. The first frame past
            // that calls GameOver; later frames run the transition.
            if (zTime.TotalTime.TotalSeconds > storyManager.EndTime + 4)
            {
                if (!gameOvered)
                {
                    GameOver();
                    return;
                }

                TransitionStuff(gameTime, otherScreenHasFocus, false);

                if (coveredByOtherScreen)
                {
                    // The fade moves by 1/32 per update and is clamped to 0..1, so a full fade
                    // takes 32 updates.
                    pauseAlpha = Math.Min(pauseAlpha + 1f / 32, 1);
                }
                else
                {
                    pauseAlpha = Math.Max(pauseAlpha - 1f / 32, 0);
                }
            }
        }

        private void GameOver()
        {
            gameOvered = true;

            GameData.GetData.Score = storyManager.TotalScore;

            // Replays and results with GameIndex -1 are not recorded. Score Attack runs also
            // finalize their replay with the finished result.
            if (!GameData.GetData.IsReplay() && GameData.GetData.Results.GameIndex != -1)
            {
                ScoreResult result = GameData.GetData.Results;

                result.GameEnded();
                result.ShipIndex = GameData.GetData.ShipIndex[1];
                result.Ship2Index = GameData.GetData.ShipIndex[2];

                ResultManager.GetData.AddScore(result);
                ResultManager.SaveScores();

                if ((GameData.GetData.GameMode & GameModeEnum.ScoreAttack) == GameModeEnum.ScoreAttack)
                {
                    ReplayRecord.CurrentReplay.FinalizeReplay(result);
                }
            }

            gui.HideGameOver();

            // A non-replay Score Attack run goes to the upload screen; everything else goes to the
            // game over screen.
            if ((GameData.GetData.GameMode & GameModeEnum.ScoreAttack) == GameModeEnum.ScoreAttack && !GameData.GetData.IsReplay())
            {
                ScreenManager.AddScreen(new UploadScoreScreen(generalContent, true), ControllingPlayer);
            }
            else
            {
                ScreenManager.AddScreen(new GameOverScreen(generalContent), ControllingPlayer);
            }
        }

        private void StageClearedEvent()
        {
            float endTime;

            // Stages that grant a new secondary weapon get 5 more seconds, and then 6.300025
            // seconds more before the stage results are committed.
            if (GuiManager.NewSecondaryWeaponStage())
                endTime = storyManager.EndTime + 5;
            else
                endTime = storyManager.EndTime;

            if (zTime.TotalTime.TotalSeconds > endTime + 6.300025f)
            {
                // The weapon indices in use become the originals that the next stage starts from.
                GameData.GetData.OriginalRearWeaponIndex[0] = GameData.GetData.RearWeaponIndex[0];
                GameData.GetData.OriginalRearWeaponIndex[1] = GameData.GetData.RearWeaponIndex[1];

                GameData.GetData.OriginalMainWeaponIndex[0] = GameData.GetData.MainWeaponIndex[0];
                GameData.GetData.OriginalMainWeaponIndex[1] = GameData.GetData.MainWeaponIndex[1];

                GameData.GetData.ItemValue = storyManager.ItemValue;

                GameData.GetData.SavePerks();
                
                GameData.GetData.ShipPoints = storyManager.Points;
                GameData.GetData.Score = storyManager.TotalScore;

                string lvl = "level" + ZLib.AddNulls((GameData.GetData.NextLevelIndex + 1).ToString());
                GameData.GetData.NextLevel = lvl;

                // The level score is only this stage's gain: TotalScore minus the score at the
                // stage start.
                GameData.GetData.Results.AddLevelScore(storyManager.levelIndex - 1, storyManager.TotalScore - storyManager.StartScore,
                    storyManager.RepairScore,
                    GameData.GetData.Difficulty, storyManager.MultiplierAverage);

                for (int i = 0; i < playerManager.Ships.Count; i++)
                {
                    // A killed ship is carried over with health 1. Other ships keep their
                    // remaining hit points as a rounded percentage of their maximum.
                    if (playerManager.Ships[i].Killed)
                    {
                        GameData.GetData.ShipHealth[i] = 1;       
                    }
                    else
                    {
                        GameData.GetData.ShipHealth[i] = (int)Math.Round(playerManager.Ships[i].HitPoints / playerManager.Ships[i].MaxHitPoints * 100);
                    }
                }

                
                // Practice mode stops after the results are recorded: it does not save and opens
                // the game over screen only while this screen is active.
                if ((GameData.GetData.GameMode & GameModeEnum.Practise) == GameModeEnum.Practise)
                {
                    if (IsActive)
                    {
                        ScreenManager.AddScreen(new GameOverScreen(generalContent), ControllingPlayer);
                    }

                    return;
                }

                // Saving is skipped when the whole game is cleared, and also when DataModifier
                // refuses it.
                if (DataModifier.AllowSaving(GameData.GetData) && !storyManager.GameCleared)
                {
                    GameData.GetData.SaveData();
                }

                // The next screen is chosen in this order: game cleared, then a replay with no
                // more recorded stages, then survival ships (another game screen), then tutorial
                // to the main menu, and otherwise the upgrade screen.
                if (storyManager.GameCleared)
                {
                    if (GameData.GetData.GameMode == GameModeEnum.StoryMode)
                    {
                        LoadingScreen.Load(ScreenManager, true, PlayerIndex.One, new MissionBriefingScreen(generalContent));
                    }
                    else
                    {
                        IMusicService ms = (IMusicService)Z.Services.GetService(typeof(IMusicService));
                        ms.PlaySong("zfanfaari", 0.5f, false);
                        LoadingScreen.Load(screenManager, true, null, new GameClearedScreen(generalContent));
                    }
                }
                else if (GameData.GetData.IsReplay() && ReplayRecord.CurrentReplay.StageReplays.Count < GameData.GetData.NextLevelIndex)
                {
                   

                    if (IsActive)
                    {
                        screenManager.AddScreen(new GameOverScreen(generalContent), null);
                    }
                }
                else if (GameData.GetData.IfSurvivalShips())
                {
                    LoadingScreen.Load(ScreenManager, true, PlayerIndex.One, new RaldevelGameScreen(generalContent));
                }
                else if (GameData.GetData.GameMode == GameModeEnum.Tutorial)
                {
                    LoadingScreen.Load(screenManager, false, null, new MainMenuScreen(generalContent));
                }
                else
                {
                    LoadingScreen.Load(ScreenManager, false, PlayerIndex.One, new UpgradeScreen(generalContent));
                }
            }
        }

        public override void HandleInput(IInputService input)
        {
            base.HandleInput(input);

            // During a game over, a pause goes straight to GameOver. Otherwise Score Attack allows
            // a new pause only after a one-second gap, except in replays.
            if (input.IsPauseGame() || paused)
            {
                if (storyManager.GameOver)
                {
                    GameOver();
                }
                else if ((GameData.GetData.GameMode & GameModeEnum.ScoreAttack) != GameModeEnum.ScoreAttack ||
                    zTime.TotalF > canPauseAgain || GameData.GetData.IsReplay())
                {
                    canPauseAgain = zTime.TotalF + 1;
                    ScreenManager.AddScreen(new PauseMenuScreen(generalContent), ControllingPlayer);
                }
            }

            // In replays the bound keys or pad buttons 5, 4 and 6 set playback to 240, 60 and 30
            // frames, which is four times, normal and half speed at MaxFps 60.
            if (GameData.GetData.IsReplay())
            {
                if (GlobalSettings.GetSettings.ActiveController[0] == Controller.KeyBoard)
                {
                    if (input.Keyboard.IsNewKeyPress(GlobalSettings.GetSettings.BindKeys[5]))
                    {
                        SpeedChange(240);
                    }

                    if (input.Keyboard.IsNewKeyPress(GlobalSettings.GetSettings.BindKeys[4]))
                    {
                        SpeedChange(60);
                    }

                    if (input.Keyboard.IsNewKeyPress(GlobalSettings.GetSettings.BindKeys[6]))
                    {
                        SpeedChange(30);
                    }
                }
                else
                {
                    if (input.GetGamePadState(PlayerIndex.One).IsNewButtonPress(GlobalSettings.GetSettings.BindGamePad[5]))
                    {
                        SpeedChange(240);
                    }

                    if (input.GetGamePadState(PlayerIndex.One).IsNewButtonPress(GlobalSettings.GetSettings.BindGamePad[4]))
                    {
                        SpeedChange(60);
                    }

                    if (input.GetGamePadState(PlayerIndex.One).IsNewButtonPress(GlobalSettings.GetSettings.BindGamePad[6]))
                    {
                        SpeedChange(30);
                    }
                }
            }
        }

        /// <summary>
        /// Converts a playback rate into a frame time. At MaxFps 60, a rate of 240 gives 169400 *
        /// 60 / 240 = 42350 ticks. The rate is clamped to 10..900 first.
        /// </summary>
        private void SpeedChange(double frames)
        {
            frames *= GameData.GetData.MaxFps / 60;
            speedChangeFrames = ZMath.KeepInsideBounds(frames, 10, 900);
            screenManager.Game.TargetElapsedTime = new TimeSpan((long)(ticks * 60 / speedChangeFrames));
        }

        public override void LoadContent()
        {
            base.LoadContent();

            IMedalManagerService mm = (IMedalManagerService)Z.Services.GetService(typeof(IMedalManagerService));
            mm.ReloadContent();
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            // On the first draw only, this forces a full garbage collection and waits for
            // finalizers.
            if (!started)
            {
                started = true;
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
        }
    }
}
