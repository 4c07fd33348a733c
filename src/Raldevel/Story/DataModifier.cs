using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using DordeRel.Common;
using Raldevel.Data.Upgrades;
using Raldevel.Result;
using Raldevel.Weapons;

namespace Raldevel.Story
{
    /// <summary>
    /// The rules of the game: what a new game starts with, how strong ships and enemies are,
    /// how points, lives and power levels are earned and what a multiplier is worth.
    /// </summary>
    public static class DataModifier
    {
        #region Tables

        /// <summary>
        /// Score multiplier per difficulty (easy, normal, hard, insane) in story and survival mode.
        /// </summary>
        private static readonly float[] difficultyMultipliers = { 0.5f, 1.0f, 1.3f, 2.0f };

        /// <summary>
        /// Score multiplier per difficulty in arcade mode.
        /// </summary>
        private static readonly float[] arcadeDifficultyMultipliers = { 0.25f, 1.0f, 2.0f, 4.0f };

        /// <summary>
        /// Enemy hit point multiplier per difficulty.
        /// </summary>
        private static readonly float[] enemyHealthMultipliers = { 0.75f, 1.0f, 1.25f, 1.5f };

        /// <summary>
        /// Multipliers needed for a platinum, gold, blue, bronze and copper end: one stage in story or survival mode
        /// (or a whole game, as the average), one stage in arcade mode (the multiplier gained) and a whole arcade game.
        /// </summary>
        private static readonly float[] stageEnds = { 8.0f, 7.0f, 6.0f, 5.0f, 4.0f };
        private static readonly float[] arcadeStageEnds = { 3.0f, 2.0f, 1.5f, 1.0f, 0.5f };
        private static readonly float[] arcadeGameEnds = { 40.0f, 30.0f, 20.0f, 15.0f, 12.0f };

        /// <summary>
        /// Arcade scores that give an extra life.
        /// </summary>
        private static readonly long[] extends = { 10000000, 25000000, 50000000, 100000000, 200000000, 350000000, 500000000 };

        /// <summary>
        /// The secondary weapon of each survival ship.
        /// </summary>
        private static readonly string[] survivalSecondaries = { "homing", "rocket", "multirocket", "bomb", "multirocket", "homing", "rocket", "railgun", "swarm" };

        /// <summary>
        /// The unlock that gives each story pilot (Ken, Jonas, Mona) all weapons.
        /// </summary>
        private static readonly StoryUnlocks[] pilotUnlocks = { StoryUnlocks.AllWeaponsKen, StoryUnlocks.AllWeaponsJonas, StoryUnlocks.AllWeaponsMona };

        /// <summary>
        /// The stages that end in a boss fight.
        /// </summary>
        private static readonly int[] bossStages = { 3, 7, 11, 14, 16, 17, 18 };

        /// <summary>
        /// Power level at the start of each stage in arcade mode (index stage - 1), and after the last stage.
        /// </summary>
        public static readonly int[] LevelPowers = { 0, 0, 1, 1, 2, 2, 3, 3, 4, 4, 5, 5, 6, 6, 7, 7, 8, 8, 8 };

        /// <summary>
        /// Power level a ship is expected to have in each stage (index stage - 1); below it experience comes faster.
        /// </summary>
        public static readonly int[] LevelHandicaps = { 0, 0, 1, 1, 2, 2, 3, 3, 4, 4, 5, 5, 6, 6, 7, 7, 7, 7 };

        /// <summary>
        /// Lowest and highest power level that can be chosen for each stage in practice (index stage - 1).
        /// </summary>
        public static readonly int[] LevelPracticePowerLow = { 0, 0, 0, 0, 1, 1, 2, 2, 3, 3, 4, 4, 5, 5, 6, 6, 7, 7 };
        public static readonly int[] LevelPracticePowerHigh = { 2, 2, 3, 3, 4, 4, 5, 5, 6, 6, 7, 7, 8, 8, 8, 8, 8, 8 };

        /// <summary>
        /// Lives a ship has at the start of an arcade game.
        /// </summary>
        private const int arcadeStartLives = 4;

        /// <summary>
        /// In arcade mode a ship has 100 hit points; the hull above this value holds one extra life per hit point.
        /// </summary>
        private const float arcadeBaseHull = 80;

        /// <summary>
        /// Points per percent of hull repaired for each power level.
        /// </summary>
        public const float RepairBonusMultiplier = 5000;

        /// <summary>
        /// Points for an arcade stage cleared without taking hits.
        /// </summary>
        public const long NoMissBonus = 1000000;

        /// <summary>
        /// Gravity that pulls destroyed ships down.
        /// </summary>
        public static readonly Vector3 Gravity = new Vector3(0, -500, 0);

        private const string upgradeFolder = "upgrades/";

        #endregion

        /// <summary>
        /// Most particles the particle engines may hold.
        /// </summary>
        public static int MaxParticles { get; set; } = 2000;

        #region Game setup

        /// <summary>
        /// Starts a new game in the chosen mode: a new score record and replay, the first stage and no points, perks or damage.
        /// Game mode, co-op, difficulty and the chosen ships are kept.
        /// </summary>
        public static void WipeGame()
        {
            GameData data = GameData.GetData;
            data.Results = new ScoreResult(GlobalSettings.GetSettings.PlayerName, ResultManager.GetData.NextId, data.GameMode, data.Coop);
            data.NextLevel = "level01";
            data.ShipIndex[0] = data.IsArcade() ? LevelPowers[0] : 0;
            data.ItemValue = 0;
            data.NewMainWeapons = false;
            data.NewRearWeapons = false;
            data.NewSecondaryWeapons = false;
            ResetProgress(data);

            ReplayRecord.CurrentReplay.WipeReplay();
            ReplayRecord.CurrentReplay.MaxFps = data.MaxFps;
        }

        /// <summary>
        /// Sets up a practice stage from the practice choices in the state of game.
        /// </summary>
        public static void SetupPractise()
        {
            GameData data = GameData.GetData;
            StateOfGame state = ResultManager.GetData.StateOfGame;
            GameModeEnum mode = GameModeEnum.Practise | (state.PractiseSurvival ? GameModeEnum.Survival : GameModeEnum.Arcade);

            data.Results = new ScoreResult(GlobalSettings.GetSettings.PlayerName, -1, mode, data.Coop);
            data.NextLevel = "level" + ZLib.AddNulls((state.PractiseStage + 1).ToString());
            data.Difficulty = state.PractiseDifficulty + 1;
            data.ShipIndex[0] = state.PractiseSurvival ? state.PractiseShipLevel : LevelPowers[state.PractiseStage];
            data.ItemValue = state.PractiseItemValue;
            ResetProgress(data);
        }

        private static void ResetProgress(GameData data)
        {
            data.ShipPoints = 0;
            data.GameStarted = false;
            data.GameCleared = false;
            data.FirstLoad = true;
            data.ResetPerks();
            data.SavePerks();
            data.ArcadeMaxLives = arcadeStartLives;
            data.ArcadeLifeBonusCount = 0;
            int health = data.IsArcade() ? (int)arcadeBaseHull + arcadeStartLives - 1 : 100;
            data.ShipHealth = new int[] { health, health };
            data.MaxFps = GlobalSettings.GetSettings.MaxFps;
        }

        /// <summary>
        /// Gives the players of survival ships the secondary weapon of their ship.
        /// </summary>
        public static void SetSecondary()
        {
            GameData data = GameData.GetData;
            for (int i = 0; i < 2; i++)
            {
                data.SecondaryWeapon[i] = data.OriginalSecondaryWeapon[i] = survivalSecondaries[data.ShipIndex[i + 1]];
            }
        }

        /// <summary>
        /// Whether the game may be saved: never in a replay, practice, tutorial or score attack.
        /// </summary>
        public static bool AllowSaving(GameData data)
        {
            return (data.GameMode & (GameModeEnum.Replay | GameModeEnum.Practise | GameModeEnum.Tutorial | GameModeEnum.ScoreAttack)) == 0;
        }

        /// <summary>
        /// Whether the current stage ends in a boss fight.
        /// </summary>
        public static bool IsBossStage()
        {
            return Array.IndexOf(bossStages, GameData.GetData.NextLevelIndex) >= 0;
        }

        #endregion

        #region Ships and weapons

        /// <summary>
        /// All ship forms by power level (0-7), each list indexed by ship type.
        /// </summary>
        public static List<Shipform>[] GetAllShipForms(ContentManager content)
        {
            List<Shipform>[] forms = new List<Shipform>[8];
            for (int i = 0; i < forms.Length; i++)
            {
                forms[i] = new List<Shipform>();
            }
            foreach (Shipform form in content.Load<List<Shipform>>(upgradeFolder + "shipforms"))
            {
                forms[form.Tier].Add(form);
            }
            return forms;
        }

        /// <summary>
        /// All front (or side) weapons by weapon tier (0-8), each list indexed by weapon.
        /// </summary>
        public static List<WeaponData>[] GetAllWeapons(ContentManager content, bool rear)
        {
            List<WeaponData>[] weapons = new List<WeaponData>[9];
            for (int i = 0; i < weapons.Length; i++)
            {
                weapons[i] = new List<WeaponData>();
            }
            foreach (WeaponData weapon in content.Load<List<WeaponData>>(upgradeFolder + (rear ? "rearweapons" : "mainweapons")))
            {
                weapons[weapon.WeaponTier].Add(weapon);
            }
            return weapons;
        }

        /// <summary>
        /// The ship form a player flies at the current power level.
        /// </summary>
        public static Shipform GetCurrentShipForm(ContentManager content, GameData data, int player)
        {
            return GetAllShipForms(content)[Math.Min(data.ShipIndex[0], 7)][data.ShipIndex[player + 1]];
        }

        /// <summary>
        /// The front (or side) weapons the form can carry at the current power level, and their indexes in the weapon lists.
        /// A story pilot who has unlocked all weapons can carry those of the highest power level.
        /// </summary>
        public static List<WeaponData> GetAvailableWeapons(ContentManager content, Shipform shipForm, bool rear, out List<int> indexes)
        {
            GameData data = GameData.GetData;
            if (data.GameMode == GameModeEnum.StoryMode && data.PlayerCharacter > 0 &&
                (ResultManager.GetData.StateOfGame.Unlocks & pilotUnlocks[data.PlayerCharacter - 1]) == pilotUnlocks[data.PlayerCharacter - 1])
            {
                List<Shipform>[] forms = GetAllShipForms(content);
                while (shipForm.Tier < forms.Length - 1)
                {
                    shipForm = forms[shipForm.Tier + 1][shipForm.UpgradePaths[0]];
                }
            }

            indexes = new List<int>(rear ? shipForm.RearWeapons : shipForm.MainWeapons);
            List<WeaponData> tierWeapons = GetAllWeapons(content, rear)[Math.Min(data.ShipIndex[0], 8)];
            List<WeaponData> weapons = new List<WeaponData>();
            foreach (int index in indexes)
            {
                weapons.Add(tierWeapons[index]);
            }
            return weapons;
        }

        /// <summary>
        /// Hull of a player ship: 100 in arcade, else growing with the power level.
        /// </summary>
        public static float GetPlayerHealth(GameData data)
        {
            return data.IsArcade() ? 100f : 100f + 10f * data.ShipIndex[0];
        }

        /// <summary>
        /// Shield of a player ship, growing with the power level.
        /// </summary>
        public static float GetPlayerShieldHealth(GameData data)
        {
            return 50f + 5f * data.ShipIndex[0];
        }

        /// <summary>
        /// Shield regained per second.
        /// </summary>
        public static float GetPlayerShieldRegen(GameData data)
        {
            return GetPlayerShieldHealth(data) / 5f;
        }

        /// <summary>
        /// Shield needed before a broken shield comes back up.
        /// </summary>
        public static float GetPlayerMinimumShield(GameData data)
        {
            return GetPlayerShieldHealth(data) / 4f;
        }

        /// <summary>
        /// Hit points of an enemy on the given difficulty; bosses grow half as much.
        /// </summary>
        public static float GetEnemyHealth(float hitPoints, int difficulty, bool boss)
        {
            float multiplier = enemyHealthMultipliers[DifficultyIndex(difficulty)];
            return boss ? hitPoints * (1 + (multiplier - 1) / 2) : hitPoints * multiplier;
        }

        #endregion

        #region Scoring and progress

        /// <summary>
        /// Score multiplier of the current difficulty.
        /// </summary>
        public static float DifficultyMultiplier
        {
            get
            {
                int index = DifficultyIndex(GameData.GetData.Difficulty);
                return GameData.GetData.IsArcade() ? arcadeDifficultyMultipliers[index] : difficultyMultipliers[index];
            }
        }

        private static int DifficultyIndex(int difficulty)
        {
            return Math.Min(Math.Max(difficulty, 1), 4) - 1;
        }

        /// <summary>
        /// Experience needed to rise from the given power level to the next.
        /// </summary>
        public static long GetRequiredExperience(int powerLevel)
        {
            return 200000L * (powerLevel + 1);
        }

        /// <summary>
        /// The next arcade score after the given one that gives an extra life; 0 when none are left.
        /// </summary>
        public static long NextExtend(long score)
        {
            foreach (long extend in extends)
            {
                if (extend > score)
                {
                    return extend;
                }
            }
            return 0;
        }

        /// <summary>
        /// Lives an arcade ship has with the given hit points, counting the one it flies on.
        /// </summary>
        public static int GetArcadeLives(this float hitPoints)
        {
            if (hitPoints <= 0)
            {
                return 0;
            }
            return hitPoints <= arcadeBaseHull ? 1 : 1 + (int)Math.Ceiling(hitPoints - arcadeBaseHull);
        }

        /// <summary>
        /// Gives an arcade ship one more life; a ship on its last hull gets its base hull back first.
        /// </summary>
        public static void AddArcadeLife(IDamageable ship)
        {
            ship.HitPoints = Math.Min(Math.Max(ship.HitPoints, arcadeBaseHull) + 1, ship.MaxHitPoints);
        }

        /// <summary>
        /// Points for an extra life gained beyond the most lives; the given number of them were gained before.
        /// </summary>
        public static long GetArcadeLifeBonus(int bonusCount)
        {
            return 500000L * (bonusCount + 1);
        }

        /// <summary>
        /// Points for a life left at the end of an arcade game.
        /// </summary>
        public static long GetArcadeEndLifeBonus(int bonusCount)
        {
            return 2 * GetArcadeLifeBonus(bonusCount);
        }

        /// <summary>
        /// Whether the multiplier makes a platinum end of a stage (levelIndex 1-18) or a game (19; 0 for story and survival stages).
        /// </summary>
        public static bool PlatinumEnd(float multiplier, bool arcade, int levelIndex)
        {
            return multiplier >= EndTable(arcade, levelIndex)[0];
        }

        /// <summary>
        /// Whether the multiplier makes at least a gold end.
        /// </summary>
        public static bool GoldEnd(float multiplier, bool arcade, int levelIndex)
        {
            return multiplier >= EndTable(arcade, levelIndex)[1];
        }

        /// <summary>
        /// Whether the multiplier makes at least a blue end.
        /// </summary>
        public static bool BlueEnd(float multiplier, bool arcade, int levelIndex)
        {
            return multiplier >= EndTable(arcade, levelIndex)[2];
        }

        /// <summary>
        /// Whether the multiplier makes at least a bronze end.
        /// </summary>
        public static bool BronzeEnd(float multiplier, bool arcade, int levelIndex)
        {
            return multiplier >= EndTable(arcade, levelIndex)[3];
        }

        /// <summary>
        /// Whether the multiplier makes at least a copper end.
        /// </summary>
        public static bool CopperEnd(float multiplier, bool arcade, int levelIndex)
        {
            return multiplier >= EndTable(arcade, levelIndex)[4];
        }

        private static float[] EndTable(bool arcade, int levelIndex)
        {
            if (!arcade)
            {
                return stageEnds;
            }
            return levelIndex >= 19 ? arcadeGameEnds : arcadeStageEnds;
        }

        /// <summary>
        /// Name of an overall difficulty; a "+" marks a game that was partly played on a harder one.
        /// </summary>
        public static string DifficultyToString(float difficulty)
        {
            string name;
            switch ((int)difficulty)
            {
                case 1: name = "Easy"; break;
                case 2: name = "Normal"; break;
                case 3: name = "Hard"; break;
                case 4: name = "Insane"; break;
                default: return "-";
            }
            return difficulty > (int)difficulty ? name + "+" : name;
        }

        #endregion
    }
}
