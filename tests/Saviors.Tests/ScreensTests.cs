using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using DordeRel.Common;
using DordeRel.Graphics;
using DordeRel.GUI;
using DordeRel.Screen;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Raldevel;
using Raldevel.Data;
using Raldevel.Gui;
using Raldevel.Gui.MainMenu;
using Raldevel.Level;
using Raldevel.Units;
using DordeRel.Input;
using Raldevel.Gui.Upgrade;
using Raldevel.Gui.Popup;
using Raldevel.Result;
using Raldevel.Screen;
using Raldevel.Story;
using Xunit;

namespace Saviors.Tests
{
    public class ScreensTests
    {
        public ScreensTests()
        {
            TestGame.Reset();
        }

        private static readonly MethodInfo setKeys = typeof(Keyboard).GetMethod("SetKeys", BindingFlags.NonPublic | BindingFlags.Static);

        /// <summary>
        /// Holds the key down for a frame and lets it go, as the keyboard of the game window reports it.
        /// </summary>
        internal static void Press(Keys key)
        {
            Hold(key);
            TestGame.Frames(1);
            Hold();
            TestGame.Frames(1);
        }

        /// <summary>
        /// Holds the keys down, as the keyboard of the game window reports them, until the next call.
        /// </summary>
        internal static void Hold(params Keys[] keys)
        {
            setKeys.Invoke(null, new object[] { new List<Keys>(keys) });
        }

        internal static T Top<T>() where T : GameScreen
        {
            return TestGame.Screens.GetScreens().OfType<T>().LastOrDefault();
        }

        internal static object Field(object owner, Type type, string name)
        {
            return type.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>
        /// The menu that takes the keys now: the main menu's shown GUI or the popup's.
        /// </summary>
        internal static InputUIManager ActiveMenu()
        {
            GameScreen top = TestGame.Screens.GetScreens().Last(s => !s.IgnoreFocus);
            if (top is MainMenuScreen)
                return (InputUIManager)Field(top, typeof(MainMenuScreen), "active");
            if (top is UpgradeScreen)
                return ((List<UpgradeGui>)Field(top, typeof(UpgradeScreen), "active"))[0];
            return (InputUIManager)Field(top, typeof(ZMenuScreen), "gUIManager");
        }

        internal static List<string> MenuTexts()
        {
            return ((List<ISelectableMenuItem>)Field(ActiveMenu(), typeof(InputUIManager), "menuItems"))
                .OfType<CombinedButton>().Where(b => b.Visible).Select(b => b.Text).ToList();
        }

        /// <summary>
        /// Moves down the shown menu to the button that reads the text and presses it.
        /// </summary>
        internal static void Choose(string text)
        {
            for (int i = 0; i < 80; i++)
            {
                InputUIManager menu = ActiveMenu();
                List<ISelectableMenuItem> items = (List<ISelectableMenuItem>)Field(menu, typeof(InputUIManager), "menuItems");
                CombinedButton button = items[(int)Field(menu, typeof(InputUIManager), "selected")] as CombinedButton;
                if (button != null && button.Selected && button.Text.StartsWith(text))
                {
                    Press(Keys.Enter);
                    TestGame.Frames(2);
                    return;
                }
                Press(Keys.Down);
            }
            Assert.Fail("no button " + text + " in " + string.Join(", ", MenuTexts()));
        }

        /// <summary>
        /// Runs frames until a screen of the type is on top and loaded.
        /// </summary>
        internal static T WaitFor<T>() where T : GameScreen
        {
            for (int i = 0; i < 600; i++)
            {
                GameScreen[] screens = TestGame.Screens.GetScreens();
                if (screens.Length > 0 && screens.Last(s => !s.IgnoreFocus) is T && screens.Last(s => !s.IgnoreFocus).ScreenState == ScreenState.Active)
                    return (T)screens.Last(s => !s.IgnoreFocus);
                TestGame.Frames(1);
            }
            throw new Exception(typeof(T).Name + " never came; screens: " + string.Join(", ", TestGame.Screens.GetScreens().Select(s => s.GetType().Name)));
        }

        /// <summary>
        /// A freshly loaded main menu for a player who has given a name.
        /// </summary>
        internal static MainMenuScreen MainMenu(string name = "tester")
        {
            GlobalSettings.GetSettings.PlayerName = name;
            LoadingScreen.Load(TestGame.Screens, false, null, new MainMenuScreen(TestGame.Game.Content));
            return WaitFor<MainMenuScreen>();
        }

        [Fact]
        public void MainMenuAsksTheNameUntilThePlayerHasGivenOne()
        {
            MainMenu("player");
            Assert.IsType<PlayerNameSelector>(ActiveMenu());
            Assert.NotNull(Z.Services.GetService(typeof(IMedalManagerService)));

            MainMenu();
            Assert.IsType<MainMenuGui>(ActiveMenu());
        }

        [Fact]
        public void TutorialStartsFromNewGamePausesAndQuitsToTheMainMenu()
        {
            MainMenu();
            Choose("New game");
            Choose("Tutorial");
            RaldevelGameScreen stage = WaitFor<RaldevelGameScreen>();
            Assert.Equal("level00", GameData.GetData.NextLevel);
            Assert.Equal(GameModeEnum.Tutorial, GameData.GetData.GameMode);
            TestGame.Frames(30);
            // The ship is kept inside a play area that has height from the first frame, and the physics gets its edges.
            Assert.False(float.IsNaN(((Raldevel.Player.PlayerManager)Field(stage, typeof(RaldevelGameScreen), "playerManager")).Ships[0].Position.X));
            Assert.Equal(4, ((System.Collections.IList)Field(Field(stage, typeof(RaldevelGameScreen), "physics"), typeof(NFysics.Common.PhysicsEngineCoordinatedBox), "walls")).Count);

            Press(Keys.Escape);
            WaitFor<PauseMenuScreen>();
            Choose("Resume");
            Assert.Same(stage, WaitFor<RaldevelGameScreen>());

            Press(Keys.Escape);
            WaitFor<PauseMenuScreen>();
            Choose("Quit");
            WaitFor<MainMenuScreen>();
        }

        [Fact]
        public void TutorialFightLeadsToTheNextLessonOnceItsAttackersAreGone()
        {
            MainMenu();
            Choose("New game");
            Choose("Tutorial");
            WaitFor<RaldevelGameScreen>();
            TutorialGui tutorial = (TutorialGui)Z.Services.GetService(typeof(ITutorialGui));
            ILevelService level = (ILevelService)Z.Services.GetService(typeof(ILevelService));
            // the pilot hears each lesson out and presses fire, up to the first fight
            for (int i = 0; i < 3000 && (int)Field(tutorial, typeof(TutorialGui), "stage") < 7; i++)
                Press(GlobalSettings.GetSettings.BindKeys[(int)KeyAction.Fire]);
            Assert.Equal(3, level.Phase);

            IUnitEngineService units = (IUnitEngineService)Z.Services.GetService(typeof(IUnitEngineService));
            for (int i = 0; i < 3000 && level.Phase == 3; i++)
            {
                foreach (Enemy enemy in units.Enemies.OfType<Enemy>())
                    enemy.Ship.HitPoints = 0;
                TestGame.Frames(1);
            }
            Assert.Equal(4, level.Phase);
            TestGame.Frames(2);
            Assert.Equal(8, (int)Field(tutorial, typeof(TutorialGui), "stage"));
            MainMenu();
        }

        [Fact]
        public void MedalPopupLeavesTheInputToTheMenuBelowAndGoesAfterFiveSeconds()
        {
            TutorialWarningScreen warning = new TutorialWarningScreen(TutorialWarningGui.TutorialWarningLayout.NoClear, false, TestGame.Game.Content);
            TestGame.Screens.AddScreen(warning, null);
            int star = StupidTextureLinker.LoadTexture("star_gold", TextureType.Sprite);
            int font = StupidTextureLinker.LoadFont("fonts/bonusscoregold");
            MedalPopupScreen popup = new MedalPopupScreen(new[] { star, star, star, star }, new[] { font, font, font, font }, MedalType.Kills, 2);
            TestGame.Screens.AddScreen(popup, null);
            TestGame.Game.ResetElapsedTime();

            Press(Keys.Enter);
            Assert.Equal(3, ResultManager.GetData.StateOfGame.NewGameWarningStatus);
            Assert.Contains(popup, TestGame.Screens.GetScreens());
            DateTime shown = DateTime.Now;
            while (TestGame.Screens.GetScreens().Contains(popup) && (DateTime.Now - shown).TotalSeconds < 10)
                TestGame.Frames(1);
            Assert.InRange((DateTime.Now - shown).TotalSeconds, 4, 6);
            Assert.DoesNotContain(warning, TestGame.Screens.GetScreens());
        }

        [Fact]
        public void PauseMenuOffersWhatTheModeAllowsAndOpensSettingsSelected()
        {
            MainMenu();
            var layouts = new (GameModeEnum mode, string level, string buttons)[]
            {
                (GameModeEnum.StoryMode, "level05", "Resume, Settings, Controls, Restart the level, Return to upgrade menu, Quit"),
                (GameModeEnum.Arcade, "level05", "Resume, Settings, Controls, Restart the level, Restart game, Quit"),
                (GameModeEnum.StoryMode, "level01", "Resume, Settings, Controls, Restart game, Quit"),
                (GameModeEnum.Survival | GameModeEnum.ScoreAttack, "level05", "Resume, Settings, Controls, Restart game, Quit"),
                (GameModeEnum.Practise | GameModeEnum.Survival, "level05", "Resume, Settings, Controls, Restart the level, Quit"),
                (GameModeEnum.Survival | GameModeEnum.Replay, "level05", "Resume, Next Stage, Replay Stage, Previous Stage, Settings, Controls, Exit Replay"),
            };
            foreach (var layout in layouts)
            {
                GameData.GetData.GameMode = layout.mode;
                GameData.GetData.NextLevel = layout.level;
                PauseMenuScreen pause = new PauseMenuScreen(TestGame.Game.Content);
                TestGame.Screens.AddScreen(pause, null);
                TestGame.Frames(2);
                Assert.Equal(layout.buttons, string.Join(", ", MenuTexts()));
                TestGame.Screens.RemoveScreen(pause);
            }

            TestGame.Screens.AddScreen(new PauseMenuScreen(TestGame.Game.Content), null);
            WaitFor<PauseMenuScreen>();
            bool vsync = !GlobalSettings.GetSettings.VerticalSync;
            GlobalSettings.GetSettings.VerticalSync = vsync;
            Choose("Settings");
            Assert.IsType<SettingsGui>(ActiveMenu());
            Assert.Equal(vsync ? 1 : 0, ((ComboButton)Field(ActiveMenu(), typeof(SettingsGui), "vSyncButton")).Value);
            GlobalSettings.GetSettings.VerticalSync = !vsync;
            Press(Keys.Escape);
            Choose("Resume");
            WaitFor<MainMenuScreen>();
        }

        [Fact]
        public void GameOverMenuOffersWhatTheModeAllowsAndQuitsToTheMainMenu()
        {
            MainMenuScreen menu = MainMenu();
            var layouts = new (GameModeEnum mode, string level, string buttons)[]
            {
                (GameModeEnum.StoryMode, "level05", "Try Again, Return to upgrade menu, Quit"),
                (GameModeEnum.Arcade, "level05", "Try Again, Restart game, Quit"),
                (GameModeEnum.Survival, "level01", "Restart game, Quit"),
                (GameModeEnum.Arcade | GameModeEnum.ScoreAttack, "level05", "Restart game, Quit"),
                (GameModeEnum.Practise | GameModeEnum.Arcade, "level05", "Try Again, Quit"),
                (GameModeEnum.Survival | GameModeEnum.Replay, "level05", "Replay stage, Quit"),
            };
            GameOverScreen over = null;
            foreach (var layout in layouts)
            {
                if (over != null)
                    TestGame.Screens.RemoveScreen(over);
                GameData.GetData.GameMode = layout.mode;
                GameData.GetData.NextLevel = layout.level;
                over = new GameOverScreen(TestGame.Game.Content);
                TestGame.Screens.AddScreen(over, null);
                TestGame.Frames(2);
                Assert.Equal(layout.buttons, string.Join(", ", MenuTexts()));
            }

            WaitFor<GameOverScreen>();
            Choose("Quit");
            Assert.NotSame(menu, WaitFor<MainMenuScreen>());
            Assert.DoesNotContain(over, TestGame.Screens.GetScreens());
        }

        [Fact]
        public void NewStoryGameGoesToPilotSelectAtTheChosenDifficulty()
        {
            MainMenu();
            Choose("New game");
            Choose("Story Mode");
            Choose("Normal");
            WaitFor<UpgradeScreen>();

            Assert.Equal(GameModeEnum.StoryMode, GameData.GetData.GameMode);
            Assert.Equal(2, GameData.GetData.Difficulty);
            Assert.Equal("level01", GameData.GetData.NextLevel);
            Assert.IsType<ShipSelectGui>(ActiveMenu());

            // leaving unloads the upgrade screen's services before the menu registers its own
            MainMenu();
        }

        [Fact]
        public void ClearedGameIsTalliedSavedAndEndsAtTheCredits()
        {
            MainMenu();
            GameData.GetData.GameMode = GameModeEnum.Survival;
            DataModifier.WipeGame();
            GameData.GetData.NextLevel = "level19";
            GameData.GetData.Score = 1234567;
            GameData.GetData.Results.AddLevelScore(18, 1234567, 0, 1, 5f);
            LoadingScreen.Load(TestGame.Screens, false, null, new GameClearedScreen(TestGame.Game.Content));
            WaitFor<GameClearedScreen>();

            Press(Keys.Down);
            for (int i = 0; i < 40 && Top<GameClearedScreen>() != null; i++)
            {
                Press(Keys.Enter);
                TestGame.Frames(20);
            }
            WaitFor<MainMenuScreen>();
            Assert.IsType<CreditsGui>(ActiveMenu());
            Assert.Contains(ResultManager.GetData.ScoreResults, r => r.GameIndex == GameData.GetData.Results.GameIndex);
            Assert.False(GameData.GetData.OldGameInProgress());
        }

        /// <summary>
        /// Saves the player's started game of the mode at stage 5, with what else the job gives the save.
        /// </summary>
        internal static void SaveGameAtStageFive(string player, GameModeEnum mode, Action<GameData> save = null)
        {
            GlobalSettings.GetSettings.PlayerName = player;
            GameData.GetData.GameMode = mode;
            DataModifier.WipeGame();
            GameData.GetData.NextLevel = "level05";
            GameData.GetData.GameStarted = true;
            save?.Invoke(GameData.GetData);
            GameData.GetData.SaveData();
        }

        [Fact]
        public void ContinueResumesTheSavedStoryGameAtItsUpgradeScreen()
        {
            SaveGameAtStageFive("tester", GameModeEnum.StoryMode);
            GameData.GetData.NextLevel = "level01";

            MainMenu();
            Choose("Continue");
            WaitFor<UpgradeScreen>();
            Assert.Equal("level05", GameData.GetData.NextLevel);
            Assert.IsType<UpgradeMainGui>(ActiveMenu());
            MainMenu();
        }

        /// <summary>
        /// Starts the stage GameData names, ends it as its last event would, and runs until the stage is gone.
        /// </summary>
        internal static void ClearStage()
        {
            LoadingScreen.Load(TestGame.Screens, true, null, new RaldevelGameScreen(TestGame.Game.Content));
            RaldevelGameScreen stage = WaitFor<RaldevelGameScreen>();
            StoryManager story = (StoryManager)Field(stage, typeof(RaldevelGameScreen), "storyManager");
            story.LevelEnded(stage, new StoryEventArgs(null));
            for (int i = 0; i < 1200 && TestGame.Screens.GetScreens().Contains(stage); i++)
                TestGame.Frames(1);
        }

        [Fact]
        public void ClearedStageLeadsWhereItsModeGoes()
        {
            GlobalSettings.GetSettings.PlayerName = "tester";
            GameData.GetData.GameMode = GameModeEnum.StoryMode;
            DataModifier.WipeGame();
            ClearStage();
            WaitFor<UpgradeScreen>();
            GameData.Reload();
            Assert.Equal("level02", GameData.GetData.NextLevel);

            GameData.GetData.GameMode = GameModeEnum.Survival;
            DataModifier.WipeGame();
            ClearStage();
            WaitFor<RaldevelGameScreen>();
            Assert.Equal("level02", GameData.GetData.NextLevel);

            GameData.GetData.GameMode = GameModeEnum.Tutorial;
            GameData.GetData.NextLevel = "level00";
            ClearStage();
            WaitFor<MainMenuScreen>();
        }

        [Fact]
        public void EveryStoryStageAndTheEndingHaveABriefingForEachPilot()
        {
            ZContentManager content = new ZContentManager(new GameServiceContainer(), Path.Combine(AppContext.BaseDirectory, "Content"));
            string[] briefings = Enumerable.Range(1, 18).Select(i => "level" + ZLib.AddNulls(i.ToString())).Append("end").ToArray();

            foreach (string briefing in briefings)
            {
                List<BriefingTexts> texts = content.Load<List<BriefingTexts>>("briefings/" + briefing + "/texts");
                List<int> persons = content.Load<List<BriefingParticipants>>("briefings/" + briefing + "/participants")
                    .SelectMany(p => p.Participants).ToList();

                for (int pilot = 1; pilot <= 3; pilot++)
                {
                    List<BriefingTexts> heard = texts.Where(t => t.PlayerCharacter.Contains(pilot)).ToList();
                    Assert.NotEmpty(heard);
                    Assert.All(heard, t => Assert.False(string.IsNullOrWhiteSpace(t.Text)));
                    // the briefing shows a speaker by its place among the portraits
                    Assert.All(heard, t => Assert.InRange(t.PersonIndex, 0, persons.Count - 1));
                }
            }
        }
    }
}
