using System;
using System.Linq;
using DordeRel.Common;
using DordeRel.GUI;
using DordeRel.Input;
using DordeRel.Screen;
using Microsoft.Xna.Framework.Input;
using Raldevel;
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
        [Fact]
        public void NewArcadeAndSurvivalGamesReachTheFirstStageThroughShipSelect()
        {
            ResultManager.GetData.StateOfGame.NewGameWarningStatus = 4;
            ResultManager.GetData.StateOfGame.LastCoop = false;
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
            ResultManager.GetData.StateOfGame.NewGameWarningStatus = 4;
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
            Press(one[(int)KeyAction.Fire]);
            Press(two[(int)KeyAction.Fire]);
            WaitFor<RaldevelGameScreen>();
            // both start on the last ship; the second player moved one down
            Assert.Equal(GameData.GetData.ShipIndex[1] + 1, GameData.GetData.ShipIndex[2]);
            TestGame.Frames(30);
            ResultManager.GetData.StateOfGame.LastCoop = false;
            MainMenu();
        }

        [Fact]
        public void PracticeStartsTheChosenStage()
        {
            ResultManager.GetData.StateOfGame.NewGameWarningStatus = 4;
            MainMenu();
            Choose("New game");
            Choose("Practice");
            InputUIManager menu = ActiveMenu();
            Assert.IsType<PractiseModeMenu>(menu);
            // the stage combo is the fifth item, after Start, Back, the mode and the difficulty
            while ((int)Field(menu, typeof(InputUIManager), "selected") != 4)
                Press(Keys.Down);
            for (int i = 0; i < 4; i++)
                Press(Keys.Right);
            Choose("Start");
            WaitFor<RaldevelGameScreen>();
            Assert.Equal("level05", GameData.GetData.NextLevel);
            Assert.True(GameData.GetData.GameMode.HasFlag(GameModeEnum.Practise));
            TestGame.Frames(30);
            MainMenu();
        }
    }
}
