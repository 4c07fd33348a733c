/*
 * Awards medals in four tiers, indexes 0 to 3, which match the bronze, blue, gold and platinum
 * star textures. Public check methods, called by game code, compare values from GameData,
 * ResultManager or their arguments against the static threshold tables, per game mode, with modes
 * tested as bit flags. Each tier that passes goes through CreateAchievement, which records and
 * queues a medal only the first time but grants the platform achievement on every call. Update
 * then shows one queued medal per five seconds with a sound. Initialize must run before a popup
 * can appear, since it loads the sound and images. Most checks return early for replays and
 * practice.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using DordeRel.Audio;
using DordeRel.Common;
using DordeRel.Graphics;
using DordeRel.Screen;
using Raldevel.Screen;
using Raldevel.Story;
using Saviors.Saviors.Common;

namespace Raldevel.Result
{
    public class MedalManager : GameComponent, IMedalManagerService
    {
        #region Constants
        /// <summary>
        /// Every table has four entries, one per tier index; most checks award tier i when the
        /// value passes entry i, so one result can earn several tiers at once.
        /// </summary>
        public static readonly int[] Kills = new[] {20000, 50000, 100000, 250000};
        public static readonly int[] BreakKills = new[] { 10000, 30000, 90000, 200000 };

        public static readonly long[] StoryScore = new long[] { 20000000, 30000000, 45000000, 60000000 };
        public static readonly float[] StoryModeMultiplier = new[] { 5.0f, 6.0f, 7.0f, 8.0f };
        public static readonly int[] StoryOverLevel = new[] { 8, 10, 13, 15 };
        /// <summary>
        /// Health percentages; a story tier is won when remaining health, in percent, is below the
        /// entry.
        /// </summary>
        public static readonly float[] NotEvenClose = new[] { 10.0f, 5.0f, 2.5f, 1.0f };

        public static readonly long[] SurvivalScore = new long[] { 20000000, 40000000, 60000000, 80000000 };
        public static readonly float[] SurvivalMultiplier = new[] { 8.0f, 8.5f, 8.75f, 9.0f };
        public static readonly int[] GoldMultipliers = new[] { 4, 8, 12, 15 };
        public static readonly int[] PlatinumMultipliers = new[] { 4, 8, 12, 15 };
        public static readonly float[] LongBreak = new[] { 0.5f, 1, 1.5f, 2 };
        /// <summary>
        /// Survival repair bonus percentages, compared with a strict greater-than.
        /// </summary>
        public static readonly int[] SurvivalRepairConversion = new[] { 75, 150, 250, 400 };

        public static readonly long[] ArcadeScore = new long[] { 100000000, 250000000, 500000000, 999999999 };
        public static readonly float[] ArcadeMultiplier = new[] { 15.0f, 20.0f, 30.0f, 40.0f };
        public static readonly int[] NoDamageArcade = new[] { 4, 8, 12, 15 };
        public static readonly int[] ArcadeLongBreak = new[] { 15, 25, 35, 50 };
        public static readonly int[] ArcadeCollector = new[] { 2000000, 5000000, 10000000, 20000000 };

        /// <summary>
        /// Arcade life bonus counts, compared with greater-or-equal.
        /// </summary>
        public static readonly int[] ShieldConversion = new int[] { 2, 4, 7, 10 };


        protected static string spriteFolder = "sprites" + System.IO.Path.DirectorySeparatorChar;
        protected static string fontsFolder = "fonts" + System.IO.Path.DirectorySeparatorChar;

        private const string medalSoundName = "medalsound";

        #endregion

        #region Fields
        private readonly ScreenManager screenManager;

        #region Texture ids
        /// <summary>
        /// Ids returned by the texture linker, indexed by tier and handed to every popup.
        /// </summary>
        private int[] starPics = new int[4];
        private int[] gainedFonts = new int[4];
        #endregion

        /// <summary>
        /// Running totals of the time given to Multiplier while the score multiplier stays at or
        /// above a threshold; reset to 0 when it drops below.
        /// </summary>
        private float multiplierUpTime;
        private float multiplier5Time;

        private ContentManager content;

        /// <summary>
        /// Countdown to the next popup. It starts at 0 and keeps falling while the queue is empty,
        /// so a newly queued medal shows on the next Update.
        /// </summary>
        private double timeAlive;
        /// <summary>
        /// Parallel queues in which the same index holds a medal and its tier; entries are always
        /// added and removed together.
        /// </summary>
        private List<MedalType> medalQue = new List<MedalType>();
        private List<int> medalTierQue = new List<int>(); 
        private ISoundService soundService;

        private int medalSound;
        #endregion

        #region Public
        public MedalManager(Microsoft.Xna.Framework.Game game, ScreenManager screenManager)
            : base(game)
        {
            this.screenManager = screenManager;

            content = game.Content;
            Z.Services.AddService(typeof(IMedalManagerService), this);
        }

        public override void Update(GameTime gameTime)
        {
            // Elapsed game time in seconds.
            timeAlive -= gameTime.ElapsedGameTime.TotalSeconds;

            if(timeAlive <= 0 && medalQue.Count > 0)
            {
                soundService.PlayImportantSound(medalSound, 0.5f, 0);
                // Shows the oldest queued medal first.
                screenManager.AddScreen(new MedalPopupScreen(starPics, gainedFonts, medalQue[0], medalTierQue[0]), null);
                // Spaces popups five seconds apart.
                timeAlive = 5;

                medalQue.RemoveAt(0);
                medalTierQue.RemoveAt(0);
            }
        }

        public override void Initialize()
        {
            base.Initialize();

            soundService = (ISoundService) Z.Services.GetService(typeof(ISoundService));
            // Requires ISoundService to be registered before Initialize.
            medalSound = soundService.RegisterImportantSounds(medalSoundName);

            starPics[0] = StupidTextureLinker.LoadTexture("star_bronze", TextureType.Sprite);
            starPics[1] = StupidTextureLinker.LoadTexture("star_blue", TextureType.Sprite);
            starPics[2] = StupidTextureLinker.LoadTexture("star_gold", TextureType.Sprite);
            starPics[3] = StupidTextureLinker.LoadTexture("star_platinum", TextureType.Sprite);
                                                 
            gainedFonts[0] = StupidTextureLinker.LoadFont(fontsFolder + "bonusscorebronze");
            gainedFonts[1] = StupidTextureLinker.LoadFont(fontsFolder + "upgrademenuscore");
            gainedFonts[2] = StupidTextureLinker.LoadFont(fontsFolder + "bonusscoregold");
            gainedFonts[3] = StupidTextureLinker.LoadFont(fontsFolder + "bonusscoreplatinum");
        }

        public void ConvertCheck()
        {
            // Replays and practice runs earn nothing.
            if (GameData.GetData.IsReplay() || (GameData.GetData.GameMode & GameModeEnum.Practise) == GameModeEnum.Practise) return;

            if((GameData.GetData.GameMode & GameModeEnum.StoryMode) == GameModeEnum.StoryMode)
            {
                for(int i = 0; i < 4; i++)
                {
                    // For example, ShipIndex[0] of 11 gives 12, which meets 8 and 10 but not 13,
                    // so tiers 0 and 1 are awarded.
                    if(GameData.GetData.ShipIndex[0] + 1 >= StoryOverLevel[i])
                        CreateAchievement(MedalType.Overlevel, i);
                }
            }

            // Survival and arcade conversion medals also need Difficulty above 1.
            if((GameData.GetData.GameMode & GameModeEnum.Survival) == GameModeEnum.Survival && 
                GameData.GetData.Difficulty > 1)
            {
                for(int i = 0; i < 4; i++)
                {
                    // Strict comparison: a percentage of exactly 150 passes 75 but not 150, giving
                    // tier 0 only.
                    if(GameData.GetData.Results.RepairBonusPercentage > SurvivalRepairConversion[i])
                        CreateAchievement(MedalType.RepairConversion, i);
                }
            }

            if ((GameData.GetData.GameMode & GameModeEnum.Arcade) == GameModeEnum.Arcade &&
                GameData.GetData.Difficulty > 1)
            {
                for (int i = 0; i < 4; i++) 
                {
                    if (GameData.GetData.ArcadeLifeBonusCount >= ShieldConversion[i])
                        CreateAchievement(MedalType.ShieldConversion, i);

                    // NoDamageArcade is measured against the repair bonus percentage as well.
                    if (GameData.GetData.Results.RepairBonusPercentage >= NoDamageArcade[i])
                        CreateAchievement(MedalType.NoDamageArcade, i);
                }
            }
        }

        /// <summary>
        /// Has no replay, practice or game-mode test.
        /// </summary>
        public void KillCheck()
        {
            for(int i = 0; i < 4; i++)
            {
                // Strict: exactly 50000 kills passes 20000 only, giving tier 0.
                if(ResultManager.GetData.StateOfGame.TotalKills > Kills[i])
                    CreateAchievement(MedalType.Kills, i);

                if(ResultManager.GetData.StateOfGame.TotalBreakKills > BreakKills[i])
                    CreateAchievement(MedalType.BreakKills, i);
            }
        }

        /// <summary>
        /// Modes are tested in the order story, survival, arcade, and the first match returns, so a
        /// combined flag counts only for the first.
        /// </summary>
        public void ScoreCheck(long totalScore)
        {
            if (GameData.GetData.IsReplay() || (GameData.GetData.GameMode & GameModeEnum.Practise) == GameModeEnum.Practise) return;

            if ((GameData.GetData.GameMode & GameModeEnum.StoryMode) == GameModeEnum.StoryMode)
            {
                for (int i = 0; i < 4; i++)
                {
                    // For example, a story score of 35,000,000 passes 20,000,000 and 30,000,000,
                    // earning tiers 0 and 1.
                    if (totalScore > StoryScore[i])
                        CreateAchievement(MedalType.StoryScore, i);
                }

                return;
            }

            if ((GameData.GetData.GameMode & GameModeEnum.Survival) == GameModeEnum.Survival)
            {
                for (int i = 0; i < 4; i++)
                {
                    if (totalScore > SurvivalScore[i])
                        CreateAchievement(MedalType.SurvivalScore, i);
                }

                return;
            }

            if ((GameData.GetData.GameMode & GameModeEnum.Arcade) == GameModeEnum.Arcade)
            {
                for (int i = 0; i < 4; i++)
                {
                    if (totalScore > ArcadeScore[i])
                        CreateAchievement(MedalType.ArcadeScore, i);
                }
            }
        }

        public void Cleared()
        {
            if (GameData.GetData.IsReplay() || (GameData.GetData.GameMode & GameModeEnum.Practise) == GameModeEnum.Practise) return;

            if((GameData.GetData.GameMode & GameModeEnum.StoryMode) == GameModeEnum.StoryMode)
            {
                for(int i = 0; i < 4; i++)
                {
                    // Tier i needs OverallDifficulty of at least i + 1; for example, 2.5 earns
                    // tiers 0 and 1.
                    if(GameData.GetData.Results.OverallDifficulty >= (i + 1))
                        CreateAchievement(MedalType.StoryClear, i);
                }

                return;
            }

            if ((GameData.GetData.GameMode & GameModeEnum.Survival) == GameModeEnum.Survival)
            {
                for (int i = 0; i < 4; i++)
                {
                    if (GameData.GetData.Results.OverallDifficulty >= (i + 1))
                    {
                        CreateAchievement(MedalType.SurvivalClear, i);

                        // A clear with no restarts adds the score-attack variant for the same
                        // tier.
                        if (GameData.GetData.Results.Restarts <= 0)
                            CreateAchievement(MedalType.ScoreAttackSurvivalClear, i);
                    }
                }

                return;
            }

            if ((GameData.GetData.GameMode & GameModeEnum.Arcade) == GameModeEnum.Arcade)
            {
                for (int i = 0; i < 4; i++)
                {
                    if (GameData.GetData.Results.OverallDifficulty >= (i + 1))
                    {
                        CreateAchievement(MedalType.ArcadeClear, i);

                        if (GameData.GetData.Results.Restarts <= 0)
                            CreateAchievement(MedalType.ScoreAttackArcadeClear, i);
                    }
                }
            }
        }

        public void Multiplier(float time, float scoreMultiplier)
        {
            if (GameData.GetData.IsReplay() || (GameData.GetData.GameMode & GameModeEnum.Practise) == GameModeEnum.Practise) return;

            // During a boss stage nothing happens, and the timers keep their values instead of
            // resetting.
            if((GameData.GetData.GameMode & GameModeEnum.Survival) == GameModeEnum.Survival && 
                !DataModifier.IsBossStage())
            {
                // Survival counts time with the multiplier strictly above 6.
                if (scoreMultiplier > 6)
                    multiplierUpTime += time;
                else
                    multiplierUpTime = 0;

                for(int i = 0; i < 4; i++)
                {
                    // The threshold is LongBreak[i] times 60 divided by the constant; for tier 0
                    // that is 30 / 1.19047619, about 25.2.
                    if(multiplierUpTime > LongBreak[i] * 60.0f / 1.19047619047619f)
                        CreateAchievement(MedalType.LongBreak, i);
                }

                return;
            }

            if ((GameData.GetData.GameMode & GameModeEnum.Arcade) == GameModeEnum.Arcade &&
                !DataModifier.IsBossStage())
            {
                // Arcade keeps two timers, one at 5 or more and one at 10 or more; only the
                // 10-or-more timer feeds ArcadeLongBreak below.
                if (scoreMultiplier >= 5)
                    multiplier5Time += time;
                else
                    multiplier5Time = 0;

                if (scoreMultiplier >= 10)
                    multiplierUpTime += time;
                else
                    multiplierUpTime = 0;

                for (int i = 0; i < 4; i++)
                {
                    // For tier 0 the threshold is 15 / 1.19047619, about 12.6.
                    if (multiplierUpTime > ArcadeLongBreak[i] / 1.19047619047619f)
                        CreateAchievement(MedalType.ArcadeLongBreak, i);
                }
            }
        }

        public void EndMultiplier(float multiplier)
        {
            if (GameData.GetData.IsReplay() || (GameData.GetData.GameMode & GameModeEnum.Practise) == GameModeEnum.Practise) return;
            
            if((GameData.GetData.GameMode & GameModeEnum.StoryMode) == GameModeEnum.StoryMode)
            {
                for(int i = 0; i < 4; i++)
                {
                    // Story multiplier medals also need OverallDifficulty of at least 2 and an
                    // all-clear.
                    if (GameData.GetData.Results.OverallDifficulty >= 2.0f &&
                        GameData.GetData.Results.AllClear && multiplier > StoryModeMultiplier[i])
                        CreateAchievement(MedalType.StoryModeMultiplier, i);
                }

                return;
            }

            if((GameData.GetData.GameMode & GameModeEnum.Survival) == GameModeEnum.Survival)
            {
                int goldEnds = 0, platinumEnds = 0;

                // Each stored level multiplier is tested by DataModifier for a platinum and a gold
                // end, so one level can count toward both.
                foreach (double value in GameData.GetData.Results.LevelMultiplier)
                {
                    float multi = (float) value;


                    if (DataModifier.PlatinumEnd(multi, false, 0))
                        platinumEnds++;

                    if (DataModifier.GoldEnd(multi, false, 0))
                        goldEnds++;
                }

                for(int i = 0; i < 4; i++)
                {
                    // Gold counts need Difficulty 3 or more, while platinum counts need only 2 or
                    // more.
                    if (GameData.GetData.Difficulty >= 3 && goldEnds >= GoldMultipliers[i])
                        CreateAchievement(MedalType.GoldMultipliers, i);

                    if (GameData.GetData.Difficulty >= 2 && platinumEnds >= PlatinumMultipliers[i])
                        CreateAchievement(MedalType.PlatinumMultipliers, i);

                    if (multiplier > SurvivalMultiplier[i])
                        CreateAchievement(MedalType.SurvivalMultiplier, i);
                }

                return;
            }

            if ((GameData.GetData.GameMode & GameModeEnum.Arcade) == GameModeEnum.Arcade)
            {
                for (int i = 0; i < 4; i++)
                {
                    if (multiplier  > ArcadeMultiplier[i])
                        CreateAchievement(MedalType.ArcadeMultiplier, i);
                }
            }
        }

        /// <summary>
        /// Has no replay or practice test; tier i needs Difficulty of at least i + 1, so Difficulty
        /// 2 earns tiers 0 and 1.
        /// </summary>
        public void UfoKilled()
        {
            //story mode medal
            if((GameData.GetData.GameMode & GameModeEnum.StoryMode) == GameModeEnum.StoryMode)
            {
                for(int i = 0; i < 4; i++)
                {
                    if(GameData.GetData.Difficulty >= (i + 1))
                        CreateAchievement(MedalType.HalfWay, i);
                }
            }
        }

        public void DamageCheckStory(float healthpercentage)
        {
            if((GameData.GetData.GameMode & GameModeEnum.StoryMode) == GameModeEnum.StoryMode)
            {
                // Counts as full health when within 0.005 of 1. The tier is Difficulty - 1 capped
                // at 3; for example, Difficulty 5 gives tier 3.
                if(Math.Abs(healthpercentage - 1) < 0.005f)
                    CreateAchievement(MedalType.Unscathed, Math.Min(GameData.GetData.Difficulty - 1, 3));

                for(int i = 0; i < 4; i++)
                {
                    // The argument is a fraction, so 0.04 becomes 4, which is below 10 and 5,
                    // earning tiers 0 and 1.
                    if (healthpercentage * 100 < NotEvenClose[i])
                        CreateAchievement(MedalType.NotEvenClose, i);
                }
            }
        }

        public void ReloadContent()
        {
        }

        /// <summary>
        /// Applies in any game mode except replays and practice.
        /// </summary>
        public void ItemCollectCheck(long maxItemPoints)
        {
            if (GameData.GetData.IsReplay() || (GameData.GetData.GameMode & GameModeEnum.Practise) == GameModeEnum.Practise) return;

            for(int i = 0; i < 4; i++)
            {
                if(maxItemPoints > ArcadeCollector[i])
                    CreateAchievement(MedalType.ArcadeCollector, i);
            }
        }
        #endregion

        #region Private
        private void CreateAchievement(MedalType medal, int medalTier)
        {
            // The record and popup happen only once per medal and tier.
            if(!ResultManager.GetData.StateOfGame.HasMedalMedal(medal, medalTier))
            {
                ResultManager.GetData.StateOfGame.AddMedal(medal, medalTier, DateTime.Now);
                medalQue.Add(medal);
                medalTierQue.Add(medalTier);
            }

            // The service is used without a null check, so ISteamService must be registered. The
            // grant runs on every call, with the tier shifted to the range 1 to 4.
            ISteamService steamService = (ISteamService) Z.Services.GetService(typeof(ISteamService));

            steamService.GrantAchievement(medal.ToString(), (medalTier + 1));
        }
        #endregion
    }
}
