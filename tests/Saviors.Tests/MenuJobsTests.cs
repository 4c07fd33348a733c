using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DordeRel.Common;
using DordeRel.GUI;
using DordeRel.Screen;
using Microsoft.Xna.Framework.Input;
using Raldevel;
using Raldevel.Gui.MainMenu;
using Raldevel.Screen;
using Raldevel.Story;
using Raldevel.Result;
using Xunit;
using static Saviors.Tests.ScreensTests;

namespace Saviors.Tests
{
    /// <summary>
    /// The main menu's own jobs, run from the main menu through the screens as the game joins them.
    /// </summary>
    public class MenuJobsTests
    {
        public MenuJobsTests()
        {
            TestGame.Reset();
        }

        private static BaseMainMenuGui Shown()
        {
            return (BaseMainMenuGui)Field(Top<MainMenuScreen>(), typeof(MainMenuScreen), "active");
        }

        [Fact]
        public void HelpPagesAndCreditsOpenAndGoBack()
        {
            MainMenu();
            Choose("Help");
            var pages = new (string button, System.Type page)[]
            {
                ("Story Gameplay", typeof(HelpStoryMode)), ("Survival Gameplay", typeof(HelpSurvivalMode)), ("Arcade Gameplay", typeof(HelpArcadeMode)),
            };
            foreach (var page in pages)
            {
                Choose(page.button);
                Assert.IsType(page.page, Shown());
                Press(Keys.Escape);
                Assert.IsType<HelpSelectGui>(Shown());
            }
            Choose("Credits");
            Assert.IsType<CreditsGui>(Shown());
            Choose("Back");
            Assert.IsType<HelpSelectGui>(Shown());
            Choose("Back");
            Assert.IsType<MainMenuGui>(Shown());
        }

        [Fact]
        public void PlayerIdChangedFromTheMenuBringsThatPlayersSavedGame()
        {
            SaveGameAtStageFive("testerAA", GameModeEnum.StoryMode);
            MainMenu();
            Assert.Equal("level01", GameData.GetData.NextLevel);
            Choose("ID:");
            Assert.IsType<PlayerNameSelector>(Shown());
            // the name so far gets the first letter twice, then Accept
            foreach (Keys key in new[] { Keys.Right, Keys.Left, Keys.Enter, Keys.Enter, Keys.Down, Keys.Down, Keys.Down, Keys.Down, Keys.Right, Keys.Right, Keys.Right, Keys.Enter })
                Press(key);
            Assert.IsType<MainMenuGui>(Shown());
            Assert.Equal("testerAA", GlobalSettings.GetSettings.PlayerName);
            Assert.Equal("level05", GameData.GetData.NextLevel);
            Assert.Contains("ID: testerAA", MenuTexts());
            GlobalSettings.GetSettings.PlayerName = "tester";
            GlobalSettings.GetSettings.SaveSettings();
        }

        [Fact]
        public void LocalScoresListARecordedScore()
        {
            // the menu opens on single-player story scores, the best fifteen
            GameData.GetData.GameMode = GameModeEnum.StoryMode;
            DataModifier.WipeGame();
            GameData.GetData.Results.PlayerName = "scorer";
            GameData.GetData.Score = 999999999999;
            GameData.GetData.Results.AddLevelScore(1, 999999999999, 0, 1, 1f);
            ResultManager.GetData.AddScore(GameData.GetData.Results);
            MainMenu();
            Choose("Game results");
            Choose("Local Scores");
            Assert.IsType<ScoresGui>(Shown());
            List<ZLabel> names = (List<ZLabel>)Field(Shown(), typeof(ScoresGui), "nameLabels");
            Assert.Contains(names, l => l.Text == "scorer");
        }

        [Fact]
        public void MedalsAndStatsShowAGainedMedal()
        {
            MainMenu();
            GameData.GetData.GameMode = GameModeEnum.StoryMode;
            IMedalManagerService medals = (IMedalManagerService)Z.Services.GetService(typeof(IMedalManagerService));
            medals.ScoreCheck(MedalManager.StoryScore[0] + 1);
            TestGame.Frames(2);
            MedalPopupScreen popup = Top<MedalPopupScreen>();
            Assert.NotNull(popup);
            bool granted;
            Steamworks.SteamUserStats.GetAchievement("StoryScore1", out granted);
            Assert.True(granted);
            Choose("Game results");
            Choose("Medals");
            Assert.IsType<MedalsMenu>(Shown());
            ZLabel[] stats = (ZLabel[])Field(Shown(), typeof(MedalsMenu), "statLabels");
            Assert.StartsWith("Medals: ", stats[0].Text);
            Assert.DoesNotContain("Medals: 0/", stats[0].Text);
        }

        [Fact]
        public void ReboundKeyIsSaved()
        {
            Keys[] keys = GlobalSettings.GetSettings.BindKeys.ToArray(), keys2 = GlobalSettings.GetSettings.BindKeys2.ToArray();
            MainMenu();
            Choose("Controls");
            Assert.IsType<ControlSetupGui>(Shown());
            // the button under the pointer is the one selected, as in the game
            Press(Keys.Enter);
            Press(Keys.I);
            GlobalSettings.Reload();
            Assert.Contains(Keys.I, GlobalSettings.GetSettings.BindKeys.Concat(GlobalSettings.GetSettings.BindKeys2));
            GlobalSettings.GetSettings.BindKeys = keys;
            GlobalSettings.GetSettings.BindKeys2 = keys2;
            GlobalSettings.GetSettings.SaveSettings();
        }

        [Fact]
        public void ExitEndsTheGame()
        {
            MainMenu();
            Press(Keys.Escape);
            Press(Keys.Enter);
            object platform = Field(TestGame.Game, typeof(Microsoft.Xna.Framework.Game), "Platform");
            FieldInfo exiting = platform.GetType().GetField("_isExiting", BindingFlags.NonPublic | BindingFlags.Instance);
            Assert.Equal(1, exiting.GetValue(platform));
            exiting.SetValue(platform, 0);
        }

        [Fact]
        public void SavedReplayPlaysAStageAndChangesSpeed()
        {
            MainMenu("replayer");
            GameData.GetData.GameMode = GameModeEnum.Survival | GameModeEnum.ScoreAttack;
            DataModifier.WipeGame();
            LoadingScreen.Load(TestGame.Screens, true, null, new RaldevelGameScreen(TestGame.Game.Content));
            WaitFor<RaldevelGameScreen>();
            TestGame.Frames(30);
            // the game ended in its first stage, as the story manager records a game over
            GameData.GetData.Results.AddLevelScore(1, 100, 0, GameData.GetData.Difficulty, 1f);
            ReplayRecord.CurrentReplay.FinalizeReplay(GameData.GetData.Results);
            ReplayRecord.CurrentReplay.SaveReplay(GameData.GetData.Results);

            MainMenu("replayer");
            Choose("Game results");
            Choose("Replays");
            Choose("replayer_survival");
            Assert.IsType<ReplayStageSelect>(Shown());
            Choose("Stage 1:");
            WaitFor<RaldevelGameScreen>();
            Assert.True(GameData.GetData.IsReplay());
            System.TimeSpan normal = TestGame.Game.TargetElapsedTime;
            Press(GlobalSettings.GetSettings.BindKeys[5]);
            Assert.True(TestGame.Game.TargetElapsedTime < normal);
            Press(GlobalSettings.GetSettings.BindKeys[6]);
            Assert.True(TestGame.Game.TargetElapsedTime > normal);
            MainMenu();
        }
    }
}
