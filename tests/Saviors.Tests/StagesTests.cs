using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using DordeRel.Common;
using DordeRel.Graphics;
using DordeRel.Graphics.Particles;
using DordeRel.Screen;
using Microsoft.Xna.Framework;
using NFysics.Common;
using Raldevel;
using Raldevel.AI;
using Raldevel.Common;
using Raldevel.Data;
using Raldevel.Level;
using Raldevel.Player;
using Raldevel.Screen;
using Raldevel.Story;
using Raldevel.Units;
using Raldevel.Units.EnemyShips;
using Raldevel.World;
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

        private static ZContentManager DataContent(GameServiceContainer services = null)
        {
            return new ZContentManager(services ?? new GameServiceContainer(), Path.Combine(AppContext.BaseDirectory, "Content"));
        }

        [Fact]
        public void EveryStageLoadsThroughTheContentManager()
        {
            ZContentManager content = DataContent();
            for (int i = 0; i <= 18; i++)
            {
                string folder = "levels/level" + ZLib.AddNulls(i.ToString()) + "/";
                List<LevelWaves> waves = content.Load<List<LevelWaves>>(folder + "waves");
                Assert.NotEmpty(content.Load<List<LevelEvents>>(folder + "events"));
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

                if (Bosses.ContainsKey(i))
                    Assert.Contains(waves, w => w.AttackerType == Bosses[i]);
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
            // Boss04's AI switches its plasma launcher up to sequence 9 and its rear weapons up to 2.
            Assert.Equal(10, BulletPatternFactory.ReadPatterns(content, 4, "boss04plasmapattern").Count);
            Assert.Equal(3, BulletPatternFactory.ReadPatterns(content, 4, "boss04rearpattern").Count);
            // Circle ships fly left on sequence 0 and "right" ones on sequence 1.
            Assert.Equal(2, BulletPatternFactory.ReadPatterns(content, 4, "circleshippattern").Count);
            // Each of the final boss's four canisters starts its sequence at its own row.
            Assert.Equal(4, BulletPatternFactory.ReadPatterns(content, 4, "finalbosscanisterpatterns")[0].Count);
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

        [Fact]
        public void EveryStageSpawnsItsFirstPhaseAndEndsAsItsDataSays()
        {
            WithStageServices(services =>
            {
                Recorder recorder = new Recorder();
                services.AddService(typeof(IStoryManagerService), recorder);
                services.AddService(typeof(IPatternFactoryService), new PatternFactory());
                services.AddService(typeof(IUnitEngineService), recorder);
                services.AddService(typeof(IWorldService), recorder);
                new PhysicsEngineCoordinatedBox(services);
                for (int run = 0; run < 19 * 4; run++)
                {
                    GameData.GetData.NextLevel = "level" + ZLib.AddNulls((run / 4).ToString());
                    GameData.GetData.Difficulty = run % 4 + 1;
                    ZContentManager content = DataContent(services);
                    ParticleEngine particles = new ParticleEngine(content);
                    services.AddService(typeof(IEnemyFactoryService), new EnemyFactory(content) { WorldService = recorder });
                    int expected = content.Load<List<LevelWaves>>("levels/" + GameData.GetData.NextLevel + "/waves")
                        .Where(w => w.Time < 10000 && w.FirstDifficulty <= GameData.GetData.Difficulty && GameData.GetData.Difficulty <= w.LastDifficulty)
                        .Sum(w => w.AttackerAmount);
                    LevelHandler level = new LevelHandler(content);
                    recorder.Spawned.Clear();
                    recorder.Scenery.Clear();
                    recorder.Ended = 0;
                    try
                    {
                        // Every wave of the difficulty is built here, through the enemy and pattern factories.
                        level.Initialize();
                        StupidLinker.Initialize();
                        level.LoadContent();
                        for (int frame = 1; frame < 3000 && recorder.Ended == 0; frame++)
                            level.Update(new ZGameTime(TimeSpan.FromSeconds(frame / 10.0).Ticks, TimeSpan.FromSeconds(0.1).Ticks));
                    }
                    finally
                    {
                        level.Dispose();
                        particles.Dispose();
                        services.RemoveService(typeof(IEnemyFactoryService));
                    }
                    // The scenery goes to the world; the first phase spawns all its ships; the tutorial and the
                    // boss stages do not end by time.
                    Assert.Contains("skybox" + Path.DirectorySeparatorChar, recorder.Scenery[0]);
                    Assert.True(expected == recorder.Spawned.Count, GameData.GetData.NextLevel + ": " + recorder.Spawned.Count + " of " + expected);
                    Assert.Equal(run < 4 || Bosses.ContainsKey(run / 4) ? 0 : 1, recorder.Ended);
                }
            });
        }

        [Fact]
        public void BossThatWaitsInItsFirstPhaseComesInsideThePlayAreaAndTheStageWaitsForItsFight()
        {
            TestGame.Reset();
            ScreensTests.MainMenu();
            GameData.GetData.GameMode = GameModeEnum.StoryMode;
            DataModifier.WipeGame();
            GameData.GetData.NextLevel = "level14";
            LoadingScreen.Load(TestGame.Screens, true, null, new RaldevelGameScreen(TestGame.Game.Content));
            RaldevelGameScreen stage = ScreensTests.WaitFor<RaldevelGameScreen>();
            PlayerManager players = (PlayerManager)ScreensTests.Field(stage, typeof(RaldevelGameScreen), "playerManager");
            IUnitEngineService units = (IUnitEngineService)Z.Services.GetService(typeof(IUnitEngineService));
            // Boss 04 does not move in its first phase; it comes 14 s in, and a ship left outside goes after 10 s
            Boss04 boss = null;
            for (int frame = 0; frame < 60 * 30 && TestGame.Screens.GetScreens().Contains(stage); frame++)
            {
                players.Ships[0].HitPoints = players.Ships[0].MaxHitPoints;
                TestGame.Frames(1);
                boss = boss ?? units.Enemies.OfType<Enemy>().Select(e => e.Ship).OfType<Boss04>().FirstOrDefault();
            }
            Assert.True(boss.InsideBox && !boss.HasExpired);
            Assert.Contains(stage, TestGame.Screens.GetScreens());
            ScreensTests.MainMenu();
        }

        /// <summary>
        /// Runs a test in the game's services without the level's services, and puts back what it replaced.
        /// </summary>
        private static void WithStageServices(Action<GameServiceContainer> test)
        {
            GameServiceContainer services = Z.Services = TestGame.Game.Services;
            Type[] types = { typeof(ILevelService), typeof(IStoryManagerService), typeof(IPatternFactoryService), typeof(IUnitEngineService),
                typeof(IWorldService), typeof(IPhysicsService), typeof(IEnemyFactoryService), typeof(IParticle2DService) };
            object[] saved = types.Select(t => services.GetService(t)).ToArray();
            string nextLevel = GameData.GetData.NextLevel;
            int difficulty = GameData.GetData.Difficulty;
            try
            {
                foreach (Type type in types)
                    services.RemoveService(type);
                test(services);
            }
            finally
            {
                for (int i = 0; i < types.Length; i++)
                {
                    services.RemoveService(types[i]);
                    if (saved[i] != null)
                        services.AddService(types[i], saved[i]);
                }
                StupidLinker.Close();
                GameData.GetData.NextLevel = nextLevel;
                GameData.GetData.Difficulty = difficulty;
            }
        }

        /// <summary>
        /// Records what the level hands over to the unit engine and the story.
        /// </summary>
        private class Recorder : IUnitEngineService, IStoryManagerService, IWorldService
        {
            public List<Enemy> Spawned = new List<Enemy>();
            public List<string> Scenery = new List<string>();
            public int Started, Ended;
            public void AddEnemy(Enemy enemy) { Spawned.Add(enemy); }
            public void RegisterShip(Ship ship) { }
            public void RemoveRegisters(Ship ship) { }
            public List<IZUpdateableExpiring> Enemies { get { return null; } }
            public void AddBullet(IZUpdateableExpiring particle) { }
            public bool GameOver { get { return false; } }
            public bool StageCleared { get { return Ended > 0; } }
            public long TotalScore { get; set; }
            public long Points { get; set; }
            public float ScoreMultiplier { get { return 1; } }
            public float ChangePhaseValue { get; set; }
            public void LevelStarted(object sender, StoryEventArgs e) { Started++; }
            public void LevelEnded(object sender, StoryEventArgs e) { Ended++; }
            public void UnitKilled(object sender, StoryEventArgs e) { }
            public void GenerateWorldObject(string objectName, Vector3 position) { Scenery.Add(objectName); }
            public float DistanceFromGameArea(Vector3 vector) { return 0; }
            public LightSettings LightSettings { get { return LightSettings.Default(); } }
            public Vector3 TopLeft { get { return new Vector3(-400, 0, -300); } }
            public Vector3 TopRight { get { return new Vector3(400, 0, -300); } }
            public Vector3 BottomLeft { get { return new Vector3(-400, 0, 300); } }
            public Vector3 BottomRight { get { return new Vector3(400, 0, 300); } }
        }

        private static void WriteData<T>(string root, string name, List<T> data)
        {
            string path = Path.Combine(root, name + ".xml");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (FileStream stream = File.Create(path))
                new XmlSerializer(typeof(List<T>)).Serialize(stream, data);
        }

        private static LevelWaves Wave(float time, float angle, int amount, int firstDifficulty, int lastDifficulty)
        {
            return new LevelWaves { Time = time, SpawnAngle = angle, MovementAngle = 180, AttackerAmount = amount, AttackerType = "phasechanger",
                AttackerPattern = "spawndistance500", SpawnInterval = 0.5f, FirstDifficulty = firstDifficulty, LastDifficulty = lastDifficulty };
        }

        [Fact]
        public void LevelSpawnsWavesByPhaseAndDifficultyAndEndsAtItsEndEvent()
        {
            string root = Path.Combine(Path.GetTempPath(), "saviors-stage-" + Environment.ProcessId);
            WriteData(root, "levels/leveltest/waves", new List<LevelWaves>
            {
                Wave(1, 90, 2, 1, 4), Wave(1, 0, 1, 3, 4), Wave(10001, 0, 1, 1, 4)
            });
            WriteData(root, "levels/leveltest/events", new List<LevelEvents>
            {
                new LevelEvents { WorldMoveSpeed = new Vector3(0, 0, -100), ForwardVector = Vector3.Forward, UpVector = Vector3.Up },
                new LevelEvents { Time = 10003, ForwardVector = Vector3.Forward, UpVector = Vector3.Up, EndLevel = true }
            });
            WriteData(root, "levels/leveltest/sounds", new List<LevelSounds> { new LevelSounds { Music = "zcity" } });
            WriteData(root, "levels/leveltest/scene", new List<Levels>());

            WithStageServices(services =>
            {
                ZContentManager content = new ZContentManager(services, root);
                Recorder recorder = new Recorder();
                services.AddService(typeof(IStoryManagerService), recorder);
                services.AddService(typeof(IEnemyFactoryService), new EnemyFactory(content));
                services.AddService(typeof(IPatternFactoryService), new PatternFactory());
                new PhysicsEngineCoordinatedBox(services);
                GameData.GetData.NextLevel = "leveltest";
                GameData.GetData.Difficulty = 2;
                LevelHandler level = new LevelHandler(content);
                level.Initialize();
                StupidLinker.Initialize();
                StupidLinker.UnitService = recorder;
                level.LoadContent();
                Assert.Equal(3f, level.EndTime);

                int[] spawned = new int[10];
                for (int frame = 1; frame < 100; frame++)
                {
                    if (frame == 50)
                        level.Phase = 2;
                    level.Update(new ZGameTime(TimeSpan.FromSeconds(frame / 10.0).Ticks, TimeSpan.FromSeconds(0.1).Ticks));
                    if (frame % 5 == 0)
                        spawned[frame / 10] = recorder.Spawned.Count;
                }
                // Phase 1 spawns the two ships of its all-difficulty wave, half a second apart, and not the
                // hard-only wave; phase 2 spawns its wave a second after the phase began.
                Assert.Equal(new[] { 0, 1, 2, 2, 2, 2, 3, 3, 3, 3 }, spawned);
                Vector3 first = recorder.Spawned[0].Ship.CollisionBody.TangentPosition;
                Vector3 third = recorder.Spawned[2].Ship.CollisionBody.TangentPosition;
                Assert.True(Vector3.Distance(new Vector3(500, 0, 0), first) < 0.1f, first.ToString());
                Assert.True(Vector3.Distance(new Vector3(0, 0, -500), third) < 0.1f, third.ToString());
                // Phase 2 ends 3 seconds after it began.
                Assert.Equal(1, recorder.Started);
                Assert.Equal(1, recorder.Ended);
                Assert.Equal(Vector3.Zero, level.CurrentProgressSpeed);
            });
        }

        [Fact]
        public void RectangularSpawnsSitOnTheScreenEdges()
        {
            Assert.Equal(new Vector3(0, 0, -600), AttackerWave.RectangularizeSpawnPosition(new Vector3(0, 0, -800), 0, 800));
            Assert.Equal(new Vector3(700, 0, 0), AttackerWave.RectangularizeSpawnPosition(new Vector3(800, 0, 0), MathHelper.PiOver2, 800));
            Assert.Equal(new Vector3(-700, 0, 0), AttackerWave.RectangularizeSpawnPosition(new Vector3(-800, 0, 0), MathHelper.Pi * 1.5f, 800));
            Assert.Equal(new Vector3(0, 0, 600), AttackerWave.RectangularizeSpawnPosition(new Vector3(0, 0, 800), MathHelper.Pi, 800));
        }
    }
}
