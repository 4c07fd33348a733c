using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DordeRel.Common;
using Microsoft.Xna.Framework;
using Raldevel.Data;
using Xunit;

namespace Saviors.Tests
{
    public class ScreensTests
    {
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
