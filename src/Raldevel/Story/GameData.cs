/*
 * Keeps one shared, lazily loaded record of a player's run (level reached, score result, ship,
 * weapon and perk choices, game mode and difficulty) that the game reads and updates between
 * levels. GetData loads it once from an encrypted per-player save file and Reload replaces it, and
 * SaveData writes the shared instance back to that same file. Score, Coop and GameMode are not
 * stored here but forwarded to the ScoreResult held in results. The perk lists come in pairs:
 * PerksTaken1/2 are the live choices, and the Old lists are copies that can be put back.
 */
using System;
using System.Collections.Generic;

using System.IO;
using DordeRel.Common;
using Raldevel.Result;

namespace Raldevel.Story
{
    /// <summary>
    /// Holds the data form the play boot to game over, or from 'new game'
    /// to whenever you stop caring about the data.
    /// </summary>
    /// 
    [Serializable]
    public sealed class GameData
    {
        /// <summary>
        /// The one shared instance. It is volatile so the double-checked lock in GetData sees a
        /// fully loaded object.
        /// </summary>
        static volatile GameData data;
        static readonly string fileName = DordeRel.Common.ZSerializer.GameSaveFolder;

        // Key and IV placeholders for the save file encryption.
        readonly static byte[] yy = new byte[32];
        readonly static byte[] yy2 = new byte[16];
        static readonly object sharedLock = new object();
        private long itemValue;

        public long ItemValue
        {
            get { return itemValue; }
            set { itemValue = value; }
        }

        /// <summary>
        /// Static, so every GameData instance reads and writes the same difficulty, and
        /// GetDifficulty can read it without an instance.
        /// </summary>
        static int difficulty = 3;

        private Raldevel.Result.ScoreResult results;
        public Raldevel.Result.ScoreResult Results
        {
            get { return results; }
            set { results = value; }
        }
        public int[] ShipIndex = new int[3];
        public bool GameStarted { get; set; }
        public long ShipPoints { get; set; }
        /// <summary>
        /// Reads and writes results.TotalScore, so results must exist before Score is touched, as
        /// the constructor's order ensures.
        /// </summary>
        public long Score { get { return results.TotalScore; } set { results.TotalScore = value; } }

        public bool GameCleared { get; set; }

        public int[] ShipHealth { get; set; }
        public int[] OriginalMainWeaponIndex = new int[2];
        public int[] MainWeaponIndex = new int[2];
        public int[] OriginalRearWeaponIndex = new int[2];
        public int[] RearWeaponIndex = new int[2];
        public List<int> PerksTaken1 = new List<int>();
        public List<int> PerksTaken2 = new List<int>();
        public List<int> OldPerksTaken1 = new List<int>();
        public List<int> OldPerksTaken2 = new List<int>();
        public string[] OriginalSecondaryWeapon { get; set; }
        public string[] SecondaryWeapon { get; set; }
        public bool NewMainWeapons { get; set; }
        public bool NewRearWeapons { get; set; }
        public bool NewSecondaryWeapons { get; set; }
        public int MaxFps { get; set; }

        public int[] AvailablePerks = new int[2];

        public int ArcadeMaxLives { get; set; }
        public int ArcadeLifeBonusCount { get; set; }

        /// <summary>
        /// Starts true so the first NextLevelIndex read parses nextLevel. The NextLevel setter sets
        /// it again on every change.
        /// </summary>
        bool levelChanged = true;
        string nextLevel;
        int lastLevelText;
        public string NextLevel
        {
            get
            {
                return nextLevel;
            }
            set
            {
                nextLevel = value;
                levelChanged = true;
            }
        }

        public int Difficulty
        {
            get
            {
                return difficulty;
            }
            set
            {
                difficulty = value;
            }
        }

        public int PlayerCharacter { get; set; }

        public bool Coop
        {
            get
            {
                return results.Coop;
            }
            set
            {
                results.Coop = value;
            }
        }

        public bool FirstLoad = true;

        /// <summary>
        /// results is created before Score = 0 because Score writes through to it. Setting
        /// Difficulty here also resets the static difficulty shared by all instances.
        /// </summary>
        public GameData()
        {
            OriginalSecondaryWeapon = new string[2];
            SecondaryWeapon = new string[2];
            results = new ScoreResult(DordeRel.Common.GlobalSettings.GetSettings.PlayerName, -1, GameModeEnum.StoryMode, false); 
            GameStarted = false;
            ShipPoints = 0;
            Score = 0;
            NextLevel = "level01";
            Difficulty = 3;
            ShipHealth = new int[2];
            itemValue = 0;

            MaxFps = 60;
        }

        /// <summary>
        /// A userIndex of zero or below selects player one's list and anything higher selects
        /// player two's. Survival and arcade runs get a fresh empty list, so anything added to it
        /// is not kept.
        /// </summary>
        public List<int> PerksTaken(int userIndex)
        {
            if (IfSurvivalShips())
                return new List<int>();

            if (userIndex <= 0)
                return PerksTaken1;

            return PerksTaken2;
        }

        public List<int> OldPerksTaken(int userIndex)
        {
            if (userIndex <= 0)
                return OldPerksTaken1;

            return OldPerksTaken2;
        }

        public void ResetPerks()
        {
            PerksTaken1 = new List<int>();
            PerksTaken2 = new List<int>();

            AvailablePerks[0] = 0;
            AvailablePerks[1] = 0;
        }

        /// <summary>
        /// Copies through an array so the Old lists are separate lists, and later changes to the
        /// live perks leave the saved ones alone.
        /// </summary>
        public void SavePerks()
        {
            int[] i = new int[PerksTaken1.Count];
            PerksTaken1.CopyTo(i);
            OldPerksTaken1 = new List<int>(i);

            i = new int[PerksTaken2.Count];
            PerksTaken2.CopyTo(i);
            OldPerksTaken2 = new List<int>(i);
        }


        /// <summary>
        /// True when the run is not fully cleared and has moved past the first level. For example,
        /// NextLevel "level02" gives index 2.
        /// </summary>
        public bool OldGameInProgress()
        {
            return !Results.AllClear && NextLevelIndex >= 2;
        }

        /// <summary>
        /// An index of -1 restores both players, 0 or below restores player one, and 1 restores
        /// player two. Any index of 2 or more restores nothing.
        /// </summary>
        public void RestoreOldPerks(int userIndex)
        {
            if (userIndex <= 0)
            {
                int[] i = new int[OldPerksTaken1.Count];
                OldPerksTaken1.CopyTo(i);
                PerksTaken1 = new List<int>(i);
            }
            if (userIndex == -1 || userIndex == 1)
            {
                int[] i = new int[OldPerksTaken2.Count];
                OldPerksTaken2.CopyTo(i);
                PerksTaken2 = new List<int>(i);
            }
        }

        /// <summary>
        /// Strips the five-character "level" prefix and parses the rest, so "level01" gives 1. The
        /// result is cached until NextLevel is set again.
        /// </summary>
        public int NextLevelIndex
        {
            get
            {
                if (levelChanged)
                {
                    lastLevelText = int.Parse(NextLevel.Remove(0, 5));
                    levelChanged = false;
                }
                return lastLevelText;
            }
        }

        public void AddRepairBonus(float value)
        {
            // Rounds up before adding, so 2.1 adds 3.
            results.RepairBonusPercentage += (int)Math.Ceiling(value);
        }

        public void ChangeRestarts(int amount)
        {
            results.Restarts += amount;
        }

        public GameModeEnum GameMode
        {
            get
            {
                return results.GameMode;
            }
            set
            {
                results.GameMode = value;
            }
        }

        /// <summary>
        /// Replaces the shared instance without taking sharedLock.
        /// </summary>
        public static void Reload()
        {
            data = ReadFromFile();
        }

        #region Get methods


        /// <summary>
        /// Double-checked locking: the inner null test stops two threads from both reading the file
        /// on first access.
        /// </summary>
        public static GameData GetData
        {
            get
            {
                if (data == null)
                {
                    lock (sharedLock)
                    {
                        if (data == null)
                        {
                            data = ReadFromFile();
                        }
                    }
                }

                return data;
            }
        }

        /// <summary>
        /// Reads the static difficulty, so it reflects the last value set on any instance. Levels 4
        /// and 5 share the same label.
        /// </summary>
        public static string GetDifficulty()
        {
            switch (difficulty)
            {
                case 1:
                    return "Easy";
                case 2:
                    return "Normal";
                case 3:
                    return "Hard";
                case 4:
                    return "Insane";
                case 5:
                    return "Insane";
            }
            return "bugged";
        }

        #endregion

        #region Save methods
        /// <summary>
        /// Load data.
        /// </summary>
        private static GameData ReadFromFile()
        {
            // One save file per player, built from the save folder, the player name and ".sav".
            string name = fileName + GlobalSettings.GetSettings.PlayerName + ".sav";

            if (File.Exists(name))
            {
                try
                {
                    // Any failure while decrypting or deserializing falls back to a fresh run, as
                    // does a missing file.
                    return ((GameData)ZSerializer.ReadEncryptedFile(name, typeof(GameData), yy, yy2));
                }
                catch (Exception)
                {
                    return new GameData();
                }
            }

            return new GameData();
        }


        /// <summary>
        /// GameModeEnum is tested as bit flags, so a replay combined with another mode still
        /// counts.
        /// </summary>
        public bool IsReplay()
        {
            if ((GameMode & GameModeEnum.Replay) == GameModeEnum.Replay)
                return true;

            return false;
        }

        public bool IsArcade()
        {
            return (GameMode & GameModeEnum.Arcade) == GameModeEnum.Arcade;
        }

        /// <summary>
        /// Survival and arcade runs both count, which is why PerksTaken returns an empty list for
        /// them.
        /// </summary>
        public bool IfSurvivalShips()
        {
            if ((GameMode & GameModeEnum.Survival) == GameModeEnum.Survival || (GameMode & GameModeEnum.Arcade) == GameModeEnum.Arcade)
                return true;
            return false;
        }

        /// <summary>
        /// Save data.
        /// </summary>
        public void SaveData()
        {
            // Writes the shared instance held in data, not this, so calling it on another instance
            // still saves the one GetData returns.
            string name = fileName + GlobalSettings.GetSettings.PlayerName + ".sav";
            DordeRel.Common.ZSerializer.WriteEncryptedFile(name, data, typeof(GameData), yy, yy2);
        }
        #endregion
    }
}
