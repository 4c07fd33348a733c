/*
 * Hosts every main-menu panel on one screen, keeps one of them shown through `active`, and moves
 * between them by reading the MenuPosition that the active panel sets while it handles input.
 * CreateComponents builds all panels hidden, adds a camera, particles and stars behind them, and
 * picks either the name selector or the main menu as the first active panel. HandleInput maps each
 * position to a panel switch, a TutorialWarningScreen popup or a game start. The popupped flag
 * carries state from the pass that opens a warning to the next pass that sees the same position.
 * StartNewGame resets per-player data and raises NewGameWarningStatus, then Start picks player
 * one's controller and loads either the game screen or the upgrade screen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using DordeRel.Audio;
using DordeRel.Common;
using DordeRel.Graphics;
using DordeRel.Graphics.Particles;
using DordeRel.Input;
using DordeRel.Screen;
using Saviors.Saviors.Common;
using Vector3 = Microsoft.Xna.Framework.Vector3;
using Raldevel.Common;
using Raldevel.Gui;
using Raldevel.Gui.MainMenu;
using Raldevel.Gui.Popup;
using Raldevel.Result;
using Raldevel.Story;


namespace Raldevel.Screen
{
    /// <summary>
    /// Main Menu Screen.
    /// </summary>
    public class MainMenuScreen : GamePlayScreen
    {
        /// <summary>
        /// Records whether GameMode was StoryMode when the DifficultySelect warning opened; it is
        /// read when that position is seen again with popupped set.
        /// </summary>
        bool wasStoryBefore;
        /// <summary>
        /// True from the pass that adds a TutorialWarningScreen until the next pass that handles
        /// the same MenuPosition. It is shared by the NewScoreAttack, Practise and DifficultySelect
        /// cases, and each of them clears it when it resolves.
        /// </summary>
        bool popupped;

        /// <summary>
        /// The panel that receives input and whose MenuPosition drives navigation; after
        /// CreateComponents it changes only through SwitchTo.
        /// </summary>
        BaseMainMenuGui active;

        ResultsGui resultsGui;
        ScoresGui scoresGui;
        HighScoresGui highScoresGui;
        LoadReplayMenu replayGui;
        ReplayStageSelect replayStageGui;
        PlayerNameSelector nameSelector;
        MainMenuGui mainMenuGui;
        NewGameMenu newGameMenu;
        NewScoreAttackMenu newScoreAttackMenu;
        DifficultySelectMenu difficultySelectMenu;
        SettingsGui settingsGui;
        ControlSetupGui controlSetupGui;
        HelpSelectGui helpGui;
        HelpStoryMode storyHelpGui;
        HelpSurvivalMode survivalHelpGui;
        HelpArcadeMode arcadeHelpGui;
        CreditsGui creditsGui;
        /// <summary>
        /// Held as the base panel type because this screen only shows, hides and switches to it.
        /// </summary>
        BaseMainMenuGui medalsGui;
        BaseMainMenuGui practiseGui;
        /// <summary>
        /// Kept in a field because it is added both to the component list and to gContainer.
        /// </summary>
        ParticleEngine particleEngine;
        ControllerSelectGui controllerSelectGui;

        /// <summary>
        /// Main Menu Screen.
        /// </summary>
        /// <param name="generalContent"></param>
        public MainMenuScreen(ContentManager generalContent)
            : base(generalContent)
        {
            updateOnBackground = true;
        }

        /// <summary>
        /// Create screen components.
        /// </summary>
        protected override void CreateComponents()
        {
            // The `as` result is used without a null check, so the music service must be
            // registered before this screen builds its components.
            IMusicService music = Z.Services.GetService(typeof(IMusicService)) as IMusicService;
            music.ResumeMenuMusic();

            // Clamps the stored status to at most 3 each time the menu is built, so a stored 4
            // becomes 3. HandleInput compares the status against 1, 2 and 3 to decide which
            // warning to show.
            if (ResultManager.GetData.StateOfGame.NewGameWarningStatus > 3)
            {
                ResultManager.GetData.StateOfGame.NewGameWarningStatus = 3;
            }

            particleEngine = new ParticleEngine(stageContent);

            // A camera at z = 1000 looking at the origin is added to the component list before the
            // particle engine and the star creator.
            CameraManager cameras = new CameraManager();
            Camera camera = new Camera();
            camera.Position = new Vector3(0, 0, 1000);
            camera.LookAt = Vector3.Zero;
            cameras.CurrentCamera = camera;
            components.Add(cameras);

            components.Add(particleEngine);

            components.Add(new MainMenuStarCreator());

            // Every panel starts hidden; only the one chosen as `active` is made visible, after
            // the medal bootup check.
            resultsGui = new ResultsGui(ScreenManager.SpriteBatch, stageContent);
            resultsGui.Visible = false;
            scoresGui = new ScoresGui(ScreenManager.SpriteBatch, stageContent, true);
            scoresGui.Visible = false;
            highScoresGui = new HighScoresGui(ScreenManager.SpriteBatch, stageContent, true);
            highScoresGui.Visible = false;
            replayGui = new LoadReplayMenu(ScreenManager, ScreenManager.SpriteBatch, stageContent, true);
            replayGui.Visible = false;
            replayStageGui = new ReplayStageSelect(ScreenManager, ScreenManager.SpriteBatch, stageContent, true);
            replayStageGui.Visible = false;
            nameSelector = new PlayerNameSelector(ScreenManager.SpriteBatch, stageContent, true);
            nameSelector.Visible = false;
            mainMenuGui = new MainMenuGui(ScreenManager.SpriteBatch, stageContent, ScreenManager);
            mainMenuGui.Visible = false;
            settingsGui = new SettingsGui(screenManager, ScreenManager.SpriteBatch, stageContent, true);
            settingsGui.Visible = false;
            controlSetupGui = new ControlSetupGui(ScreenManager.SpriteBatch, stageContent, true);
            controlSetupGui.Visible = false;
            helpGui = new HelpSelectGui(screenManager.SpriteBatch, stageContent);
            helpGui.Visible = false;
            storyHelpGui = new HelpStoryMode(screenManager.SpriteBatch, stageContent, true);
            storyHelpGui.Visible = false;
            survivalHelpGui = new HelpSurvivalMode(screenManager.SpriteBatch, stageContent, true);
            survivalHelpGui.Visible = false;
            arcadeHelpGui = new HelpArcadeMode(screenManager.SpriteBatch, stageContent, true);
            arcadeHelpGui.Visible = false;
            creditsGui = new CreditsGui(screenManager.SpriteBatch, stageContent);
            creditsGui.Visible = false;
            newGameMenu = new NewGameMenu(ScreenManager.SpriteBatch, stageContent);
            newGameMenu.Visible = false;
            practiseGui = new PractiseModeMenu(ScreenManager.SpriteBatch, stageContent, ScreenManager);
            practiseGui.Visible = false;
            newScoreAttackMenu = new NewScoreAttackMenu(ScreenManager.SpriteBatch, stageContent);
            newScoreAttackMenu.Visible = false;
            difficultySelectMenu = new DifficultySelectMenu(ScreenManager.SpriteBatch, stageContent);
            difficultySelectMenu.Visible = false;
            medalsGui = new MedalsMenu(ScreenManager.SpriteBatch, stageContent, true);
            medalsGui.Visible = false;
            controllerSelectGui = new ControllerSelectGui(ScreenManager.SpriteBatch, stageContent);
            controllerSelectGui.Visible = false;

            // Each panel must be in `components` for GameWindowResized to reach it, because that
            // method only walks this list.
            components.Add(resultsGui);
            components.Add(scoresGui);
            components.Add(highScoresGui);
            components.Add(replayGui);
            components.Add(replayStageGui);
            components.Add(nameSelector);
            components.Add(controllerSelectGui);
            components.Add(mainMenuGui);
            components.Add(settingsGui);
            components.Add(controlSetupGui);
            components.Add(helpGui);
            components.Add(storyHelpGui);
            components.Add(survivalHelpGui);
            components.Add(arcadeHelpGui);
            components.Add(creditsGui);
            components.Add(newGameMenu);
            components.Add(newScoreAttackMenu);
            components.Add(practiseGui);
            components.Add(difficultySelectMenu);
            components.Add(medalsGui);

            // While the saved name is still the literal "player", the menu opens on the name
            // selector rather than the main menu.
            if (GlobalSettings.GetSettings.PlayerName == "player")
            {
                active = nameSelector;
            }
            else
            {
                active = mainMenuGui;
            }

            gContainer.AddObject(particleEngine);

            // FirstStartBootup runs only while the service container holds no
            // IMedalManagerService.
            if (Z.Services.GetService(typeof(IMedalManagerService)) == null)
            {
                FirstStartBootup();
            }

            // The chosen panel is shown only after all other setup calls above it have run.
            active.Visible = true;

            GameData.Reload();

            // Like the music service, this `as` result is used directly, so the high score service
            // must already be registered.
            IHighScoreServerService hs = Z.Services.GetService(typeof(IHighScoreServerService)) as IHighScoreServerService;
            hs.CreateScreen();
        }

        /// <summary>
        /// Bootup some classes not tied to the services on their first DISK start.
        /// </summary>
        private void FirstStartBootup()
        {
            // The MedalManager is added to the game's own component collection so the game owns
            // it, and is then initialized immediately.
            MedalManager med = new MedalManager(screenManager.Game, screenManager);
            screenManager.Game.Components.Add(med);
            med.Initialize();
        }

        /// <summary>
        /// Preload.
        /// </summary>
        protected override void Preload()
        {
            // Paired with StupidLinker.Close in UnloadContent. The Continue case reads and writes
            // StupidLinker's coop flags while the menu is loaded.
            StupidLinker.Initialize();
        }

        /// <summary>
        /// Unload Content.
        /// </summary>
        public override void UnloadContent()
        {
            base.UnloadContent();
            // Closed after the base class has unloaded the screen's content.
            StupidLinker.Close();
        }

        /// <summary>
        /// Handle input.
        /// </summary>
        /// <param name="input"></param>
        public override void HandleInput(IInputService input)
        {
            base.HandleInput(input);
            // The active panel handles input first and may set its MenuPosition. The switch below
            // acts on that value in the same call, and positions without a case leave the menu as
            // it is.
            active.HandleInput(input, -1);
            switch (active.MenuPosition)
            {
                case MainMenuPosition.MainMenu:
                    SwitchTo(mainMenuGui);
                    break;
                case MainMenuPosition.NewGameMenu:
                    SwitchTo(newGameMenu);
                    break;
                case MainMenuPosition.NewScoreAttack:
                    // Below status 2 a warning popup is shown first. Status 0 uses the NoTutorial
                    // layout and status 1 uses NoStoryMode; at 2 or above the score attack menu
                    // opens directly.
                    if (ResultManager.GetData.StateOfGame.NewGameWarningStatus < 2)
                    {
                        // Reached on the pass after the warning was added. The branch reads
                        // whatever GameMode holds now: StoryMode opens difficulty select, Tutorial
                        // starts a new game, and any other mode clears the position so nothing
                        // else happens.
                        if (popupped)
                        {
                            if (GameData.GetData.GameMode == GameModeEnum.StoryMode)
                            {
                                SwitchTo(difficultySelectMenu);
                            }
                            else if (GameData.GetData.GameMode == GameModeEnum.Tutorial)
                            {
                                StartNewGame();
                            }
                            else
                            {
                                active.MenuPosition = MainMenuPosition.NoChange;
                            }
                            popupped = false;
                        }
                        else
                        {
                            TutorialWarningGui.TutorialWarningLayout layout;
                            if (ResultManager.GetData.StateOfGame.NewGameWarningStatus < 1)
                            {
                                layout = TutorialWarningGui.TutorialWarningLayout.NoTutorial;
                            }
                            else
                            {
                                layout = TutorialWarningGui.TutorialWarningLayout.NoStoryMode;
                            }
                            // GameMode is set to Survival before the popup opens, so if it is
                            // still Survival when this position is seen again, the NoChange branch
                            // above is taken.
                            GameData.GetData.GameMode = GameModeEnum.Survival;
                            ScreenManager.AddScreen(new TutorialWarningScreen(layout, true, generalContent), ControllingPlayer);
                            popupped = true;
                        }
                    }
                    else
                    {
                        popupped = false;
                        SwitchTo(newScoreAttackMenu);
                    }
                    break;
                case MainMenuPosition.NewGame:
                    StartNewGame();
                    break;
                // Tutorial mode is set before StartNewGame, which gives it a fixed ship, level and
                // difficulty.
                case MainMenuPosition.Tutorial:
                    GameData.GetData.GameMode = GameModeEnum.Tutorial;
                    StartNewGame();
                    break;
                case MainMenuPosition.Practise:
                    // Below status 3 the NoClear warning is shown. When this position is seen
                    // again with popupped set, it only clears the position, so practise never
                    // opens from this path.
                    if (ResultManager.GetData.StateOfGame.NewGameWarningStatus < 3)
                    {
                        if (popupped)
                        {
                            active.MenuPosition = MainMenuPosition.NoChange;
                            popupped = false;
                        }
                        else
                        {
                            ScreenManager.AddScreen(new TutorialWarningScreen(TutorialWarningGui.TutorialWarningLayout.NoClear, false, generalContent), ControllingPlayer);
                            popupped = true;
                        }
                    }
                    else
                    {
                        // At status 3 or above, GameClearedOrPractise is marked before the
                        // practise menu opens; DifficultySelect later reads this flag when the
                        // status is 4.
                        ResultManager.GetData.StateOfGame.GameClearedOrPractise = true;
                        popupped = false;
                        SwitchTo(practiseGui);
                    }
                    break;
                case MainMenuPosition.Continue:
                    // GameData is reloaded, and nothing happens unless the reloaded data says a
                    // game was started.
                    GameData.Reload();
                    if (GameData.GetData.GameStarted)
                    {
                        // A coop continue takes two passes. The first sets CoopContinued and opens
                        // controller select. The next Continue finds CoopContinued set, clears it
                        // and starts the game.
                        if (GameData.GetData.Coop && !StupidLinker.CoopContinued)
                        {
                            StupidLinker.CoopContinued = true;
                            StupidLinker.CoopFlag = true;
                            SwitchTo(controllerSelectGui);
                        }
                        else
                        {
                            StupidLinker.CoopContinued = false;
                            Start();
                        }
                    }
                    break;
                case MainMenuPosition.ControllerSelect:
                    SwitchTo(controllerSelectGui);
                    break;
                case MainMenuPosition.DifficultySelect:
                    // Coming from controller select, FromScoreAttack follows the ScoreAttack bit
                    // of GameMode, which is tested as a flag with &. Coming from the score attack
                    // menu, it is always true.
                    if (active == controllerSelectGui)
                    {
                        if ((GameData.GetData.GameMode & GameModeEnum.ScoreAttack) == GameModeEnum.ScoreAttack)
                        {
                            difficultySelectMenu.FromScoreAttack = true;
                            SwitchTo(difficultySelectMenu);
                        }
                        else
                        {
                            difficultySelectMenu.FromScoreAttack = false;
                            SwitchTo(difficultySelectMenu);
                        }
                    }
                    else if (active == newScoreAttackMenu)
                    {
                        difficultySelectMenu.FromScoreAttack = true;
                        SwitchTo(difficultySelectMenu);
                    }
                    else if (ResultManager.GetData.StateOfGame.NewGameWarningStatus < 2 && GameData.GetData.IfSurvivalShips()
                        || ResultManager.GetData.StateOfGame.NewGameWarningStatus < 1
                        || GameData.GetData.OldGameInProgress() && ResultManager.GetData.StateOfGame.NewGameWarningStatus <= 3)
                    {
                        if (popupped)
                        {
                            // On the return pass, Tutorial starts a game. StoryMode opens
                            // difficulty select only if the mode was not StoryMode when the popup
                            // opened, or if the status is exactly 1. Every other case clears the
                            // position.
                            if (GameData.GetData.GameMode == GameModeEnum.Tutorial)
                            {
                                StartNewGame();
                            }
                            else if (GameData.GetData.GameMode == GameModeEnum.StoryMode
                                && (!wasStoryBefore || ResultManager.GetData.StateOfGame.NewGameWarningStatus == 1))
                            {
                                difficultySelectMenu.FromScoreAttack = false;
                                SwitchTo(difficultySelectMenu);
                            }
                            else
                            {
                                active.MenuPosition = MainMenuPosition.NoChange;
                            }
                            popupped = false;
                        }
                        else
                        {
                            wasStoryBefore = GameData.GetData.GameMode == GameModeEnum.StoryMode;
                            TutorialWarningGui.TutorialWarningLayout layout;
                            // Status 0 gives NoTutorial and status 1 gives NoStoryMode.
                            // OldGameInProgress is reached only through the third condition, with
                            // status 2 or 3.
                            if (ResultManager.GetData.StateOfGame.NewGameWarningStatus < 1)
                            {
                                layout = TutorialWarningGui.TutorialWarningLayout.NoTutorial;
                            }
                            else if (ResultManager.GetData.StateOfGame.NewGameWarningStatus < 2)
                            {
                                layout = TutorialWarningGui.TutorialWarningLayout.NoStoryMode;
                            }
                            else
                            {
                                layout = TutorialWarningGui.TutorialWarningLayout.OldGameInProgress;
                            }

                            // The second constructor argument is the current IfSurvivalShips
                            // result; in the NewScoreAttack case it is always true.
                            ScreenManager.AddScreen(new TutorialWarningScreen(layout, GameData.GetData.IfSurvivalShips(), generalContent), ControllingPlayer);
                            popupped = true;
                        }
                    }
                    else
                    {
                        // A status of 4 drops back to 2 unless the game was cleared or practise
                        // was entered.
                        if (ResultManager.GetData.StateOfGame.NewGameWarningStatus == 4 && !ResultManager.GetData.StateOfGame.GameClearedOrPractise)
                        {
                            ResultManager.GetData.StateOfGame.NewGameWarningStatus = 2;
                        }
                        popupped = false;
                        difficultySelectMenu.FromScoreAttack = false;

                        SwitchTo(difficultySelectMenu);
                    }
                    break;
                case MainMenuPosition.Settings:
                    SwitchTo(settingsGui);
                    break;
                case MainMenuPosition.Controls:
                    SwitchTo(controlSetupGui);
                    break;
                case MainMenuPosition.Results:
                    SwitchTo(resultsGui);
                    break;
                case MainMenuPosition.Replays:
                    SwitchTo(replayGui);
                    break;
                case MainMenuPosition.ReplayStageSelect:
                    SwitchTo(replayStageGui);
                    break;
                case MainMenuPosition.Help:
                    SwitchTo(helpGui);
                    break;
                case MainMenuPosition.Story_Gameplay:
                    SwitchTo(storyHelpGui);
                    break;
                case MainMenuPosition.Survival_Gameplay:
                    SwitchTo(survivalHelpGui);
                    break;
                case MainMenuPosition.Arcade_Gameplay:
                    SwitchTo(arcadeHelpGui);
                    break;
                case MainMenuPosition.Credits:
                    // FromHelp is set to true here only when credits are opened from the help
                    // panel; this code never sets it back to false.
                    if (active is HelpSelectGui)
                    {
                        creditsGui.FromHelp = true;
                    }
                    SwitchTo(creditsGui);
                    break;
                case MainMenuPosition.Scores:
                    SwitchTo(scoresGui);
                    break;
                case MainMenuPosition.High_Scores:
                    SwitchTo(highScoresGui);
                    break;
                case MainMenuPosition.Medals:
                    SwitchTo(medalsGui);
                    break;
                case MainMenuPosition.ChangeName:
                    SwitchTo(nameSelector);
                    break;
                case MainMenuPosition.ApplySettings:
                    (screenManager.Game as ZGame).ResetGraphics();
                    active.MenuPosition = MainMenuPosition.MainMenu;
                    break;
            }
        }

        /// <summary>
        /// Start up a new game.
        /// </summary>
        private void StartNewGame()
        {
            // After the wipe, both player slots (0 and 1) get "rocket" as their current and
            // original secondary weapon, zero for all four weapon indices, and no perks.
            DataModifier.WipeGame();
            for (int i = 0; i < 2; i++)
            {
                GameData.GetData.OriginalSecondaryWeapon[i] = GameData.GetData.SecondaryWeapon[i] = "rocket";
                GameData.GetData.OriginalRearWeaponIndex[i] = GameData.GetData.OriginalMainWeaponIndex[i] = GameData.GetData.RearWeaponIndex[i] = GameData.GetData.MainWeaponIndex[i] = 0;
                GameData.GetData.AvailablePerks[i] = 0;
            }
            if (GameData.GetData.GameMode != GameModeEnum.Survival)
            {
                // Only think about this for survival ships, for all the others just don't write data into it.
                GameData.GetData.ShipIndex[1] = 0;
                GameData.GetData.ShipIndex[2] = 0;
            }
            // Any non-tutorial, non-replay start raises a status of 0 or 1 to 2; a status of 2 or
            // 3 is left unchanged.
            if (GameData.GetData.GameMode != GameModeEnum.Tutorial && GameData.GetData.IsReplay() == false
                && ResultManager.GetData.StateOfGame.NewGameWarningStatus < 2)
            {
                ResultManager.GetData.StateOfGame.NewGameWarningStatus = 2;
            }
            // The tutorial raises the status to at least 1 and forces ship 1 in ShipIndex slots 1
            // and 2, "level00", difficulty 1 and no coop.
            if (GameData.GetData.GameMode == GameModeEnum.Tutorial)
            {
                if (ResultManager.GetData.StateOfGame.NewGameWarningStatus < 1)
                {
                    ResultManager.GetData.StateOfGame.NewGameWarningStatus = 1;
                }
                GameData.GetData.ShipIndex[1] = 1;
                GameData.GetData.ShipIndex[2] = 1;
                GameData.GetData.NextLevel = "level00";
                GameData.GetData.Difficulty = 1;
                GameData.GetData.Coop = false;
            }
            Start();
        }

        /// <summary>
        /// Start the game.
        /// </summary>
        private void Start()
        {
            IInputService keyComp2 = Z.Services.GetService(typeof(IInputService)) as IInputService;
            // Initial setup, choose keyboard layout.
            if (!GameData.GetData.Coop)
            {
                // This check uses IsKeyPress, not IsNewKeyPress, so holding that key of the second
                // binding set is enough. It swaps the two key binding sets, makes the keyboard
                // player one's controller, moves the previous controller to slot 1, and saves the
                // settings.
                if (keyComp2.Keyboard.IsKeyPress(GlobalSettings.GetSettings.BindKeys2[4]))
                {
                    GlobalSettings.GetSettings.ActiveController[1] = GlobalSettings.GetSettings.ActiveController[0];
                    GlobalSettings.GetSettings.ActiveController[0] = Controller.KeyBoard;
                    Keys[] backup = GlobalSettings.GetSettings.BindKeys;
                    GlobalSettings.GetSettings.BindKeys = GlobalSettings.GetSettings.BindKeys2;
                    GlobalSettings.GetSettings.BindKeys2 = backup;
                    GlobalSettings.GetSettings.SaveSettings();
                }
                // The first device in the order keyboard, pad 1, pad 2, pad 3, pad 4 that is not
                // already controller 0 and has a confirm input becomes controller 0, and the old
                // controller 0 moves to slot 1. For example, with GamePad1 in slot 0, a new Enter
                // press gives keyboard in slot 0 and GamePad1 in slot 1.
                if (GlobalSettings.GetSettings.ActiveController[0] != Controller.KeyBoard
                    && (keyComp2.Keyboard.IsKeyPress(GlobalSettings.GetSettings.BindKeys[4])
                        || keyComp2.Keyboard.IsNewKeyPress(Keys.Enter)
                        || keyComp2.Keyboard.IsNewKeyPress(Keys.Space)))
                {
                    GlobalSettings.GetSettings.ActiveController[1] = GlobalSettings.GetSettings.ActiveController[0];
                    GlobalSettings.GetSettings.ActiveController[0] = Controller.KeyBoard;
                }
                else if (GlobalSettings.GetSettings.ActiveController[0] != Controller.GamePad1
                    && (keyComp2.GetGamePadState(PlayerIndex.One).IsNewButtonPress(Buttons.A)
                        || keyComp2.GetGamePadState(PlayerIndex.One).IsNewButtonPress(Buttons.Start)))
                {
                    GlobalSettings.GetSettings.ActiveController[1] = GlobalSettings.GetSettings.ActiveController[0];
                    GlobalSettings.GetSettings.ActiveController[0] = Controller.GamePad1;
                }
                else if (GlobalSettings.GetSettings.ActiveController[0] != Controller.GamePad2
                    && (keyComp2.GetGamePadState(PlayerIndex.Two).IsNewButtonPress(Buttons.A)
                        || keyComp2.GetGamePadState(PlayerIndex.Two).IsNewButtonPress(Buttons.Start)))
                {
                    GlobalSettings.GetSettings.ActiveController[1] = GlobalSettings.GetSettings.ActiveController[0];
                    GlobalSettings.GetSettings.ActiveController[0] = Controller.GamePad2;
                }
                else if (GlobalSettings.GetSettings.ActiveController[0] != Controller.GamePad3
                    && (keyComp2.GetGamePadState(PlayerIndex.Three).IsNewButtonPress(Buttons.A)
                        || keyComp2.GetGamePadState(PlayerIndex.Three).IsNewButtonPress(Buttons.Start)))
                {
                    GlobalSettings.GetSettings.ActiveController[1] = GlobalSettings.GetSettings.ActiveController[0];
                    GlobalSettings.GetSettings.ActiveController[0] = Controller.GamePad3;
                }
                else if (GlobalSettings.GetSettings.ActiveController[0] != Controller.GamePad4
                    && (keyComp2.GetGamePadState(PlayerIndex.Four).IsNewButtonPress(Buttons.A)
                        || keyComp2.GetGamePadState(PlayerIndex.Four).IsNewButtonPress(Buttons.Start)))
                {
                    GlobalSettings.GetSettings.ActiveController[1] = GlobalSettings.GetSettings.ActiveController[0];
                    GlobalSettings.GetSettings.ActiveController[0] = Controller.GamePad4;
                }
            }

            // The tutorial, or a started game with survival ships, loads straight into the game
            // screen. Every other start goes through the upgrade screen first.
            if (GameData.GetData.GameMode == GameModeEnum.Tutorial)
            {
                LoadingScreen.Load(ScreenManager, true, PlayerIndex.One, new RaldevelGameScreen(generalContent));
            }
            else if (GameData.GetData.IfSurvivalShips() && GameData.GetData.GameStarted)
            {
                LoadingScreen.Load(ScreenManager, true, PlayerIndex.One, new RaldevelGameScreen(generalContent));
            }
            else
            {
                LoadingScreen.Load(ScreenManager, true, PlayerIndex.One, new UpgradeScreen(generalContent));
            }
        }

        /// <summary>
        /// Handle a standard window resize.
        /// </summary>
        public override void GameWindowResized()
        {
            base.GameWindowResized();
            // Every BaseMainMenuGui in the component list gets the new display area, hidden panels
            // included, so a panel already has its layout when SwitchTo later shows it.
            Rectangle rect = Z.DisplayArea;
            // Resize all main menu guis.
            foreach (ZComponent comp in components)
            {
                if (comp is BaseMainMenuGui)
                {
                    (comp as BaseMainMenuGui).GameWindowResized(rect);
                }
            }
        }

        /// <summary>
        /// Switch to this gui!
        /// </summary>
        /// <param name="gui"></param>
        private void SwitchTo(BaseMainMenuGui gui)
        {
            // Switching to the panel that is already active returns early and leaves its
            // MenuPosition as it is.
            if (active == gui)
            {
                return;
            }
            active.Visible = false;
            // Both the old and the new panel are reset to NoChange, so neither position triggers
            // another switch on the next pass. Selected is called only after the new panel is
            // visible.
            active.MenuPosition = MainMenuPosition.NoChange;
            active = gui;
            active.Visible = true;
            active.MenuPosition = MainMenuPosition.NoChange;
            active.Selected();
        }

        #region Initialize

        /// <summary>
        /// Initialize.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
        }

        #endregion
    }
}
