using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using DordeRel.Common;
using DordeRel.Graphics;
using DordeRel.Screen;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Raldevel.Data;
using Raldevel.Gui.Popup;
using Raldevel.Result;
using Raldevel.Screen;
using Raldevel.Story;
using Xunit;

namespace Saviors.Tests
{
    public class ScreensTests
    {
        private static readonly MethodInfo setKeys = typeof(Keyboard).GetMethod("SetKeys", BindingFlags.NonPublic | BindingFlags.Static);

        /// <summary>
        /// Holds the key down for a frame and lets it go, as the keyboard of the game window reports it.
        /// </summary>
        private static void Press(Keys key)
        {
            setKeys.Invoke(null, new object[] { new List<Keys> { key } });
            TestGame.Frames(1);
            setKeys.Invoke(null, new object[] { new List<Keys>() });
            TestGame.Frames(1);
        }

        private static T Top<T>() where T : GameScreen
        {
            return TestGame.Screens.GetScreens().OfType<T>().LastOrDefault();
        }

        [Fact]
        public void MedalPopupLeavesTheInputToTheMenuBelowAndGoesAfterFiveSeconds()
        {
            TutorialWarningScreen warning = new TutorialWarningScreen(TutorialWarningGui.TutorialWarningLayout.NoClear, false, TestGame.Game.Content);
            TestGame.Screens.AddScreen(warning, null);
            int star = StupidTextureLinker.LoadTexture("star_gold", TextureType.Sprite);
            int font = StupidTextureLinker.LoadFont("fonts/bonusscoregold");
            TestGame.Screens.AddScreen(new MedalPopupScreen(new[] { star, star, star, star }, new[] { font, font, font, font }, MedalType.Kills, 2), null);
            TestGame.Frames(15);

            Press(Keys.Enter);
            Assert.Equal(3, ResultManager.GetData.StateOfGame.NewGameWarningStatus);
            TestGame.Frames(15);
            Assert.Null(Top<TutorialWarningScreen>());
            Assert.NotNull(Top<MedalPopupScreen>());

            TestGame.Frames(280);
            Assert.Null(Top<MedalPopupScreen>());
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
