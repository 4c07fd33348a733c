using System;
using System.Linq;
using DordeRel.Common;
using DordeRel.GUI;
using DordeRel.Input;
using DordeRel.Screen;
using Microsoft.Xna.Framework.Input;
using Raldevel;
using Raldevel.Gui;
using Raldevel.Gui.MainMenu;
using Raldevel.Gui.Upgrade;
using Raldevel.Result;
using Raldevel.Screen;
using Raldevel.Story;
using Xunit;
using static Saviors.Tests.ScreensTests;

namespace Saviors.Tests
{
    /// <summary>
    /// The in-play jobs, each run from the main menu through the screens the game joins.
    /// </summary>
    public class PlayJobsTests
    {
        public PlayJobsTests()
        {
            TestGame.Reset();
        }

        [Fact]
        public void NewArcadeAndSurvivalGamesReachTheFirstStageThroughShipSelect()
        {
            foreach (var mode in new[] { ("Arcade", GameModeEnum.Arcade), ("Survival", GameModeEnum.Survival), ("Story Mode", GameModeEnum.StoryMode) })
            {
                MainMenu();
                Choose("New game");
                Choose(mode.Item1);
                Choose("Normal");
                WaitFor<UpgradeScreen>();
                Assert.IsType<ShipSelectGui>(ActiveMenu());
                Assert.Equal(mode.Item2, GameData.GetData.GameMode);
                if (mode.Item2 == GameModeEnum.StoryMode)
                {
                    // the pilots' portraits are buttons without a label
                    Assert.Equal(", , , Back to main menu", string.Join(", ", MenuTexts()));
                    break;
                }
                Choose("B-1");
                WaitFor<RaldevelGameScreen>();
                Assert.Equal("level01", GameData.GetData.NextLevel);
                Assert.Equal(1, GameData.GetData.ShipIndex[1]);
                TestGame.Frames(30);
            }
            MainMenu();
        }

        [Fact]
        public void TwoPlayerCoopPicksAControllerAndAShipForEachPlayerAndReachesTheStage()
        {
            ResultManager.GetData.StateOfGame.LastCoop = true;
            MainMenu();
            Choose("New game");
            Choose("Arcade");
            Choose("Normal");
            Assert.True(GameData.GetData.Coop);
            Assert.IsType<ControllerSelectGui>(ActiveMenu());
            Keys[] one = GlobalSettings.GetSettings.BindKeys, two = GlobalSettings.GetSettings.BindKeys2;
            Press(one[(int)KeyAction.Fire]);
            Press(two[(int)KeyAction.Fire]);
            Assert.Equal(Controller.KeyBoard, GlobalSettings.GetSettings.ActiveController[1]);

            WaitFor<UpgradeScreen>();
            Press(two[(int)KeyAction.MoveDown]);
            Press(two[(int)KeyAction.Fire]);
            Press(one[(int)KeyAction.Fire]);
            WaitFor<RaldevelGameScreen>();
            // both start on the last ship; the second player moved one down
            Assert.Equal(GameData.GetData.ShipIndex[1] + 1, GameData.GetData.ShipIndex[2]);
            TestGame.Frames(30);
            MainMenu();
        }

        [Fact]
        public void PracticeStartsTheChosenStage()
        {
            MainMenu();
            Choose("New game");
            Choose("Practice");
            InputUIManager menu = ActiveMenu();
            Assert.IsType<PractiseModeMenu>(menu);
            // the stage combo is the fifth item, after Start, Back, the mode and the difficulty
            while ((int)Field(menu, typeof(InputUIManager), "selected") != 4)
                Press(Keys.Down);
            var items = (System.Collections.Generic.List<ISelectableMenuItem>)Field(menu, typeof(InputUIManager), "menuItems");
            ComboButton stageCombo = (ComboButton)items[4];
            for (int i = 0; i < 20 && stageCombo.Value != 4; i++)
                Press(Keys.Right);

            // arcade practice's multiplier counts on while Right is held, and stops once the selection leaves it
            ((ComboButton)items[2]).Value = 1;
            ComboButton multiplier = items.OfType<ComboButton>().First(combo => combo.QuickChange);
            for (int i = 0; i < 20 && !multiplier.Selected; i++)
                Press(Keys.Down);
            Hold(Keys.Right);
            TestGame.Frames(40);
            Hold(Keys.Right, Keys.Down);
            TestGame.Frames(1);
            Hold();
            int counted = multiplier.Value;
            Assert.True(counted > 1);
            TestGame.Frames(40);
            Assert.Equal(counted, multiplier.Value);
            Choose("Start");
            WaitFor<RaldevelGameScreen>();
            Assert.Equal("level05", GameData.GetData.NextLevel);
            Assert.True(GameData.GetData.GameMode.HasFlag(GameModeEnum.Practise));
            TestGame.Frames(30);
            MainMenu();
        }

        /// <summary>
        /// Saves a game of the mode at stage 5 with the score (and what else the job gives the save) and continues it from the main menu.
        /// </summary>
        private static void ContinueAtStageFive(GameModeEnum mode, long score, Action<GameData> save = null)
        {
            SaveGameAtStageFive("tester", mode, data =>
            {
                data.Score = score;
                data.PlayerCharacter = 1;
                save?.Invoke(data);
            });
            MainMenu();
            Choose("Continue");
        }

        /// <summary>
        /// Opens the mission briefing from the upgrade menu and starts the mission.
        /// </summary>
        private static void StartMission()
        {
            Choose("Mission Briefing");
            object briefing = Field(WaitFor<MissionBriefingScreen>(), typeof(MissionBriefingScreen), "mainGui");
            MenuTextButton start = (MenuTextButton)Field(briefing, typeof(MissionBriefingGui), "startButton");
            for (int i = 0; i < 10 && !start.Selected; i++)
                Press(Keys.Down);
            Press(Keys.Enter);
        }

        private static RaldevelGameScreen Pause(string choice)
        {
            RaldevelGameScreen stage = WaitFor<RaldevelGameScreen>();
            TestGame.Frames(30);
            Press(Keys.Escape);
            WaitFor<PauseMenuScreen>();
            Choose(choice);
            return stage;
        }

        [Fact]
        public void PauseMenuRestartsTheLevelOrTheGameOrReturnsToTheUpgrades()
        {
            ContinueAtStageFive(GameModeEnum.StoryMode, 500);
            WaitFor<UpgradeScreen>();
            StartMission();
            WaitFor<RaldevelGameScreen>();
            GameData.GetData.Score = 9999;
            RaldevelGameScreen stage = Pause("Restart the level");
            Assert.NotSame(stage, WaitFor<RaldevelGameScreen>());
            Assert.Equal(500, GameData.GetData.Score);
            Assert.Equal("level05", GameData.GetData.NextLevel);

            Pause("Return to upgrade menu");
            WaitFor<UpgradeScreen>();
            Assert.IsType<UpgradeMainGui>(ActiveMenu());
            Assert.Equal("level05", GameData.GetData.NextLevel);

            ContinueAtStageFive(GameModeEnum.Arcade, 500);
            Pause("Restart game");
            WaitFor<RaldevelGameScreen>();
            Assert.Equal("level01", GameData.GetData.NextLevel);
            Assert.Equal(0, GameData.GetData.Score);
            MainMenu();
        }

        [Fact]
        public void GameOverTryAgainPlaysTheStageAgainFromItsStart()
        {
            ContinueAtStageFive(GameModeEnum.Arcade, 500);
            RaldevelGameScreen stage = WaitFor<RaldevelGameScreen>();
            TestGame.Frames(30);
            GameData.GetData.Score = 9999;
            StoryManager story = (StoryManager)Field(stage, typeof(RaldevelGameScreen), "storyManager");
            story.UnitKilled(stage, new StoryEventArgs(new StoryElement(new StoryReward(StoryRewardType.Gameover, 1))));
            WaitFor<GameOverScreen>();
            Choose("Try Again");
            Assert.NotSame(stage, WaitFor<RaldevelGameScreen>());
            Assert.Equal("level05", GameData.GetData.NextLevel);
            Assert.Equal(500, GameData.GetData.Score);
            MainMenu();
        }

        [Fact]
        public void UpgradeMenuChangesTheWeaponsAndTakesAPerkForTheNextMission()
        {
            // an A-1 Mk 3 carries three front and two side weapons; stage 5 gives two secondaries
            ContinueAtStageFive(GameModeEnum.StoryMode, 500, data =>
            {
                data.ShipIndex[0] = 2;
                data.AvailablePerks[0] = 1;
                data.SecondaryWeapon[0] = data.OriginalSecondaryWeapon[0] = "rocket";
            });
            WaitFor<UpgradeScreen>();
            GameData game = GameData.GetData;
            int main = game.MainWeaponIndex[1], rear = game.RearWeaponIndex[1];

            // each weapon list opens on the weapon carried; down and enter take the next one
            Choose("Front Weapon");
            Assert.IsType<MainGunUpgradeGui>(ActiveMenu());
            Press(Keys.Down);
            Press(Keys.Enter);
            Assert.NotEqual(main, game.MainWeaponIndex[1]);

            Choose("Side Weapon");
            Assert.IsType<RearWeaponUpgradeGui>(ActiveMenu());
            Press(Keys.Down);
            Press(Keys.Enter);
            Assert.NotEqual(rear, game.RearWeaponIndex[1]);

            Choose("Secondary Weapon");
            Assert.IsType<SecondaryWeaponUpgradeGui>(ActiveMenu());
            Press(Keys.Down);
            Press(Keys.Enter);
            Assert.Equal("swarm", game.SecondaryWeapon[0]);

            // the tree opens on Back; down leads to the first perk of the first line
            Choose("Perks");
            Assert.IsType<PerkTreeGui>(ActiveMenu());
            Press(Keys.Down);
            Press(Keys.Enter);
            Press(Keys.Escape);
            Assert.Equal((0, 1), (game.AvailablePerks[0], game.PerksTaken1.Count));

            var chosen = (game.MainWeaponIndex[1], game.RearWeaponIndex[1], "swarm", game.PerksTaken1[0]);
            StartMission();
            WaitFor<RaldevelGameScreen>();
            TestGame.Frames(30);
            game = GameData.GetData;
            Assert.Equal(chosen, (game.MainWeaponIndex[1], game.RearWeaponIndex[1], game.SecondaryWeapon[0], game.PerksTaken1.Single()));
            MainMenu();
        }

        [Fact]
        public void ScoreAttackEndsByUploadingTheScoreAndSavingTheReplay()
        {
            using (OnlineTests.Server server = new OnlineTests.Server())
            {
                MainMenu("attacker");
                Choose("Score attack");
                Choose("Survival");
                Choose("Normal");
                WaitFor<UpgradeScreen>();
                Choose("A-1");
                RaldevelGameScreen stage = WaitFor<RaldevelGameScreen>();
                Assert.True(GameData.GetData.GameMode.HasFlag(GameModeEnum.ScoreAttack));
                TestGame.Frames(30);

                // the last ship is lost
                StoryManager story = (StoryManager)Field(stage, typeof(RaldevelGameScreen), "storyManager");
                story.UnitKilled(stage, new StoryEventArgs(new StoryElement(new StoryReward(StoryRewardType.Gameover, 1))));
                WaitFor<UploadScoreScreen>();
                Answer("Yes");
                Answer("OK");
                WaitFor<SaveReplayScreen>();
                Assert.Equal("Yes, No", string.Join(", ", MenuTexts()));
                Choose("Yes");
                WaitFor<GameOverScreen>();

                int pages, rank;
                Assert.Contains(server.Service.GetHighScores(out pages, out rank, false, (int)(GameModeEnum.Survival | GameModeEnum.ScoreAttack), -1, 0, 0, 1, ""),
                    score => score.Name == "attacker");
                Assert.StartsWith(ZSerializer.GameSaveFolder, ReplayRecord.PathReplay);
                Assert.Single(System.IO.Directory.GetFiles(ReplayRecord.PathReplay, "attacker_survival_*"));
                MainMenu();
            }
        }

        /// <summary>
        /// Waits for the upload question's button, which comes when the server has answered, and presses it.
        /// </summary>
        private static void Answer(string button)
        {
            DateTime asked = DateTime.Now;
            while (!MenuTexts().Contains(button) && (DateTime.Now - asked).TotalSeconds < 60)
                TestGame.Frames(10);
            Choose(button);
        }
    }
}
