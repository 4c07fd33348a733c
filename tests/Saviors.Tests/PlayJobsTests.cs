using System;
using System.Linq;
using DordeRel.Common;
using DordeRel.Screen;
using Microsoft.Xna.Framework.Input;
using Raldevel;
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
    }
}
