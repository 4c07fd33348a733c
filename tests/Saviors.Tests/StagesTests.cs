using System;
using System.Collections.Generic;
using System.Linq;
using DordeRel.Common;
using Microsoft.Xna.Framework;
using NFysics.Common;
using Raldevel.Data;
using Raldevel.Weapons;
using Xunit;

namespace Saviors.Tests
{
    public class StagesTests
    {
        private static readonly Dictionary<int, string> Bosses = new Dictionary<int, string>
        {
            { 3, "boss01" }, { 7, "boss02" }, { 11, "boss03" }, { 14, "boss04" }, { 18, "finalboss" }
        };

        /// <summary>
        /// The pattern files the weapons load.
        /// </summary>
        private static readonly string[] PatternFiles =
        {
            "bigbadshippattern", "bigrocketshippattern", "boss01handpattern", "boss01pattern", "boss01rocketpattern",
            "boss02launcherpattern", "boss02pattern", "boss03bombpattern", "boss04plasmapattern", "boss04rearpattern",
            "circleshippattern", "evilenemypattern", "fastshippattern", "finalbossarmorpatterns",
            "finalbosscanisterpatterns", "finalbosshandpatterns", "finalbossinvisiblehandpatterns",
            "finalbossrocketpatterns", "fireminiboss", "fireminibossturretgreen", "fireminibossturretpatterns",
            "fireminibossturretviolet", "flameshippattern", "laserminibossplasma", "laserminibossturretpattern",
            "lasershippattern", "machinaepatterns", "machinaeturretpattern", "minibosscannonturret1pattern",
            "minibosscannonturret2pattern", "minibosswallpattern", "multilaserpattern", "rearshippattern",
            "rocketloaderpattern", "rocketshippattern", "siderocketshippattern", "spamshippattern",
            "strongshippattern", "threeshotpattern", "triangleturretpattern", "weakshippattern"
        };

        private static ZContentManager DataContent()
        {
            return new ZContentManager(new GameServiceContainer(), "Content");
        }

        [Fact]
        public void EveryStageLoadsThroughTheContentManagerAndCanEnd()
        {
            ZContentManager content = DataContent();
            for (int i = 0; i <= 18; i++)
            {
                string folder = "levels/level" + ZLib.AddNulls(i.ToString()) + "/";
                List<LevelWaves> waves = content.Load<List<LevelWaves>>(folder + "waves");
                List<LevelEvents> events = content.Load<List<LevelEvents>>(folder + "events");
                Assert.NotEmpty(content.Load<List<LevelSounds>>(folder + "sounds"));
                Assert.All(content.Load<List<Levels>>(folder + "scene"), s => Assert.False(string.IsNullOrEmpty(s.LevelName)));

                Assert.All(waves, w =>
                {
                    Assert.InRange(w.FirstDifficulty, 1, w.LastDifficulty);
                    Assert.InRange(w.LastDifficulty, w.FirstDifficulty, 4);
                    Assert.InRange(w.Time, 0f, 119999f);
                    Assert.True(w.AttackerAmount > 0 && w.AttackerPattern != null, folder + w.AttackerType);
                });
                for (int difficulty = 1; difficulty <= 4; difficulty++)
                    Assert.Contains(waves, w => w.FirstDifficulty <= difficulty && difficulty <= w.LastDifficulty);

                Assert.All(events, e => Assert.InRange(e.Time, 0f, 119999f));
                Assert.Contains(events, e => e.Time < 1 && e.WorldMoveSpeed != Vector3.Zero);
                if (Bosses.ContainsKey(i))
                {
                    Assert.Contains(waves, w => w.AttackerType == Bosses[i]);
                    Assert.DoesNotContain(events, e => e.EndLevel);
                }
                else
                {
                    Assert.Single(events, e => e.EndLevel);
                }
            }
        }

        [Fact]
        public void EveryPatternFileLoadsGroupedBySequence()
        {
            ZContentManager content = DataContent();
            foreach (string name in PatternFiles)
            {
                for (int difficulty = 1; difficulty <= 4; difficulty++)
                {
                    List<List<BulletPattern>> sequences = BulletPatternFactory.ReadPatterns(content, difficulty, name);
                    for (int s = 0; s < sequences.Count; s++)
                    {
                        Assert.NotEmpty(sequences[s]);
                        Assert.All(sequences[s], p =>
                        {
                            Assert.Equal(s, p.SequenceIndex);
                            Assert.Equal(difficulty, p.Difficulty);
                            Assert.True(p.BulletCount > 0 && p.TimeInterval > 0, name);
                        });
                    }
                }
            }
            // The cached rows stay in degrees: a second read converts them only once.
            Assert.Equal(BulletPatternFactory.ReadPatterns(content, 2, "multilaserpattern")[0][0].TargetAngle,
                BulletPatternFactory.ReadPatterns(content, 2, "multilaserpattern")[0][0].TargetAngle);
            Assert.Equal(MathHelper.ToRadians(20), BulletPatternFactory.ReadPatterns(content, 2, "multilaserpattern")[0][0].TargetAngle, 4);
        }

        [Fact]
        public void BossHitboxesLoadWithSizedBoxes()
        {
            ZContentManager content = DataContent();
            foreach (string name in new[] { "boss01hitboxes", "boss02hitboxes" })
            {
                List<WallData> walls = content.Load<List<WallData>>(name);
                Assert.NotEmpty(walls);
                Assert.All(walls, w => Assert.True(w.Height > 0 && w.Width > 0 && (w.P1X != w.P2X || w.P1Z != w.P2Z), name));
            }
        }
    }
}
