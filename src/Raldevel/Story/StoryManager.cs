/*
 * Tracks a level's scoring and story progress as a game component and registers itself as both
 * story-manager services until Dispose. Initialize chooses arcade or story tuning from GameData,
 * restores or zeroes the score, counts a restart and saves. RegisterBonus raises the score
 * multiplier on each kill and can push it into a maxed state. Update then decays the multiplier
 * back toward 1 over multiplierResetTime and drops the maxed state once it falls below
 * MaxDropMultiplier. UnitKilled reads a killed element's story rewards and turns them into kill
 * counts, game over, phase changes or LevelEnded, which marks progress and unlocks in the shared
 * GameData.
 */
using System;
using DordeRel.Audio;
using DordeRel.Common;
using Raldevel.Gui;
using Raldevel.Level;
using Raldevel.Player;
using Raldevel.Result;


namespace Raldevel.Story
{
    /// <summary>
    /// Game component that tracks story progress and scoring.
    /// </summary>
    public class StoryManager : ZComponent, IRaldevelStoryManagerService, IStoryManagerService
    {
        public int KillCount { get; private set; }
        /// <summary>
        /// In arcade scoring the getter ignores the stored average and derives it from ItemValue:
        /// 130000 item value gives 10 + 2 = 12.
        /// </summary>
        public float MultiplierAverage { get { if (arcadeScoring) return (float)(10.0 + ItemValue / ValueDivider); else return multiplierAverage; } private set { multiplierAverage = value; } }
        public int HitCount { get; private set; }
        public long HitTotalPoints { get; private set; }
        public int MaxCount { get; private set; }
        public long MaxTotalPoints { get; private set; }
        public long Points { get; set; }
        public long MaxCancelPoints { get; private set; }
        /// <summary>
        /// Every change is reported to medals, which Initialize looks up, so the score must not be
        /// set before Initialize runs.
        /// </summary>
        public long TotalScore { get { return totalScore; } set { totalScore = value; medals.ScoreCheck(totalScore); } }
        public long RepairScore { get; set; }
        public float EndTime { get; set; }

        private bool arcadeScoring = false;

        ZGameTime lastTime = new ZGameTime(0, 0);

        int multiplierCount;
        public const double ValueDivider = 65000.0d;
        private const double valueDivider4 = 325000.0d;
        private const float minMultiplier = 1.0f;
        public const float MaxMultiplier = 3.0f;

        public long StartScore;

        public bool GameOver { get; set; }
        public bool StageCleared { get; set; }
        public bool GameCleared { get; set; }
        public bool NoMiss { get; set; }

        private float multiplierAverage;
        private long totalScore;
        private bool maxed;
        private float maxUp = 0f;
        private float maxBonusTime = 0f;
        private float scoreMultiplier = 0;
        private float lastMaxScoreMultiplier = 1.0f;
        private float lastScoreMultiplier = 1.0f;
        private float gameOverValue = 0.001f;
        private float changePhaseValue = 0.001f;
        public float MaxDropMultiplier = 2.8f;

        IMedalManagerService medals;

        /// <summary>
        /// Once maxed, the stored multiplier is replaced by a tier. The upper tier applies after
        /// maxUp passes maxBonusTime. In arcade the tiers grow with ItemValue: 650000 gives 10 + 10
        /// = 20.00 in the upper tier and 5 + 2 = 7.00 in the lower one, each capped by its literal
        /// ceiling and rounded to two places. Story mode uses a flat 10 or 5.
        /// </summary>
        public float ScoreMultiplier
        {
            get
            {
                if (maxed)
                {
                    if (arcadeScoring)
                    {
                        if (maxUp > maxBonusTime)
                            return (float)Math.Round(Math.Min(10.0 + ItemValue / ValueDivider, 99.98999786376953) + 0.00001, 2);                            
                        else
                            return (float)Math.Round(Math.Min(5.0 + ItemValue / valueDivider4, 9.98999977111816) + 0.0001, 2);
                    }
                    else
                    {
                        if (maxUp > maxBonusTime)
                            return 10f;
                        else
                            return 5f;
                    }
                }

                return scoreMultiplier;
            }
            set
            {
                scoreMultiplier = value;
            }
        }

        /// <summary>
        /// Maxed tiers give 8 or 4. UnitKilled counts a break kill only when this exceeds 5.00001,
        /// so the upper tier of 8 qualifies and the lower tier of 4 does not.
        /// </summary>
        public float ExplosionMultiplier
        {
            get
            {
                if (maxed)
                {
                    if (maxUp > maxBonusTime)
                        return 8f;
                    else
                        return 4f;
                }

                return scoreMultiplier;
            }
        }

        public float ExplosionDamageMultiplier { get; set; }

        private float killingSpree;

        public float KillingSpree
        {
            get
            {
                return killingSpree;
            }
        }

        public float LastExtraMultiplier
        {
            get
            {
                return ZMath.InverseHalfSinLerp(1, lastMaxScoreMultiplier, MaxDropMultiplier);
            }
        }

        float timeOnExtra = 0;

        /// <summary>
        /// Shrinks as timeOnExtra grows relative to multiplierResetTime. RegisterBonus resets
        /// timeOnExtra and Update advances it.
        /// </summary>
        public float ExtraMultiplier
        {
            get
            {
                if (maxed)
                    return ZMath.InverseHalfSinLerp(1, lastScoreMultiplier, MaxDropMultiplier) - timeOnExtra / multiplierResetTime;

                return 0f;
            }
        }

        /// <summary>
        /// Shows only the part of maxUp beyond maxBonusTime, clamped to 0–20 and square-rooted.
        /// With maxUp 5 and a bonus time of 1, it gives sqrt(4) = 2.
        /// </summary>
        public float MaxUp
        {
            get
            {
                return (float)Math.Sqrt(ZMath.KeepInsideBounds(maxUp - maxBonusTime, 0f, 20f));
            }
        }

        ILevelService levelService;
        IRaldevelPlayerService playerService;

        public int levelIndex = 0;
        public float ChangePhaseValue
        {
            get
            {
                return changePhaseValue;
            }
            set
            {
                changePhaseValue = value;
            }
        }

        /// <summary>
        /// Services are registered here, not in Initialize, so other components can find this
        /// manager as soon as it is constructed. ItemValue carries over from the saved run.
        /// </summary>
        public StoryManager()
        {
            Z.Services.AddService(typeof(IStoryManagerService), this);
            Z.Services.AddService(typeof(IRaldevelStoryManagerService), this);

            lastTime = new ZGameTime(0, 0);
            ExplosionDamageMultiplier = 1f;

            ItemValue = GameData.GetData.ItemValue;
        }

        public long ItemValue { get; set; }

        /// <summary>
        /// Seconds after the last kill before the multiplier has fully decayed. Initialize resets
        /// it from baseMultiplierResetTime.
        /// </summary>
        float multiplierResetTime = 6.25f;
        float baseMultiplierResetTime;

        IMusicService musicService;

        /// <summary>
        /// Arcade uses a shorter reset window (2.5 s on difficulty 1, otherwise 2.15 s), a 3-second
        /// bonus time and a lower drop threshold. Story mode uses 6 s or 5 s with a 1-second bonus
        /// time.
        /// </summary>
        public override void Initialize()
        {
            NoMiss = true;
            if (GameData.GetData.IsArcade())
            {
                MaxDropMultiplier = 2.5f;
                maxBonusTime = 3f;
                arcadeScoring = true;
                if (GameData.GetData.Difficulty == 1)
                    baseMultiplierResetTime = 2.5f;
                else
                    baseMultiplierResetTime = 2.15f;
               
            }
            else
            {
                MaxDropMultiplier = 2.8f;
                
                maxBonusTime = 1f;
                RepairScore = 0;
                if (GameData.GetData.Difficulty == 1)
                    baseMultiplierResetTime = 6f;
                else
                    baseMultiplierResetTime = 5f;
            }

            multiplierResetTime = baseMultiplierResetTime;

            // The medal service must be fetched before TotalScore is set below, because the
            // TotalScore setter calls it.
            medals = (IMedalManagerService)Z.Services.GetService(typeof(IMedalManagerService));
            musicService = (IMusicService)Z.Services.GetService(typeof(IMusicService));
            levelService = (ILevelService)Z.Services.GetService(typeof(ILevelService));
            playerService = (IRaldevelPlayerService)Z.Services.GetService(typeof(Player.IRaldevelPlayerService));

            musicService.RegisterSongs("zfanfaari");

            // A fresh non-replay run starts from zero. Otherwise the score and ship points
            // continue from GameData.
            if (!GameData.GetData.GameStarted && !GameData.GetData.IsReplay())
            {
                Points = 0;
                TotalScore = 0;
            }
            else
            {
                TotalScore = GameData.GetData.Score;
                Points = GameData.GetData.ShipPoints;
            }

            GameData.GetData.GameStarted = true;

            // Counts this attempt as a restart up front. LevelEnded subtracts it again, so only
            // attempts that don't clear the level stay counted.
            GameData.GetData.ChangeRestarts(1);

            if (DataModifier.AllowSaving(GameData.GetData))
                GameData.GetData.SaveData();

            // Baseline used to work out this level's score when the game ends.
            StartScore = TotalScore;
            string i = GameData.GetData.NextLevel;
            // Same "level" prefix stripping as GameData.NextLevelIndex, so "level03" gives 3.
            levelIndex = int.Parse(i.Remove(0,5));
        }

        public void ResetGameOverValue()
        {
            gameOverValue = 0.001f;
        }

        /// <summary>
        /// Cancel points go to both the cancel total and the score, and the score change triggers
        /// the medal check.
        /// </summary>
        public void RegisterCancel(long points, float multiplierValue)
        {
            MaxCancelPoints += points;
            TotalScore += points;
        }

        /// <summary>
        /// Experience still needed for the next ship level. It goes negative once Points passes the
        /// requirement.
        /// </summary>
        public long PointsUntilLevelUp()
        {
            return DataModifier.GetRequiredExperience(GameData.GetData.ShipIndex[0]) - Points;
        }

        /// <summary>
        /// Both the current points and the requirement are scaled by DifficultyMultiplier and shown
        /// as "current/required".
        /// </summary>
        public string LevelUpText()
        {
            return ZLib.IntToText((int)(Points* DataModifier.DifficultyMultiplier)) + "/" + ZLib.IntToText((int)Math.Round(DataModifier.GetRequiredExperience(GameData.GetData.ShipIndex[0]) * DataModifier.DifficultyMultiplier));
        }
        

        public void LevelStarted(object sender, StoryEventArgs e)
        {
            IGUIService gui = (IGUIService)Z.Services.GetService(typeof(IGUIService));
            gui.levelCleared.Text = "";
        }

        /// <summary>
        /// The guard stops a second EndLevel reward, or one after game over, from ending the level
        /// twice.
        /// </summary>
        public void LevelEnded(object sender, StoryEventArgs e)
        {
            if (StageCleared || GameOver)
                return;

            IGUIService gui = (IGUIService)Z.Services.GetService(typeof(IGUIService));
            gui.levelCleared.Text = "Level cleared!";
            StageCleared = true;
            EndTime = lastTime.TotalF;

            musicService.PlaySong("zfanfaari", 0.5f, false);
            GameData.GetData.ChangeRestarts(-1);
            levelIndex++;
            // Reaching level 4, 8, 12 or 15 unlocks new secondary weapons for the next stage.
            if (levelIndex == 15)
                GameData.GetData.NewSecondaryWeapons = true;
            else if (levelIndex == 12)
                GameData.GetData.NewSecondaryWeapons = true;
            else if (levelIndex == 8)
                GameData.GetData.NewSecondaryWeapons = true;
            else if (levelIndex == 4)
                GameData.GetData.NewSecondaryWeapons = true;

            for (int i = 0; i < playerService.Ships.Count; i++)
            {
                playerService.Ships[i].Overload(false, 99f);
            }
            
            // A killed or missing ship is given a ratio of 10000 so that Math.Min picks the
            // surviving ship's health for the damage medal.
            float livesPro = playerService.Ships[0].HitPoints / playerService.Ships[0].MaxHitPoints;
            float livesPro2;
            if (playerService.Ships.Count > 1 && !playerService.Ships[1].Killed)
                livesPro2 = playerService.Ships[1].HitPoints / playerService.Ships[1].MaxHitPoints;
            else
                livesPro2 = 10000f;

            if (playerService.Ships[0].Killed)
                livesPro = 10000f;

            medals.DamageCheckStory(Math.Min(livesPro, livesPro2));

            // Passing level 18 clears the game, except in practice mode.
            if (levelIndex > 18 && (GameData.GetData.GameMode & GameModeEnum.Practise) != GameModeEnum.Practise)
            {
                GameCleared = true;
                medals.Cleared();
            }
        }

        public void UnitKilled(object sender, StoryEventArgs e)
        {
            if (e.StoryElement == null)
                return;

            foreach (StoryReward reward in e.StoryElement.Rewards)
            {
                switch (reward.RewardType)
                {
                    case StoryRewardType.Kill:
                        // Adds 0.5 per kill up to 3. Update drains it by the frame time.
                        killingSpree = Math.Min(killingSpree + 0.5f, 3);
                        KillCount++;
                        // Replays don't add to the lifetime kill statistics or medals.
                        if (!GameData.GetData.IsReplay())
                        {
                            ResultManager.GetData.StateOfGame.TotalKills += 1;

                            if (ExplosionMultiplier > 5.00001f)
                                ResultManager.GetData.StateOfGame.TotalBreakKills += 1;


                            medals.KillCheck();
                        }
                       
                        break;
                    case StoryRewardType.Gameover:
                        // Each Gameover reward adds 1/AmountOrIndex to a value that starts at
                        // 0.001. With AmountOrIndex 3, the third reward reaches 1.001 and ends the
                        // game.
                        gameOverValue += 1f / (float)reward.AmountOrIndex;

                        if (gameOverValue >= 1)
                        {
                            GameOver = true;
                            EndTime = lastTime.TotalF;

                            IGUIService gui = (IGUIService)Z.Services.GetService(typeof(IGUIService));
                            IMusicService audioManager = (IMusicService)Z.Services.GetService(typeof(IMusicService));
                            gui.gameOver.Text = "Game Over!";
                            audioManager.PlaySong("", 0.0001f, false);

                            // Records only what was earned this level, TotalScore - StartScore.
                            GameData.GetData.Results.AddLevelScore(levelIndex, TotalScore - StartScore, RepairScore, GameData.GetData.Difficulty, MultiplierAverage);
                        }
                        break;
                    case StoryRewardType.EndLevel:
                        LevelEnded(sender, e);
                        break;
                    case StoryRewardType.OpenDoor:
                        {
                            // Same accumulation as Gameover, but the test is strictly above 1.
                            // With AmountOrIndex 2, 0.001 + 0.5 + 0.5 = 1.001 advances the level
                            // phase and restarts the counter.
                            ChangePhaseValue += 1f / (float)reward.AmountOrIndex;

                            if (ChangePhaseValue > 1)
                            {
                                levelService.Phase++;
                                ChangePhaseValue = 0.001f;
                            }
                        } break;
                    case StoryRewardType.Points:
                        break;
                }
            }
        }

       
        

        public void LaunchEvent(StoryEventArgs e)
        {
        }

        public override void Dispose()
        {
            Z.Services.RemoveService(typeof(IStoryManagerService));
            Z.Services.RemoveService(typeof(IRaldevelStoryManagerService));
        }

        /// <summary>
        /// Arcade drops the multiplier straight to 1. Other difficulties except 1 double the
        /// penalty and clamp to 1–3: 2.5 minus 2 × 0.5 gives 1.5. Difficulty 1 only subtracts and
        /// keeps the maxed state.
        /// </summary>
        public void ReduceBonus(float value)
        {
            NoMiss = false;
            if (GameData.GetData.IsArcade())
            {
                maxUp = 0;
                maxed = false;

                lastScoreMultiplier = 1;
            }
            else if (GameData.GetData.Difficulty != 1)
            {
                maxUp = 0;
                value *= 2f;
                maxed = false;

                lastScoreMultiplier = ZMath.KeepInsideBounds(lastScoreMultiplier - value, 1, MaxMultiplier);
            }
            else
            {
                lastScoreMultiplier = Math.Max(lastScoreMultiplier - value, 1f);
            }

            // Only the difficulty-1 branch can leave maxed set, so only that path reports a zero
            // multiplier to medals.
            if (maxed)
                medals.Multiplier(0, 0);
        }

        /// <summary>
        /// Keeps MultiplierAverage as a running mean weighted by points / multiplier. With an
        /// average of 2 over 100, 300 points at ×3 add 100, giving 2 × 100/200 + 3 × 100/200 = 2.5.
        /// </summary>
        public void RegisterItem(long points, float multiplierValue, int originalPoints)
        {
            if (!GameData.GetData.IsReplay())
                ResultManager.GetData.StateOfGame.TotalItemsCollected += 1;

            ItemValue += originalPoints;

            TotalScore += points;

            MaxCount++;
            MaxTotalPoints += points;
            int addCount = (int)(points / multiplierValue);
            multiplierCount += addCount;
            MultiplierAverage = MultiplierAverage * ((float)(multiplierCount - addCount) / (float)multiplierCount) + multiplierValue / (float)multiplierCount * (float)addCount;

            medals.ItemCollectCheck(MaxTotalPoints);
        }

        float lastKillTime;

        /// <summary>
        /// Arcade multiplies the gain by 5. In story mode, gains below ×3 are boosted by 2.5 − 0.5
        /// × multiplier, so ×2 at 1 and ×1.5 at 2.
        /// </summary>
        public void RegisterBonus(int originalValue, int points, float multiplierValue)
        {
            if (GameData.GetData.IsArcade())
            {
                multiplierValue *= 5f;
            }
            else if (scoreMultiplier < 3)
            {
                multiplierValue *= 2.5f - (0.5f * scoreMultiplier);
            }

            timeOnExtra = 0;
            if (!(maxUp >= 10))
                multiplierResetTime = baseMultiplierResetTime;

            // While below maxBonusTime, maxUp grows linearly up to it. After that, each gain is
            // divided by maxUp, so it grows more slowly and is capped at 5 + maxBonusTime. After
            // Initialize, maxBonusTime is at least 1, so that division never sees zero.
            if (maxed)
            {
                if (maxUp >= maxBonusTime)
                {
                    maxUp = ZMath.KeepInsideBounds(maxUp + (multiplierValue / (maxUp)), 0, 5.0f + maxBonusTime);
                }
                else
                {
                    maxUp = ZMath.KeepInsideBounds(maxUp + multiplierValue, 0, (float)maxBonusTime);
                }
            }
            
            // Arcade counts every kill as a normal hit. Story mode files kills made in the upper
            // maxed tier under MaxCount instead.
            if (GameData.GetData.IsArcade())
            {
                HitCount++;

                HitTotalPoints += (long)(points * DataModifier.DifficultyMultiplier);
            }
            else if (maxed && maxUp > (float)maxBonusTime)
            {
                MaxCount++;

                MaxTotalPoints += (long)(points * DataModifier.DifficultyMultiplier);
            }
            else
            {
                HitCount++;

                HitTotalPoints += (long)(points * DataModifier.DifficultyMultiplier);
            }

            // Adds the kill to the weighted average, like RegisterItem, using the effective
            // multiplier.
            int addCount = (int)(points / ScoreMultiplier);
            multiplierCount += addCount;

            MultiplierAverage = MultiplierAverage * ((float)(multiplierCount - addCount) / (float)multiplierCount) + ScoreMultiplier / (float)multiplierCount * (float)addCount;

            int originalPoints = points;

            // When the ship's level is below this level's handicap, experience is scaled up: 2
            // levels short with 250 of 1000 experience gives a factor of 2.75, so 100 points
            // becomes 275. A negative result throws instead of being added.
            if (GameData.GetData.GameMode != GameModeEnum.Tutorial && GameData.GetData.ShipIndex[0] < DataModifier.LevelHandicaps[levelIndex - 1])
            {
                int levelsLeaveByReq = DataModifier.LevelHandicaps[levelIndex - 1] - GameData.GetData.ShipIndex[0];
                float reqExp = DataModifier.GetRequiredExperience(GameData.GetData.ShipIndex[0]);
                
                points = (int)((points * (float)(levelsLeaveByReq + (1- Points / reqExp)) * 1f));

                if (points < 0)
                    throw new Exception("bugi");
            }

            Points += points;

            // The score uses the unscaled points. The handicap only affects experience.
            TotalScore += (int)(originalPoints * DataModifier.DifficultyMultiplier);
            
            lastKillTime = lastTime.TotalF;
            // The new peak is the current multiplier clamped to 1–3 plus this kill's gain. Going
            // above 3 enters the maxed state, and arcade also starts maxUp at 1.
            lastScoreMultiplier = ZMath.KeepInsideBounds(scoreMultiplier, minMultiplier, MaxMultiplier) + multiplierValue;
            lastMaxScoreMultiplier = MaxMultiplier + multiplierValue;
            scoreMultiplier = lastScoreMultiplier;

            if (lastScoreMultiplier > MaxMultiplier && !maxed)
            {
                if (GameData.GetData.IsArcade())
                    maxUp = 1f;

                maxed = true;
            }
        }

        public override void Update(ZGameTime zTime)
        {
            timeOnExtra += zTime.F;
            lastTime = zTime;
            // The killing spree drains by one per unit of frame time.
            killingSpree = Math.Max(killingSpree - zTime.F, 0);
            // In story mode, once the reset window has passed without a kill, the average
            // multiplier sinks by a tenth of the frame time, never below zero.
            if (!GameData.GetData.IsArcade() && !StageCleared && lastTime.TotalF > lastKillTime + multiplierResetTime)
            {
                MultiplierAverage -= zTime.F / 10f;

                MultiplierAverage = Math.Max(MultiplierAverage, 0f);
            }

            // Falling below MaxDropMultiplier ends the maxed state. maxUp only builds up while
            // maxed.
            if (scoreMultiplier < MaxDropMultiplier)
            {
                maxed = false;
                maxUp = 0f;
            }
            else if (!maxed)
            {
                maxUp = 0f;
            }

            // Eases the multiplier from its last peak toward 1 as the time since the last kill
            // approaches multiplierResetTime. With a 5-second window, 2.5 s after a kill gives a
            // position of 0.5.
            if (lastTime.TotalF > lastKillTime)
            {
                float timeBack = lastTime.TotalF - lastKillTime;
                scoreMultiplier = ZMath.HalfSinLerp(minMultiplier, lastScoreMultiplier 
                    , ZMath.KeepInsideBounds(1 - (timeBack / multiplierResetTime), 0, 1));
            }
            medals.Multiplier(zTime.F, ScoreMultiplier);
        }
    }
}
