/*
 * Holds the player's saved state beyond individual scores: story unlocks, last menu choices,
 * lifetime counters, play time by mode and ship, medals and practice settings. Medal and ship-time
 * lists grow on demand, so an index past the end reads as unearned or zero and is padded on first
 * write.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Raldevel.Result;

namespace Raldevel.Story
{
    public class StateOfGame
    {
        #region story unlocks

        public StoryUnlocks Unlocks { get; set; }

        #endregion

        #region Last used settings

        public int LastGameId { get; set; }

        // Last settings from menu
        public int LastGameModeIndex { get; set; }

        public int LastScoreAttackModeIndex { get; set; }

        public int LastDifficulty { get; set; }

        public int LastStoryIndex { get; set; }

        public int LastSurvivalIndex { get; set; }

        public int LastArcadeIndex { get; set; }

        public bool LastCoop { get; set; }

        public int ArcadeHits { get; set; }

        public long TotalKills { get; set; }

        public long TotalBreakKills { get; set; }

        public long TotalItemsCollected { get; set; }

        public long TimePlayed { get; set; }

        public long TimePlayedCoop { get; set; }

        public List<long> TimePlayedPilot { get; set; }

        public List<long> TimePlayedShip { get; set; }

        public long TimePlayedStory { get; set; }

        public long TimePlayedSurvival { get; set; }

        public long TimePlayedArcade { get; set; }

        public long TimePlayedPractise { get; set; }

        public List<MedalData> MedalsEarned { get; set; }

        #endregion

        /// <summary>
        /// Unlocks stays null here.
        /// </summary>
        public StateOfGame()
        {
            LastStoryIndex = 1;
            LastSurvivalIndex = 1;
            LastArcadeIndex = 1;
            LastGameModeIndex = 3;
            LastDifficulty = 1;
            MedalsEarned = new List<MedalData>();
            TimePlayedPilot = new List<long>();
            TimePlayedShip = new List<long>();
        }

        /// <summary>
        /// Pads MedalsEarned so the medal's numeric value is a valid index, and each filler is
        /// built for its own position. Example: medal 5 with three entries adds entries for 3, 4
        /// and 5. The call then stamps the given tier with the time.
        /// </summary>
        public void AddMedal(MedalType medal, int medalTier, DateTime time)
        {
            if ((int)medal >= MedalsEarned.Count)
            {
                while ((int)medal >= MedalsEarned.Count)
                {
                    MedalsEarned.Add(new MedalData((MedalType)MedalsEarned.Count));
                }
            }

            this.MedalsEarned[(int)medal].Gained[medalTier] = time;
        }

        /// <summary>
        /// Default DateTime, used as the marker for a tier that has not been earned.
        /// </summary>
        private static readonly DateTime zero = new DateTime();

        /// <summary>
        /// A medal is unearned when the list is too short or its tier still holds the default
        /// DateTime, so a medal stored with that time reads as not earned.
        /// </summary>
        public bool HasMedalMedal(MedalType medal, int medalTier)
        {
            if ((int)medal >= MedalsEarned.Count)
            {
                return false;
            }

            return MedalsEarned[(int)medal].Gained[medalTier] != zero;
        }

        

        /// <summary>
        /// Story reads pilot times and other modes read ship times; an index past the end gives 0.
        /// </summary>
        public long GetPlayedTimeShip(bool story, int index)
        {
            if (story)
            {
                if (index >= TimePlayedPilot.Count)
                {
                    return 0;
                }
                return TimePlayedPilot[index];
            }
            else
            {
                if (index >= TimePlayedShip.Count)
                {
                    return 0;
                }
                return TimePlayedShip[index];
            }
        }

        /// <summary>
        /// Replay time is never counted. Every other run adds to the total, to co-op if co-op and
        /// to practise if the Practise flag is set. Exactly one of story, survival or arcade is
        /// then credited, in that order of precedence. Per-ship time is kept only for solo runs,
        /// and survival and arcade share the ship list.
        /// </summary>
        public void AddPlayedTime(long time, GameModeEnum gameMode, bool coop, int shipIndex)
        {
            if ((gameMode & GameModeEnum.Replay) == GameModeEnum.Replay)
                return;
            TimePlayed += time;

            if (coop)
                TimePlayedCoop += time;
            if ((gameMode & GameModeEnum.Practise) == GameModeEnum.Practise)
            {
                TimePlayedPractise += time;
            }
            if ((gameMode & GameModeEnum.StoryMode) == GameModeEnum.StoryMode)
            {
                if (!coop)
                    AddTimeToShip(true, shipIndex, time);
                TimePlayedStory += time;
            }
            else if ((gameMode & GameModeEnum.Survival) == GameModeEnum.Survival)
            {
                if (!coop)
                    AddTimeToShip(false, shipIndex, time);
                TimePlayedSurvival += time;
            }
            else if ((gameMode & GameModeEnum.Arcade) == GameModeEnum.Arcade)
            {
                if (!coop)
                    AddTimeToShip(false, shipIndex, time);
                TimePlayedArcade += time;
            }
        }

        public void AddTimeToShip(bool story, int shipIndex, long time)
        {
            if (story)
            {
                EnsureCapacity(TimePlayedPilot, shipIndex);
                TimePlayedPilot[shipIndex] += time;
            }
            else
            {
                EnsureCapacity(TimePlayedShip, shipIndex);
                TimePlayedShip[shipIndex] += time;
            }
        }

        /// <summary>
        /// Adds zeros until the index is valid: index 4 on a list of 2 adds three entries, giving a
        /// count of 5. A negative index adds nothing.
        /// </summary>
        public static void EnsureCapacity(List<long> list, int index)
        {
            if (index >= list.Count)
            {
                while (index >= list.Count)
                {
                    list.Add(0);
                }
            }
        }

        public bool PractiseSurvival = true;

        public int TextReadingMode = 1;

        public long PractiseItemValue;

        public int PractiseStage;

        public int PractiseShipLevel;

        public int PractiseDifficulty;

        public int PractiseShipType;

        public int PractiseShipType2;

        public int NewGameWarningStatus;

        public bool GameClearedOrPractise;
    }
}
