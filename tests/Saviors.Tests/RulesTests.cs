using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using DordeRel.Audio;
using DordeRel.Common;
using DordeRel.GUI;
using DordeRel.Graphics;
using DordeRel.Graphics.Particles;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using NFysics;
using NFysics.Common;
using Raldevel;
using Raldevel.Common;
using Raldevel.Data.Upgrades;
using Raldevel.Gui;
using Raldevel.Level;
using Raldevel.Player;
using Raldevel.Result;
using Raldevel.Shield;
using Raldevel.Story;
using Xunit;

namespace Saviors.Tests
{
    public class RulesTests
    {
        private static readonly byte[] key = new byte[32], iv = new byte[16];

        private static GameData NewGame(GameModeEnum mode, bool coop)
        {
            GameData data = GameData.GetData;
            data.GameMode = mode;
            data.Coop = coop;
            DataModifier.WipeGame();
            return data;
        }

        [Fact]
        public void SavingIsOnlyAllowedInStorySurvivalAndArcade()
        {
            GameData data = GameData.GetData;
            GameModeEnum[] allowed = { GameModeEnum.StoryMode, GameModeEnum.Survival, GameModeEnum.Arcade };
            GameModeEnum[] refused =
            {
                GameModeEnum.Survival | GameModeEnum.ScoreAttack, GameModeEnum.Arcade | GameModeEnum.ScoreAttack, GameModeEnum.Tutorial,
                GameModeEnum.Practise | GameModeEnum.Survival, GameModeEnum.Arcade | GameModeEnum.Replay
            };
            foreach (GameModeEnum mode in allowed)
            {
                data.GameMode = mode;
                Assert.True(DataModifier.AllowSaving(data), mode.ToString());
            }
            foreach (GameModeEnum mode in refused)
            {
                data.GameMode = mode;
                Assert.False(DataModifier.AllowSaving(data), mode.ToString());
            }
        }

        [Fact]
        public void NewGameKeepsTheChoicesAndResetsTheProgress()
        {
            GlobalSettings.GetSettings.MaxFps = 120;
            GameData data = GameData.GetData;
            data.GameMode = GameModeEnum.Arcade | GameModeEnum.ScoreAttack;
            data.Coop = true;
            data.Difficulty = 4;
            data.ShipIndex = new[] { 6, 5, 7 };
            data.NextLevel = "level09";
            data.ShipPoints = 500;
            data.PerksTaken1.Add(3);
            ReplayRecord.CurrentReplay.InsertStageReplay(2, 4, 1);
            ResultManager.GetData.AddScore(new ScoreResult("p", 41, GameModeEnum.Arcade, false));

            DataModifier.WipeGame();

            Assert.Equal(GameModeEnum.Arcade | GameModeEnum.ScoreAttack, data.GameMode);
            Assert.True(data.Coop);
            Assert.Equal(4, data.Difficulty);
            Assert.Equal(new[] { DataModifier.LevelPowers[0], 5, 7 }, data.ShipIndex);
            Assert.Equal(1, data.NextLevelIndex);
            Assert.True(data.Results.GameIndex >= 42);
            Assert.Equal(0, data.Score + data.ShipPoints + data.PerksTaken1.Count);
            Assert.Equal(data.ArcadeMaxLives, DataModifier.GetArcadeLives(data.ShipHealth[0]));
            Assert.Equal(120, data.MaxFps);
            Assert.Equal(120, ReplayRecord.CurrentReplay.MaxFps);
            Assert.Empty(ReplayRecord.CurrentReplay.StageReplays);
            Assert.False(DataModifier.AllowSaving(data));

            StateOfGame state = ResultManager.GetData.StateOfGame;
            state.PractiseSurvival = false;
            state.PractiseStage = 4;
            state.PractiseDifficulty = 1;
            DataModifier.SetupPractise();

            Assert.Equal(GameModeEnum.Practise | GameModeEnum.Arcade, data.GameMode);
            Assert.Equal("level05", data.NextLevel);
            Assert.Equal(2, data.Difficulty);
            Assert.Equal(DataModifier.LevelPowers[4], data.ShipIndex[0]);
            Assert.Equal(-1, data.Results.GameIndex);
            Assert.False(DataModifier.AllowSaving(data));
        }

        [Fact]
        public void ArcadeHullHoldsOneLifePerHitAboveTheBaseAndExtendsRunOut()
        {
            Assert.Equal(4, 83f.GetArcadeLives());
            Assert.Equal(3, DataModifier.GetArcadeLives(82));
            Assert.Equal(1, 10f.GetArcadeLives());
            Assert.Equal(0, 0f.GetArcadeLives());

            long score = 0, extends = 0;
            for (long next = DataModifier.NextExtend(score); next > 0; next = DataModifier.NextExtend(score))
            {
                Assert.True(next > score);
                score = next;
                extends++;
            }
            Assert.InRange(extends, 5, 8);
        }

        [Fact]
        public void MedalColoursFollowTheMultiplierAndAMedalIsKeptPerTier()
        {
            Assert.True(DataModifier.PlatinumEnd(9f, false, 3));
            Assert.False(DataModifier.PlatinumEnd(7.5f, false, 3));
            Assert.True(DataModifier.GoldEnd(7.5f, false, 3));
            Assert.False(DataModifier.CopperEnd(1f, false, 19));
            Assert.True(DataModifier.PlatinumEnd(9f, true, 3));
            Assert.False(DataModifier.CopperEnd(9f, true, 19));
            Assert.Equal("Hard+", DataModifier.DifficultyToString(new ScoreResult("p", 1, GameModeEnum.Survival, false) { LevelDifficulty = new List<int> { 3, 4 } }.OverallDifficulty));

            StateOfGame state = new StateOfGame();
            Assert.False(state.HasMedalMedal(MedalType.ShieldConversion, 2));
            state.AddMedal(MedalType.ShieldConversion, 2, DateTime.Now);
            Assert.True(state.HasMedalMedal(MedalType.ShieldConversion, 2));
            Assert.False(state.HasMedalMedal(MedalType.ShieldConversion, 3));
            Assert.False(state.HasMedalMedal(MedalType.Kills, 0));
        }

        [Fact]
        public void ShipsGetTheirWeaponsFromTheUpgradeData()
        {
            ZContentManager content = new ZContentManager(new GameServiceContainer(), Path.Combine(AppContext.BaseDirectory, "Content"));
            List<Shipform>[] forms = DataModifier.GetAllShipForms(content);
            List<WeaponData>[] main = DataModifier.GetAllWeapons(content, false);
            Assert.Equal(8, forms.Length);
            Assert.All(forms, tier => Assert.Equal(9, tier.Count));
            Assert.Equal(9, main.Length);
            Assert.All(main, tier => Assert.Equal(main[0].Count, tier.Count));

            GameData data = NewGame(GameModeEnum.Survival, false);
            data.ShipIndex = new[] { 3, 8, 0 };
            List<int> indexes;
            List<WeaponData> weapons = DataModifier.GetAvailableWeapons(content, DataModifier.GetCurrentShipForm(content, data, 0), false, out indexes);
            Assert.Equal("Shotgun", Assert.Single(weapons).UsingWeapon);
            Assert.Equal(3, weapons[0].WeaponTier);
            DataModifier.SetSecondary();
            Assert.Equal("swarm", data.SecondaryWeapon[0]);

            data = NewGame(GameModeEnum.StoryMode, false);
            data.PlayerCharacter = 1;
            data.ShipIndex = new[] { 0, 0, 0 };
            ResultManager.GetData.StateOfGame.Unlocks = StoryUnlocks.None;
            int locked = DataModifier.GetAvailableWeapons(content, DataModifier.GetCurrentShipForm(content, data, 0), false, out indexes).Count;
            ResultManager.GetData.StateOfGame.Unlocks = StoryUnlocks.AllWeaponsKen;
            int unlocked = DataModifier.GetAvailableWeapons(content, DataModifier.GetCurrentShipForm(content, data, 0), false, out indexes).Count;
            Assert.True(unlocked > locked);
            ResultManager.GetData.StateOfGame.Unlocks = StoryUnlocks.None;
        }

        [Fact]
        public void SavedGameIsReadBackFromTheSaveFolder()
        {
            GameData data = NewGame(GameModeEnum.Survival, true);
            data.NextLevel = "level07";
            data.Difficulty = 2;
            data.Score = 12345;
            data.PerksTaken2.Add(4);
            Assert.Equal(7, data.NextLevelIndex);
            data.SaveData();
            Assert.True(File.Exists(ZSerializer.GameSaveFolder + GlobalSettings.GetSettings.PlayerName + ".sav"));

            data.Difficulty = 4;
            GameData.Reload();
            GameData read = GameData.GetData;
            Assert.NotSame(data, read);
            Assert.Equal(7, read.NextLevelIndex);
            Assert.Equal(2, read.Difficulty);
            Assert.Equal(12345, read.Score);
            Assert.True(read.Coop);
            Assert.Equal(GameModeEnum.Survival, read.GameMode);
            Assert.Equal(new List<int> { 4 }, read.PerksTaken2);
            Assert.True(read.OldGameInProgress());
        }

        [Fact]
        public void ScoresUnlocksAndMedalsAreReadBackFromTheSaveFolder()
        {
            ResultManager results = ResultManager.GetData;
            ScoreResult score = new ScoreResult("p", results.NextId, GameModeEnum.Arcade, false);
            score.AddLevelScore(2, 900, 0, 3, 12.5f);
            score.AddLevelScore(1, 0, 0, 3, 10f);
            score.TotalScore = 900;
            results.AddScore(score);
            results.AddScore(new ScoreResult("p", score.GameIndex, GameModeEnum.Arcade, false) { TotalScore = 10 });
            results.StateOfGame.Unlocks |= StoryUnlocks.MultiRocket;
            results.StateOfGame.AddMedal(MedalType.ArcadeScore, 1, new DateTime(2020, 1, 2));
            ResultManager.SaveScores();

            Assert.True(File.Exists(ZSerializer.GameSaveFolder + "scores.bak"));
            ResultManager read = (ResultManager)ZSerializer.ReadEncryptedFile(ZSerializer.GameSaveFolder + "scores.dat", typeof(ResultManager), key, iv);
            ScoreResult saved = read.ScoreResults.Find(s => s.GameIndex == score.GameIndex);
            Assert.Equal(900, saved.TotalScore);
            Assert.Equal(new List<long> { 0, 900 }, saved.LevelScore);
            Assert.Equal(3f, saved.OverallDifficulty);
            Assert.Equal(score.GameIndex + 1, read.NextId);
            Assert.Equal(StoryUnlocks.MultiRocket, read.StateOfGame.Unlocks & StoryUnlocks.MultiRocket);
            Assert.True(read.StateOfGame.HasMedalMedal(MedalType.ArcadeScore, 1));

            File.WriteAllBytes(ZSerializer.GameSaveFolder + "scores.dat", new byte[] { 1, 2, 3 });
            File.Delete(ZSerializer.GameSaveFolder + "scores.bak");
            var readFromFile = typeof(ResultManager).GetMethod("ReadFromFile", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            Assert.Empty(((ResultManager)readFromFile.Invoke(null, null)).ScoreResults);
            ResultManager.SaveScores();
        }

        [Fact]
        public void ReplayKeepsOnlyChangedInputsAndIsSavedAndLoaded()
        {
            GameData data = NewGame(GameModeEnum.Survival | GameModeEnum.ScoreAttack, false);
            ReplayRecord replay = ReplayRecord.CurrentReplay;
            replay.InsertStageReplay(1, data.Difficulty, 77);
            BitArray fire = new BitArray(8);
            fire[4] = true;
            replay.InsertInput(new InputRecord(10, fire, Vector2.UnitX, Vector2.Zero, 60));
            replay.InsertInput(new InputRecord(20, fire, Vector2.UnitX, Vector2.Zero, 60));
            replay.InsertInput(new InputRecord(30, new BitArray(8), Vector2.UnitX, Vector2.Zero, 60));
            Assert.Equal(new long[] { 10, 30 }, replay.StageReplays[0].Inputs.ConvertAll(i => i.Time));

            BitArray played = new BitArray(8);
            BinaryConverter.ToBinary(replay.StageReplays[0].Inputs[0].Commands, ref played);
            Assert.Equal(fire, played);

            data.Results.TotalScore = 4321;
            replay.FinalizeReplay(data.Results);
            replay.SaveReplay(data.Results);
            string file = replay.FormFileName();
            Assert.StartsWith(ZSerializer.GameSaveFolder + "replays", file);
            Assert.Contains("_survival_0000004321_", file);

            Assert.True(ReplayRecord.LoadFromFile(Path.GetFileName(file), 0));
            Assert.NotSame(replay, ReplayRecord.CurrentReplay);
            Assert.Equal(77, ReplayRecord.CurrentReplay.StageReplays[0].RandomSeed);
            Assert.Equal(2, ReplayRecord.CurrentReplay.StageReplays[0].Inputs.Count);
            Assert.Equal(ReplayRecord.CurrentReplay.GetAllBytes(), File.ReadAllBytes(file));
            Assert.False(ReplayRecord.LoadFromFile("absent.srpy", 0));

            GameServiceContainer services = TestGame.Game.Services;
            FakeStage stage = new FakeStage();
            services.AddService(typeof(IPlayerService), stage);
            services.AddService(typeof(IGUIService), stage);
            try
            {
                data.GameMode = GameModeEnum.Survival | GameModeEnum.Replay;
                InputReader reader = new InputReader();
                reader.Initialize();
                reader.Update(new ZGameTime(29, 1));
                Assert.True(stage.Commands[4]);
                Assert.Equal(Vector2.UnitX, stage.Direction);
                reader.Update(new ZGameTime(30, 1));
                Assert.False(stage.Commands[4]);
            }
            finally
            {
                services.RemoveService(typeof(IPlayerService));
                services.RemoveService(typeof(IGUIService));
            }
        }

        [Fact]
        public void MedalIsGainedOnceAtItsThresholdAndShownOnce()
        {
            // the main menu made the medal manager on the game's first start
            TestGame.Reset();
            TestGame.Frames(1);
            MedalManager medals = (MedalManager)Z.Services.GetService(typeof(IMedalManagerService));
            try
            {
                NewGame(GameModeEnum.Arcade, false);
                StateOfGame state = ResultManager.GetData.StateOfGame;
                state.MedalsEarned.Clear();
                state.TotalKills = MedalManager.Kills[0];
                medals.KillCheck();
                Assert.False(state.HasMedalMedal(MedalType.Kills, 0));

                state.TotalKills++;
                medals.KillCheck();
                DateTime gained = state.MedalsEarned[(int)MedalType.Kills].Gained[0];
                medals.KillCheck();
                Assert.Equal(gained, state.MedalsEarned[(int)MedalType.Kills].Gained[0]);
                Assert.False(state.HasMedalMedal(MedalType.Kills, 1));

                GameTime sixSeconds = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(6));
                medals.Update(sixSeconds);
                medals.Update(sixSeconds);
                TestGame.Screens.RemoveScreen(Assert.Single(TestGame.Screens.GetScreens(), s => s is Raldevel.Screen.MedalPopupScreen));
            }
            finally
            {
                WaitForSilence();
            }
        }

        [Fact]
        public void StoryCountsKillsEndsTheGameWhenEveryShipIsLostOpensDoorsAndScores()
        {
            GameServiceContainer services = TestGame.Game.Services;
            FakeStage stage = new FakeStage();
            services.AddService(typeof(ILevelService), stage);
            services.AddService(typeof(IGUIService), stage);
            object gameMedals = services.GetService(typeof(IMedalManagerService));
            services.RemoveService(typeof(IMedalManagerService));
            new MedalManager(TestGame.Game, TestGame.Screens);
            StoryManager story = new StoryManager();
            try
            {
                GameData data = NewGame(GameModeEnum.Survival, true);
                data.NextLevel = "level03";
                data.Difficulty = 3;
                story.Initialize();
                long kills = ResultManager.GetData.StateOfGame.TotalKills;

                story.UnitKilled(this, new StoryEventArgs(new StoryElement(new List<StoryReward> { new StoryReward(StoryRewardType.Points, 10), new StoryReward(StoryRewardType.Kill, 0) })));
                story.UnitKilled(this, new StoryEventArgs(null));
                Assert.Equal(1, story.KillCount);
                Assert.Equal(kills + 1, ResultManager.GetData.StateOfGame.TotalKills);

                StoryEventArgs door = new StoryEventArgs(new StoryElement(new StoryReward(StoryRewardType.OpenDoor, 2)));
                story.UnitKilled(this, door);
                Assert.Equal(0, stage.Phase);
                story.UnitKilled(this, door);
                Assert.Equal(1, stage.Phase);

                story.RegisterBonus(100, 100, 0.2f);
                Assert.Equal(130, story.TotalScore);
                Assert.Equal(1.5f, story.ScoreMultiplier);
                story.RegisterBonus(100, 100, 1.5f);
                Assert.Equal(5f, story.ScoreMultiplier);
                Assert.Equal(4f, story.ExplosionMultiplier);
                story.RegisterBonus(100, 100, 2f);
                story.RegisterBonus(100, 100, 2f);
                Assert.Equal(10f, story.ScoreMultiplier);
                Assert.Equal(8f, story.ExplosionMultiplier);

                StoryEventArgs shipLost = new StoryEventArgs(new StoryElement(new StoryReward(StoryRewardType.Gameover, 2)));
                story.UnitKilled(this, shipLost);
                Assert.False(story.GameOver);
                story.UnitKilled(this, shipLost);
                Assert.True(story.GameOver);
                Assert.Equal("Game Over!", stage.gameOver.Text);
                Assert.Equal(story.TotalScore, data.Results.LevelScore[2]);
            }
            finally
            {
                story.Dispose();
                services.RemoveService(typeof(IMedalManagerService));
                if (gameMedals != null)
                    services.AddService(typeof(IMedalManagerService), gameMedals);
                services.RemoveService(typeof(ILevelService));
                services.RemoveService(typeof(IGUIService));
            }
        }

        [Fact]
        public void StageEndsOnceGivesSecondariesAfterBossesAndTheGameIsClearedAfterStage18()
        {
            GameServiceContainer services = TestGame.Game.Services;
            FakeStage stage = new FakeStage();
            services.AddService(typeof(ILevelService), stage);
            services.AddService(typeof(IGUIService), stage);
            services.AddService(typeof(IRaldevelPlayerService), stage);
            object gameMedals = services.GetService(typeof(IMedalManagerService));
            services.RemoveService(typeof(IMedalManagerService));
            new MedalManager(TestGame.Game, TestGame.Screens);
            StoryManager story = new StoryManager();
            ParticleEngine particles = null;
            try
            {
                GameData data = NewGame(GameModeEnum.StoryMode, false);
                ContentManager content = TestGame.Game.Content;
                BodyFactory.coordinates = stage.Coordinates;
                if (services.GetService(typeof(IParticle2DService)) == null)
                    particles = new ParticleEngine(content);
                StupidLinker.Initialize();
                stage.Ships.Add(new PlayerShip(new StaticModel("playerships/aship01", content), new ShieldModel("shield", content, LightSettings.Default()),
                    Vector3.Zero, new Shipform(), null, null, content, "ship01", ShieldTypeEnum.Normal, 0));
                data.NextLevel = "level03";
                story.Initialize();
                int restarts = data.Results.Restarts;

                story.LevelEnded(this, new StoryEventArgs(null));
                story.LevelEnded(this, new StoryEventArgs(null));
                Assert.True(story.StageCleared);
                Assert.Equal(4, story.levelIndex);
                Assert.Equal(restarts - 1, data.Results.Restarts);
                for (int next = 4; next <= 19; next++)
                {
                    Assert.Equal(next == 4 || next == 8 || next == 12 || next == 15, data.NewSecondaryWeapons);
                    Assert.Equal(next == 19, story.GameCleared);
                    data.NewSecondaryWeapons = false;
                    story.StageCleared = false;
                    story.LevelEnded(this, new StoryEventArgs(null));
                }
            }
            finally
            {
                story.Dispose();
                services.RemoveService(typeof(IMedalManagerService));
                if (gameMedals != null)
                    services.AddService(typeof(IMedalManagerService), gameMedals);
                services.RemoveService(typeof(ILevelService));
                services.RemoveService(typeof(IGUIService));
                services.RemoveService(typeof(IRaldevelPlayerService));
                if (particles != null)
                    services.RemoveService(typeof(IParticle2DService));
                StupidLinker.Initialize();
                WaitForSilence();
            }
        }

        /// <summary>
        /// Lets the sounds a test started end, so that the game's sound service is left as it was.
        /// </summary>
        private static void WaitForSilence()
        {
            SoundService sounds = (SoundService)TestGame.Game.Services.GetService(typeof(ISoundService));
            SpinWait.SpinUntil(() => sounds.Playing == 0, 1000);
        }

        private sealed class FakeStage : ILevelService, IGUIService, IRaldevelPlayerService
        {
            public List<PlayerShip> Ships { get; } = new List<PlayerShip>();
            public float CombinedTangentX { get; set; }
            public float[] RevivalPercentage { get; set; }
            public CollisionBodyOnCoordinates GetClosestPlayerBody(CollisionBodyOnCoordinates body) { return null; }
            public CollisionBodyOnCoordinates GetBestPlayerBody(Vector3 position, Vector3 direction) { return null; }
            public Vector3 GetPredictionDirection(CollisionBodyOnCoordinates body, float speed, float reduction, out float angle) { angle = 0; return Vector3.Zero; }
            public void ResurrectShip(int index, float hullPercentage) { }
            public void AddRocket(IZUpdateableExpiring rocket) { }
            public Vector2 Direction;
            public BitArray Commands;
            public void SetInput(Vector2 direction, Vector2? direction2, BitArray buttonData) { Direction = direction; Commands = new BitArray(buttonData); }

            public CoordinateSystem Coordinates { get; } = new CoordinateSystem();
            public Vector3 CurrentPosition { get; set; }
            public Vector3 CurrentProgressSpeed { get; set; }
            public Vector3 LastProgressSpeed { get; set; }
            public int Phase { get; set; }
            public float CurrentPhaseTime { get; set; }
            public float EndTime { get; set; }
            public void DrawAll(GameTime time, Camera cam) { }

            public ZLabel levelCleared { get; } = new ZLabel(Rectangle.Empty, 0);
            public ZLabel gameOver { get; } = new ZLabel(Rectangle.Empty, 0);
            public ZBar BossHealth { get { return null; } }
            public void SetBossHealth(float changePower, float value) { }
            public void UpdateFps(float fps) { }
            public void HideFps() { }
        }
    }
}
