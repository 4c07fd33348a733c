using System;
using System.Collections.Generic;
using System.IO;
using DordeRel.Common;
using DordeRel.Graphics;
using DordeRel.Graphics.Particles;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using NFysics;
using NFysics.Collisions;
using NFysics.Common;
using Raldevel.AI;
using Raldevel.AI.Bosses;
using Raldevel.Common;
using Raldevel.Level;
using Raldevel.Physics;
using Raldevel.Player;
using Raldevel.Player.Perks;
using Raldevel.Shield;
using Raldevel.Story;
using Raldevel.Units;
using Raldevel.Units.EnemyShips;
using Raldevel.Weapons;
using Raldevel.World;
using Xunit;

namespace Saviors.Tests
{
    public class ShipsTests
    {
        private static ZGameTime Frame(float seconds)
        {
            return new ZGameTime(TimeSpan.FromSeconds(100).Ticks, TimeSpan.FromSeconds(seconds).Ticks);
        }

        [Fact]
        public void BulletAndRocketTypesSplitIntoPropertiesAndOneType()
        {
            BulletData bullet = new BulletData(10, "ammo", 1, 1, new SpeedData(100, 1, 1, 1));
            bullet.Types = BulletTypes.RandomRotateIcon | BulletTypes.AddWorldSpeed | BulletTypes.PowerShot;
            Assert.Equal(BulletTypes.PowerShot, bullet.BulletType);
            Assert.Equal(BulletTypes.RandomRotateIcon | BulletTypes.AddWorldSpeed, bullet.BulletProperties);

            bullet.Types = BulletTypes.ShotgunVariance | BulletTypes.Sprouter | BulletTypes.GatlingBullet;
            Assert.Equal(BulletTypes.GatlingBullet, bullet.BulletType);

            RocketData rocket = new RocketData(10, "rocket", 1, 1, new SpeedData(100, 1, 1, 1));
            rocket.Types = SecondaryTypes.AddOwnerSpeed | SecondaryTypes.GlowingRocket;
            Assert.Equal(SecondaryTypes.GlowingRocket, rocket.RocketType);
            Assert.Equal(SecondaryTypes.AddOwnerSpeed, rocket.RocketProperties);
            Assert.True((rocket.RocketProperties & SecondaryTypes.AddLevelZ) == SecondaryTypes.AddLevelZ);
        }

        [Fact]
        public void PatternsAreReadForTheDifficultyInRadiansBySequence()
        {
            string root = Path.Combine(Path.GetTempPath(), "saviors-patterns-" + Environment.ProcessId);
            Directory.CreateDirectory(Path.Combine(root, "patterns"));
            string Row(int difficulty, int sequence, float angle) =>
                "<BulletPattern><Difficulty>" + difficulty + "</Difficulty><SequenceIndex>" + sequence +
                "</SequenceIndex><BulletCount>1</BulletCount><TargetAngle>" + angle + "</TargetAngle>" +
                "<AngleSpread>90</AngleSpread><TimeInterval>0.5</TimeInterval></BulletPattern>";
            File.WriteAllText(Path.Combine(root, "patterns", "test.xml"), "<?xml version=\"1.0\"?><ArrayOfBulletPattern>" +
                Row(1, 0, 10) + Row(4, 0, 180) + Row(4, 0, 90) + Row(4, 1, 45) + "</ArrayOfBulletPattern>");
            var content = new ZContentManager(new GameServiceContainer(), root);

            List<List<BulletPattern>> insane = BulletPatternFactory.ReadPatterns(content, 9, "test");
            Assert.Equal(2, insane.Count);
            Assert.Equal(2, insane[0].Count);
            Assert.Equal(MathHelper.Pi, insane[0][0].TargetAngle, 4);
            Assert.Equal(MathHelper.PiOver2, insane[0][0].AngleSpread, 4);
            Assert.Equal(MathHelper.PiOver4, insane[1][0].TargetAngle, 4);

            List<List<BulletPattern>> easy = BulletPatternFactory.ReadPatterns(content, 0, "test");
            Assert.Single(easy);
            Assert.Equal(MathHelper.ToRadians(10), easy[0][0].TargetAngle, 4);
            Assert.Equal(MathHelper.Pi, BulletPatternFactory.ReadPatterns(content, 4, "test")[0][0].TargetAngle, 4);
        }

        [Fact]
        public void ShieldAbsorbsBreaksOverloadsAndComesBackAtItsMinimum()
        {
            var shield = new ShieldSystem(100, 10, 30);
            Assert.Equal(0, shield.ReduceDamage(40));
            Assert.Equal(60, shield.Value);
            Assert.Equal(0, shield.ReduceDamage(80));
            Assert.True(shield.ShieldDown);
            Assert.Equal(20, shield.ReduceDamage(20));

            shield.Update(Frame(2));
            Assert.True(shield.ShieldDown);
            shield.Update(Frame(1.5f));
            Assert.False(shield.ShieldDown);

            shield.Overload(false, 1);
            Assert.Equal(0, shield.ReduceDamage(1000));
            Assert.Equal(500, shield.Value);
            shield.Update(Frame(1.1f));
            Assert.False(shield.Overloaded);
            Assert.Equal(100, shield.Value);

            shield.Overload(true, 1);
            shield.Update(Frame(1.1f));
            Assert.True(shield.ShieldDown);
        }

        [Fact]
        public void PerkTreeOpensByLevelAndRequirementAndGivesTheShieldType()
        {
            var perks = new List<Perk>
            {
                new SpeedPerk(PerkTypeEnum.Speed1, 1, PerkTypeEnum.None),
                new SpeedPerk(PerkTypeEnum.Speed2, 3, PerkTypeEnum.Speed1),
                new ShieldTypePerk(ShieldTypeEnum.AfterShield, PerkTypeEnum.AfterShield, 2, PerkTypeEnum.None),
                new TypeOnlyPerk(PerkTypeEnum.Ignoration, 5, PerkTypeEnum.None),
            };
            var system = new PerkSystem(perks, new List<int>());
            Assert.Equal(ShieldTypeEnum.Normal, system.ShieldType);
            Assert.Equal(new[] { perks[0], perks[2] }, system.GetAvailablePerks(3));

            system.TakePerk(PerkTypeEnum.Speed1);
            system.TakePerk(PerkTypeEnum.AfterShield);
            Assert.True(perks[0].Learned);
            Assert.Equal(ShieldTypeEnum.AfterShield, system.ShieldType);
            Assert.Equal(new[] { perks[1] }, system.GetAvailablePerks(3));
            Assert.Same(perks[2], system.GetPerk(PerkTypeEnum.AfterShield));

            system.ResetTakenPerks(new List<int> { (int)PerkTypeEnum.Ignoration });
            Assert.False(perks[0].Learned);
            Assert.True(perks[3].Learned);
            Assert.Null(system.GetPerk(PerkTypeEnum.Speed1));
            Assert.Equal(new List<int> { (int)PerkTypeEnum.Ignoration }, system.TakenPerks);

            GameData data = GameData.GetData;
            GameModeEnum mode = data.GameMode;
            int form = data.ShipIndex[1];
            try
            {
                data.GameMode = GameModeEnum.StoryMode;
                for (data.ShipIndex[1] = 0; data.ShipIndex[1] < 3; data.ShipIndex[1]++)
                {
                    List<Perk> tree = PerkFactory.GetPerkSystem(0).Perks;
                    Assert.NotEmpty(tree);
                    Assert.All(tree, perk => Assert.IsNotType<EmptyPerk>(perk));
                    Assert.Equal(tree.Count, System.Linq.Enumerable.Count(System.Linq.Enumerable.Distinct(System.Linq.Enumerable.Select(tree, perk => perk.Type))));
                }
                data.GameMode = GameModeEnum.Arcade;
                Assert.Equal(PerkTypeEnum.RocketConstructionArcade, Assert.Single(PerkFactory.GetPerkSystem(0).Perks).Type);
            }
            finally
            {
                data.GameMode = mode;
                data.ShipIndex[1] = form;
            }
        }

        [Fact]
        public void EnemyTakesItsDifficultyAndMovePatternAndShootsOnlyWhereTheAiAllows()
        {
            using (var stage = new FakeStage())
            {
                Assert.Equal(10, new TestEnemy(1).Difficulty.HitPoints);
                Assert.Equal(30, new TestEnemy(3).Difficulty.HitPoints);
                Assert.Equal(40, new TestEnemy(5).Difficulty.HitPoints);
                Assert.Equal(10, new TestEnemy(9).Difficulty.HitPoints);

                List<ShipPattern> patterns = new PatternFactory().CreatePatterns(new TestEnemy(1) { MovePattern = "rectangular hitncontinue3 homing:2" });
                Assert.False(((HitnRunPattern)patterns[0]).ReturnDirectionBack);
                Assert.IsType<LateHomingPattern>(patterns[1]);
                Assert.True(((HitnRunPattern)new PatternFactory().CreatePatterns(new TestEnemy(1) { MovePattern = "hitnrun4" })[0]).ReturnDirectionBack);

                var ship = new TestEnemy(2) { MovePattern = "" };
                var ai = new EnemyAI(ship);
                Assert.Equal(1, Shots(ship, ai, 300, true, true));
                Assert.Equal(0, Shots(ship, ai, 400, true, true));
                Assert.Equal(0, Shots(ship, ai, 300, false, true));
                Assert.Equal(0, Shots(ship, ai, 300, true, false));

                var bottom = new TestEnemy(2) { MovePattern = "lockedcoordinates bottomshoot" };
                var bottomAi = new EnemyAI(bottom);
                Assert.Equal(1, Shots(bottom, bottomAi, 450, true, true));
                Assert.Equal(0, Shots(bottom, bottomAi, 550, true, true));
            }
        }

        private static int Shots(TestEnemy ship, EnemyAI ai, float z, bool inside, bool shooting)
        {
            ship.ShotCount = 0;
            ship.CollisionBody.Position = new Vector3(0, 0, z);
            ship.InsideBox = inside;
            ship.Shooting = shooting;
            ai.Update(Frame(0.01f), ship);
            return ship.ShotCount;
        }

        [Fact]
        public void KilledShipSmokesExplodesOnceOnEachTargetAndExpires()
        {
            using (var stage = new FakeStage())
            {
                var ship = new TestEnemy(1)
                {
                    ExplodingHealth = 50,
                    Explosion = new MultiTargetExplosion(40, 30) { ExplosionType = Raldevel.Graphics.ExplosionType.NoSmoke },
                    KillStoryEvent = new StoryElement(new StoryReward(StoryRewardType.Kill, 0)),
                    ExpiredStoryEvent = new StoryElement(new StoryReward(StoryRewardType.EndLevel, 0)),
                };
                var events = new List<StoryRewardType>();
                ship.ShipKilled += (sender, e) => events.Add(System.Linq.Enumerable.First(e.StoryElement.Rewards).RewardType);
                ship.InsideBox = true;
                ship.Update(Frame(0.01f));

                ship.InflictDamage(ship.MaxHitPoints + 10, Vector3.Zero);
                Assert.True(ship.Killed);
                Assert.Equal(ShipState.Smoking, ship.State);
                ship.InflictDamage(39, Vector3.Zero);
                Assert.Equal(ShipState.Smoking, ship.State);
                ship.InflictDamage(2, Vector3.Zero);
                Assert.Equal(ShipState.Exploding, ship.State);
                Assert.Equal(new[] { StoryRewardType.Kill }, events);

                var target = new TestEnemy(4);
                float health = target.HitPoints;
                ship.Explosion.DamagingThis(target, ship);
                ship.Explosion.DamagingThis(target, ship);
                Assert.Equal(health - 30 * 1.75f, target.HitPoints, 3);

                StupidItemHolder.Start();
                var scorer = new TestEnemy(1) { PointValue = 100 };
                stage.ScoreMultiplier = 2;
                foreach (float multiplier in new[] { 1.4f, 1.9f, 2.4f, 3.9f, 4.5f, 5.1f })
                {
                    stage.ExplosionMultiplier = multiplier;
                    scorer.GiveExplosionPoints(0.5f, true);
                }
                Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, System.Linq.Enumerable.Select(stage.Enemies, text => ((Raldevel.Graphics.ScoreFloatingText)text).Font));
                Assert.Equal(250, stage.BonusPoints);

                int frames = 0;
                while (ship.Update(Frame(0.05f)) && frames++ < 100) { }
                Assert.True(ship.HasExpired);
                Assert.Equal(new[] { StoryRewardType.Kill, StoryRewardType.EndLevel }, events);
            }
        }

        [Fact]
        public void BossPaysEachLostPercentMoreOnceAtDeathDiesAfterTenMinutesAndTriggersPhases()
        {
            using (var stage = new FakeStage())
            {
                StupidItemHolder.Start();
                var boss = new TestBoss { PointValue = 10 };
                boss.HitPoints = boss.MaxHitPoints * 0.9f;
                Assert.Equal(10, stage.Bonuses.Count);
                Assert.All(stage.Bonuses, value => Assert.Equal(10, value));
                boss.HitPoints = -1;
                Assert.Equal(200, boss.PointValue);
                Assert.Equal(0.75f, boss.MultiplierValue);
                Assert.Equal(100, stage.Bonuses.Count);
                boss.HitPoints = -5;
                Assert.Equal(200, boss.PointValue);

                var timed = new TestBoss();
                timed.InsideBox = true;
                timed.Update(Frame(300));
                Assert.False(timed.Killed);
                timed.Update(Frame(301));
                Assert.True(timed.Killed);

                var phased = new TestBoss();
                var health = new PhaseTrigger { Amount = 0.5f, TriggerEvent = PhaseTriggerEvent.HealthPercentage };
                var time = new PhaseTrigger { Amount = 21, TriggerEvent = PhaseTriggerEvent.Time };
                var dual = new PhaseTriggerDual { Amount = 0.17f, Time = 18 };
                Assert.False(health.HasEventEnded(0, phased));
                Assert.True(time.HasEventEnded(22, phased) && !time.HasEventEnded(20, phased));
                phased.HitPoints = phased.MaxHitPoints * 0.1f;
                Assert.True(health.HasEventEnded(0, phased));
                Assert.False(dual.HasEventEnded(10, phased));
                Assert.True(dual.HasEventEnded(19, phased));

                var final = (BossShip)new EnemyFactory(TestGame.Game.Content) { WorldService = stage }.CreateEnemy("finalboss", "", 0, 1, stage).Ship;
                var finalAi = new EnemyAI(final);
                finalAi.Update(Frame(0.01f), final);
                Assert.Equal(1, stage.Phase);
                final.HitPoints = final.MaxHitPoints * 0.7f;
                finalAi.Update(Frame(0.01f), final);
                Assert.Equal(2, stage.Phase);
            }
        }

        [Fact]
        public void EnemyFactoryGivesEachCodeItsClassPointsWreckHealthAndStoryEvents()
        {
            using (var stage = new FakeStage())
            {
                var factory = new EnemyFactory(TestGame.Game.Content) { WorldService = stage };

                Ship weak = factory.CreateEnemy("weakship", "", 0, 1, stage).Ship;
                var weakShip = Assert.IsType<WeakShip>(weak);
                Assert.Equal(150, weakShip.PointValue);
                Assert.Equal(0.05f, weakShip.MultiplierValue);
                Assert.Equal(weak.MaxHitPoints * 0.3f, weak.ExplodingHealth, 3);
                Assert.Equal(new[] { StoryRewardType.Points, StoryRewardType.Kill }, System.Linq.Enumerable.Select(weak.KillStoryEvent.Rewards, r => r.RewardType));
                Assert.Null(weak.ExpiredStoryEvent);
                StupidItemHolder.Start();
                weak.InsideBox = true;
                weak.Shooting = true;
                weakShip.Warning.HasExpired = true;
                for (int frame = 0; frame < 100; frame++)
                {
                    weak.Update(Frame(0.05f));
                    weak.Shoot(Frame(0.05f));
                }
                Assert.InRange(stage.Enemies.Count, 4, 40);

                Assert.Equal(0.075f, ((EnemyShip)factory.CreateEnemy("beamship", "", 0, 1, stage).Ship).MultiplierValue);
                Assert.Equal(0.0375f, ((EnemyShip)factory.CreateEnemy("beamship", "rectangular maxspeed0 instantbeam", 0, 1, stage).Ship).MultiplierValue);
                Assert.Equal(0, factory.CreateEnemy("dualturret", "", 0, 1, stage).Ship.ExplodingHealth);

                Ship boss = factory.CreateEnemy("boss03", "", 0, 1, stage).Ship;
                Assert.IsType<Boss03>(boss);
                Assert.Equal(StoryRewardType.EndLevel, System.Linq.Enumerable.Single(boss.ExpiredStoryEvent.Rewards).RewardType);
                Assert.InRange(boss.ExplodingHealth, 1, 37500);

                Assert.Equal("illegal ship", Assert.Throws<Exception>(() => factory.CreateEnemy("nosuchship", "", 0, 1, stage)).Message);
            }
        }

        [Fact]
        public void PlayerHullTakesHitsOnlyThroughADownShieldAndArcadeHitsCostALife()
        {
            using (var stage = new FakeStage())
            {
                PlayerShip ship = NewPlayer(stage);
                float hull = ship.HitPoints;
                float shield = ship.ShieldValue;
                ship.InflictDamage(shield / 2, Vector3.Zero);
                ship.InflictDamage(shield, Vector3.Zero);
                Assert.True(ship.ShieldDown);
                Assert.Equal(hull, ship.HitPoints);
                Assert.Equal(0, stage.BonusReduced);

                ship.InflictDamage(10, Vector3.Zero);
                Assert.Equal(hull - 10, ship.HitPoints);
                Assert.Equal(10 / ship.MaxHitPoints * 8, stage.BonusReduced, 4);
                ship.PerkSystem.ResetTakenPerks(new List<int> { (int)PerkTypeEnum.Resilient });
                ship.InflictDamage(10, Vector3.Zero);
                Assert.Equal(10 / ship.MaxHitPoints * 12, stage.BonusReduced, 4);
                ship.PerkSystem.ResetTakenPerks(new List<int> { (int)PerkTypeEnum.Ignoration });
                ship.InflictDamage(10, Vector3.Zero);
                Assert.Equal(10 / ship.MaxHitPoints * 12, stage.BonusReduced, 4);
                Assert.Equal(hull - 30, ship.HitPoints);

                GameModeEnum mode = GameData.GetData.GameMode;
                GameData.GetData.GameMode = GameModeEnum.Arcade;
                try
                {
                    PlayerShip arcade = NewPlayer(stage);
                    arcade.HitPoints = 100;
                    arcade.InflictDamage(arcade.ShieldValue + 10, Vector3.Zero);
                    Assert.Equal(100, arcade.HitPoints);
                    arcade.InflictDamage(10, Vector3.Zero);
                    Assert.Equal(99, arcade.HitPoints);
                    Assert.True(arcade.ShieldOverLoadedByHit);
                    arcade.Update(Frame(3.1f));
                    arcade.HitPoints = 80;
                    arcade.InflictDamage(arcade.ShieldValue + 10, Vector3.Zero);
                    arcade.InflictDamage(10, Vector3.Zero);
                    Assert.Equal(10, arcade.HitPoints);
                }
                finally
                {
                    GameData.GetData.GameMode = mode;
                }
            }
        }

        [Fact]
        public void CollisionsSkipOwnersSparePlayersFromExplosionsAndLetPerksCutDamage()
        {
            using (var stage = new FakeStage())
            {
                var handler = new RaldevelCollisionHandler();
                handler.Initialize();
                EnergyBullet Bullet(int owner, float damage) =>
                    new EnergyBullet(Vector3.Zero, Vector2.One, damage, 0, owner, Vector2.Zero) { Alignment = Alignment.Neutral };

                var enemy = new TestEnemy(4);
                float health = enemy.HitPoints;
                handler.CollisionDetected(Bullet(enemy.Id, 10), enemy, Vector3.Zero, Frame(0.01f));
                Assert.Equal(health, enemy.HitPoints);
                handler.CollisionDetected(Bullet(-1, 10), enemy, Vector3.Zero, Frame(0.01f));
                Assert.Equal(health - 10, enemy.HitPoints);

                PlayerShip player = NewPlayer(stage);
                player.PerkSystem.ResetTakenPerks(new List<int> { (int)PerkTypeEnum.EnergyShield });
                float shield = player.ShieldValue;
                handler.CollisionDetected(Bullet(-1, 20), player, Vector3.Zero, Frame(0.01f));
                Assert.Equal(shield - 15, player.ShieldValue, 3);

                var exploding = new TestEnemy(1) { Explosion = new MultiTargetExplosion(40, 20), State = ShipState.Exploding };
                handler.CollisionDetected(exploding, player, Vector3.Zero, Frame(0.01f));
                Assert.Equal(shield - 15, player.ShieldValue, 3);
                handler.CollisionDetected(exploding, enemy, Vector3.Zero, Frame(0.01f));
                handler.CollisionDetected(enemy, exploding, Vector3.Zero, Frame(0.01f));
                Assert.Equal(health - 30, enemy.HitPoints);
            }
        }

        private static PlayerShip NewPlayer(FakeStage stage)
        {
            ContentManager content = TestGame.Game.Content;
            var ship = new PlayerShip(new StaticModel("playerships/aship01", content), new ShieldModel("shield", content, stage.LightSettings),
                Vector3.Zero, new Raldevel.Data.Upgrades.Shipform(), null, null, content, "ship01", ShieldTypeEnum.Normal, 0);
            ship.PerkSystem = new PerkSystem(new List<Perk> { new ResilientPerk(PerkTypeEnum.Resilient, 0, PerkTypeEnum.None),
                new TypeOnlyPerk(PerkTypeEnum.Ignoration, 0, PerkTypeEnum.None), new EnergyShieldPerk(PerkTypeEnum.EnergyShield, 0, PerkTypeEnum.None) }, new List<int>());
            StupidLinker.SoundService.RegisterSounds(ref ship.Sounds);
            ship.InsideBox = true;
            ship.Update(Frame(0.01f));
            ship.Update(Frame(0.01f));
            return ship;
        }

        private class TestBoss : BossShip
        {
            public TestBoss()
                : base(new StaticModel("bossships/boss04", TestGame.Game.Content), 2, null)
            {
                showHp = false;
                CollisionBody = BodyFactory.CreateBody(BodyType.Simple, false, new CollisionSkin(new Sphere(Vector3.Zero, 50)));
            }

            protected override DifficultyProperty Easy(ContentManager content) { return new DifficultyProperty(1000, null); }
            protected override DifficultyProperty Normal(ContentManager content) { return new DifficultyProperty(1000, null); }
            protected override DifficultyProperty Hard(ContentManager content) { return new DifficultyProperty(1000, null); }
            protected override DifficultyProperty Insane(ContentManager content) { return new DifficultyProperty(1000, null); }
        }

        private class TestEnemy : EnemyShip
        {
            public int ShotCount;

            public TestEnemy(int difficulty)
                : base(null, difficulty, null)
            {
                CollisionBody = BodyFactory.CreateBody(BodyType.WalkingSpaceNonPitch, false, new CollisionSkin(new Sphere(Vector3.Zero, 10)));
            }

            public override void Shoot(ZGameTime zTime)
            {
                ShotCount++;
            }

            protected override DifficultyProperty Easy(ContentManager content) { return new DifficultyProperty(10, null); }
            protected override DifficultyProperty Normal(ContentManager content) { return new DifficultyProperty(20, null); }
            protected override DifficultyProperty Hard(ContentManager content) { return new DifficultyProperty(30, null); }
            protected override DifficultyProperty Insane(ContentManager content) { return new DifficultyProperty(40, null); }
        }

        /// <summary>
        /// The level, world, particle and pattern services a ship looks up, with the play area's bottom edge at Z 500.
        /// </summary>
        private sealed class FakeStage : ILevelService, IWorldService, IParticle2DService, IRaldevelStoryManagerService, IUnitEngineService, DordeRel.Audio.ISoundService, IDisposable
        {
            private readonly Dictionary<Type, object> replaced = new Dictionary<Type, object>();

            public FakeStage()
            {
                Z.Services = TestGame.Game.Services;
                while (StupidTextureLinker.Fonts.Count < 7)
                    StupidTextureLinker.LoadFont("fonts/font" + StupidTextureLinker.Fonts.Count);
                Replace(typeof(ILevelService), this);
                Replace(typeof(IWorldService), this);
                Replace(typeof(IParticle2DService), this);
                Replace(typeof(IPatternFactoryService), new PatternFactory());
                Replace(typeof(IRaldevelStoryManagerService), this);
                Replace(typeof(IUnitEngineService), this);
                Z.Services.RemoveService(typeof(IRaldevelCollisionHandler));
                StupidLinker.UnitService = this;
                BodyFactory.coordinates = Coordinates;
                StupidLinker.LevelService = this;
                StupidLinker.ParticleService = this;
                Replace(typeof(DordeRel.Audio.ISoundService), this);
                StupidLinker.SoundService = this;
            }

            private void Replace(Type type, object service)
            {
                replaced[type] = Z.Services.GetService(type);
                Z.Services.RemoveService(type);
                Z.Services.AddService(type, service);
            }

            public void Dispose()
            {
                foreach (KeyValuePair<Type, object> service in replaced)
                {
                    Z.Services.RemoveService(service.Key);
                    if (service.Value != null)
                        Z.Services.AddService(service.Key, service.Value);
                }
                Z.Services.RemoveService(typeof(IRaldevelCollisionHandler));
                StupidLinker.Close();
            }

            public CoordinateSystem Coordinates { get; } = new CoordinateSystem();
            public Vector3 CurrentPosition { get; set; }
            public Vector3 CurrentProgressSpeed { get; set; }
            public Vector3 LastProgressSpeed { get; set; }
            public int Phase { get; set; }
            public float CurrentPhaseTime { get; set; }
            public float EndTime { get; set; }
            public void DrawAll(GameTime time, Camera cam) { }

            public void GenerateWorldObject(string objectName, Vector3 position) { }
            public float DistanceFromGameArea(Vector3 vector) { return 0; }
            public LightSettings LightSettings { get; } = LightSettings.Default();
            public Vector3 TopLeft { get; } = new Vector3(-400, 0, -500);
            public Vector3 TopRight { get; } = new Vector3(400, 0, -500);
            public Vector3 BottomLeft { get; } = new Vector3(-400, 0, 500);
            public Vector3 BottomRight { get; } = new Vector3(400, 0, 500);

            public int ParticleCount { get; set; }
            public float AbsoluteAngle { get; set; }
            public void AddSpecialParticle(SpecialParticleType type, Vector3 position, Vector3 velocity) { ParticleCount++; }
            public void AddSpecialParticle(ref ParticleStruct particle) { ParticleCount++; }
            public void AddSparkLineParticle(Vector3 position, Vector3 velocity, float delay, float darkening, bool newLine) { }
            public void SetGravity(Vector3 gravity) { }
            public void AddParticle(ParticleBase particle) { ParticleCount++; }
            public int AddParticleSystem(ParticleSystem2 particleSystem) { return 0; }
            public void StartParticles(SpecialParticleType type) { }

            public float BonusReduced;
            public void ReduceBonus(float value) { BonusReduced += value; }
            public bool GameOver { get; set; }
            public bool StageCleared { get; set; }
            public long TotalScore { get; set; }
            public long Points { get; set; }
            public float ScoreMultiplier { get; set; } = 1;
            public float ChangePhaseValue { get; set; }
            public void LevelStarted(object sender, StoryEventArgs e) { }
            public void LevelEnded(object sender, StoryEventArgs e) { }
            public void UnitKilled(object sender, StoryEventArgs e) { }
            public long RepairScore { get; set; }
            public int KillCount { get; set; }
            public float MultiplierAverage { get; set; }
            public int HitCount { get; set; }
            public long HitTotalPoints { get; set; }
            public int MaxCount { get; set; }
            public long MaxTotalPoints { get; set; }
            public bool NoMiss { get; set; }
            public List<int> Bonuses = new List<int>();
            public int BonusPoints;
            public void RegisterBonus(int originalValue, int points, float multiplierValue) { Bonuses.Add(originalValue); BonusPoints = points; }
            public void RegisterItem(long points, float multiplierValue, int originalPoints) { }
            public void RegisterCancel(long points, float multiplierValue) { }
            public long MaxCancelPoints { get; set; }
            public long PointsUntilLevelUp() { return 1; }
            public string LevelUpText() { return ""; }
            public float ExplosionMultiplier { get; set; } = 1;
            public float ExplosionDamageMultiplier { get; set; }
            public float KillingSpree { get; set; }
            public float LastExtraMultiplier { get; set; }
            public float ExtraMultiplier { get; set; }
            public float MaxUp { get; set; }
            public void ResetGameOverValue() { }

            public List<IZUpdateableExpiring> Enemies { get; } = new List<IZUpdateableExpiring>();
            public void AddEnemy(Enemy enemy) { }
            public void RegisterShip(Ship ship) { }
            public void RemoveRegisters(Ship ship) { }
            public void AddBullet(IZUpdateableExpiring particle) { Enemies.Add(particle); }

            public int RegisterSounds(string soundName) { return 0; }
            public int[] RegisterSounds(string[] soundNames) { return new int[soundNames.Length]; }
            public void RegisterSounds(ref List<DordeRel.Audio.SoundConnector> sounds) { }
            public int RegisterImportantSounds(string soundName) { return 0; }
            public void PlaySound(int index, float volume) { }
            public void PlaySound(int index, float volume, float pan) { }
            public void PlayImportantSound(int index, float volume) { }
            public void PlayImportantSound(int index, float volume, float pan) { }
            public void SetVolume(float master, float sound) { }
        }
    }
}
