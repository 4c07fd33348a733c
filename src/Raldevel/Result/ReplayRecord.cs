/*
 * Records a play session for replay and keeps the high-score table on disk. ReplayRecord is one
 * shared record: InsertStageReplay saves a snapshot of GameData when a stage starts, InsertInput
 * adds inputs to that stage, and FinalizeReplay then SaveReplay write the record to an encrypted
 * file named from its score. ResultManager is a lazily loaded singleton that holds every
 * ScoreResult and a StateOfGame. It reads them from the current save folder, falls back to backup
 * files, and moves data over from an older location. ScoreComparer orders scores for the filtered
 * top-15 lists, and ScoreResult packs a run into the data sent to the high-score server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Raldevel.Story;
using Raldevel.Descriptions;
using System.IO;

namespace Raldevel.Result
{
    [Serializable()]
    public class ReplayRecord
    {
        /// <summary>
        /// Backing field for CurrentReplay; LoadFromFile swaps it for a record read from disk.
        /// </summary>
        private static volatile ReplayRecord record;

        public ScoreResult Score;

        /// <summary>
        /// One snapshot per stage, stored at index stage - 1.
        /// </summary>
        public List<StageReplay> StageReplays;

        private GameModeEnum gameMode;

        /// <summary>
        /// Current stage, counted from 1; InsertInput writes to StageReplays[stage - 1], so it is 0
        /// and unusable until InsertStageReplay sets it.
        /// </summary>
        private int stage;

        private int difficulty;

        public int MaxFps;

        public bool Coop;

        private ReplayRecord()
        {
            StageReplays = new List<StageReplay>();
            MaxFps = 60;
        }

        /// <summary>
        /// Clears only the score and stage snapshots; game mode, stage, difficulty, MaxFps and Coop
        /// keep their values.
        /// </summary>
        public void WipeReplay()
        {
            Score = new ScoreResult();
            StageReplays = new List<StageReplay>();
        }

        /// <summary>
        /// InsertStageReplay must already have run for the current stage, or the index is out of
        /// range.
        /// </summary>
        public void InsertInput(InputRecord inputRecord)
        {
            StageReplays[stage - 1].AddInput(inputRecord);
        }

        /// <summary>
        /// Grows the list with snapshots up to the given stage, then replaces that stage's slot
        /// with a fresh one. The ship arrays are cloned so later changes in GameData do not alter
        /// the recorded start state. Example: with an empty list and stageP 3, three snapshots are
        /// added, all with Stage 3, and index 2 is then overwritten.
        /// </summary>
        public void InsertStageReplay(int stageP, int difficultyP, int randomSeed)
        {
            GameMode = GameData.GetData.GameMode;
            stage = stageP;
            difficulty = difficultyP;

            while (StageReplays.Count < stage)
            {
                StageReplays.Add(
                                        new StageReplay(stage, difficulty, randomSeed, GameData.GetData.Score,
                                         GameData.GetData.ShipPoints, (int[])GameData.GetData.ShipIndex.Clone(), 
                                         (int[])GameData.GetData.ShipHealth.Clone(), GameData.GetData.ItemValue,
                                         GameData.GetData.ArcadeLifeBonusCount));
            }

            StageReplays[stage - 1] =  new StageReplay(stage, difficulty, randomSeed, GameData.GetData.Score,
                                         GameData.GetData.ShipPoints, (int[])GameData.GetData.ShipIndex.Clone(), 
                                         (int[])GameData.GetData.ShipHealth.Clone(), GameData.GetData.ItemValue,
                                         GameData.GetData.ArcadeLifeBonusCount);
        }

        //Singleton data
        private static readonly object sharedLock = new Object();
        
        /// <summary>
        /// Double-checked locking: the volatile field is read once without the lock and checked
        /// again inside it, so only one record is created on first access.
        /// </summary>
        public static ReplayRecord CurrentReplay
        {
            get
            {
                if (record == null)
                {
                    lock (sharedLock)
                    {
                        if (record == null)
                        {
                            record = new ReplayRecord();
                        }
                    }
                }
                return record;
            }
        }
        #region properties

        public GameModeEnum GameMode
        {
            get { return gameMode; }
            set { gameMode = value; }
        }

        #endregion

        #region file handling
        /// <summary>
        /// This pair of arrays goes to every encrypted read and write of replays, so a file can
        /// only be loaded with the same pair it was saved with.
        /// </summary>
        static byte[] yy = new byte[32];

        static byte[] yy2 = new byte[16];

        public static readonly string PathDownloadedReplay = DordeRel.Common.ZSerializer.GameSaveFolder + Path.Combine("replays", "downloads") + Path.DirectorySeparatorChar;

        public static readonly string PathReplay = DordeRel.Common.ZSerializer.GameSaveFolder + "replays" + Path.DirectorySeparatorChar;


        /// <summary>
        /// A fileType of 0 reads from the local replay folder, and any other value reads from the
        /// downloads folder. Any exception gives false and leaves the current record in place,
        /// because the assignment never happens.
        /// </summary>
        public static bool LoadFromFile(string fileName, int fileType)
        {
            bool success = true;
            if (fileType == 0)
            {
                fileName = PathReplay + fileName;
            }
            else
            {
                fileName = PathDownloadedReplay + fileName;
            }
            try
            {
                record = (ReplayRecord)DordeRel.Common.ZSerializer.ReadEncryptedFile(fileName, typeof(ReplayRecord), yy, yy2);
            }
            catch (Exception)
            {
                success = false;
            }
            return success;
        }

        /// <summary>
        /// Serializes the shared singleton record, not necessarily this instance, with the same
        /// encryption that replay files use.
        /// </summary>
        public byte[] GetAllBytes()
        {
            return DordeRel.Common.ZSerializer.ConvertToEncryptedByteArray(ReplayRecord.record, typeof(ReplayRecord), yy, yy2);
        }

        /// <summary>
        /// Writes nothing unless a record exists, the first stage holds at least one input, and the
        /// score's mode has the ScoreAttack flag. The file name comes from FormFileName, which
        /// reads Score, so FinalizeReplay must have set it first.
        /// </summary>
        public void SaveReplay(ScoreResult score)
        {
            if (ReplayRecord.record == null || StageReplays.Count < 1 || StageReplays[0].Inputs.Count < 1 || !score.GameMode.HasFlag(GameModeEnum.ScoreAttack))
            { 
                return; 
            }
            if (!Directory.Exists(PathReplay))
            {
                Directory.CreateDirectory(PathReplay);
            }
            DordeRel.Common.ZSerializer.WriteEncryptedFile(FormFileName(), ReplayRecord.record, typeof(ReplayRecord), yy, yy2);
        }

        /// <summary>
        /// Stores the final score and copies the co-op flag from GameData, so FormFileName adds the
        /// second ship only for co-op runs.
        /// </summary>
        public void FinalizeReplay(ScoreResult score)
        {
            Score = score;
            if (GameData.GetData.Coop)
                Coop = true;
            else
                Coop = false;
        }

        /// <summary>
        /// Builds the path as PlayerName_mode_score_ship[+ship2]_date_difficulty.srpy under
        /// PathReplay. The mode is "arcade" only when the Arcade flag is set and "survival" for
        /// every other mode. The Story flag chooses story ship names, and dots in the date text
        /// become underscores.
        /// </summary>
        public string FormFileName()
        {
            string FileName = Score.PlayerName;
            if ((gameMode & GameModeEnum.Arcade) == GameModeEnum.Arcade)
                FileName += "_arcade";
            else
                FileName += "_survival";
            // The total score goes through AddNulls with a width of 10.
            FileName += "_" + DordeRel.Common.ZLib.AddNulls(Score.TotalScore.ToString(), 10);
            FileName += "_" + ShipDescriptions.ShipName(CurrentReplay.Score.ShipIndex, ShipDescriptions.DescriptionLenght.Minimum,
                                                                      (CurrentReplay.Score.GameMode & GameModeEnum.StoryMode) == GameModeEnum.StoryMode);
            if (Coop)
                FileName += "+" + ShipDescriptions.ShipName(Score.Ship2Index, ShipDescriptions.DescriptionLenght.Minimum,
                                                                      (Score.GameMode & GameModeEnum.StoryMode) == GameModeEnum.StoryMode);
            FileName += "_" + DordeRel.Common.ZLib.DateToGeneralText(Score.Date).Replace(".", "_");
            FileName += "_" + GameData.GetDifficulty();

            return PathReplay + FileName + ".srpy";
        }
        #endregion
    }
    /// <summary>
    /// Holds the score list and the game state in static fields, reached through the GetData
    /// singleton.
    /// </summary>
    public class ResultManager
    {
        private static volatile ResultManager data;

        private static List<ScoreResult> scoreResults;


        private static StateOfGame stateOfGame;

        public StateOfGame StateOfGame
        {
            // Creates an empty state when the static field is null, so this getter never returns
            // null.
            get 
            {
                if (stateOfGame == null)
                    stateOfGame = new StateOfGame();
                return stateOfGame; 
            }
            set 
            {
                if (stateOfGame == null)
                    stateOfGame = new StateOfGame();
                stateOfGame = value; 
            }
        }

        #region constructors

        public ResultManager()
        {
            scoreResults = new List<ScoreResult>();
            StateOfGame = new StateOfGame();
            
        }

        #endregion

        #region properties
        public List<ScoreResult> ScoreResults
        {
            get { return scoreResults; }
            set { scoreResults = value; }
        }

        /// <summary>
        /// A difficulty of -1, a mode of Any or a ship index of -1 matches everything, but coop
        /// must match exactly. Difficulty is compared with OverallDifficulty truncated to int, so
        /// 2.3 matches 2. The matches are sorted ascending, reversed to put the highest first, and
        /// cut to at most 15: 20 matches give the top 15, and 3 give all 3.
        /// </summary>
        public List<ScoreResult> GetFilteredScores(bool coop, int difficulty, GameModeEnum gameMode, int shipIndex)
        {
            List<ScoreResult> result = new List<ScoreResult>();
            foreach (ScoreResult sr in this.ScoreResults)
            {
                if (difficulty == -1 || difficulty == (int)sr.OverallDifficulty)
                {
                    if (gameMode == GameModeEnum.Any || gameMode == sr.GameMode)
                    {
                        if (shipIndex == -1 || shipIndex == sr.ShipIndex)
                        {
                            if (sr.Coop == coop)
                                result.Add(sr);
                        }
                    }
                }
            }

            result.Sort(new ScoreComparer());
            result.Reverse();

            return result.GetRange(0, Math.Min(15, result.Count));
        }

        /// <summary>
        /// Needs GameMode to be equal, so a score whose mode has extra flags does not match. The
        /// results stay in stored order, unsorted.
        /// </summary>
        public List<ScoreResult> GetGameTypeScores(GameModeEnum gameMode)
        {
            List<ScoreResult> result = new List<ScoreResult>();
            foreach (ScoreResult sr in this.ScoreResults)
            {
                if (gameMode == sr.GameMode)
                {
                    result.Add(sr);
                }
            }
            return result;
        }

        #endregion

        /// <summary>
        /// One more than the largest GameIndex; an empty list gives 1, and negative indexes are
        /// never chosen because the search starts at 0.
        /// </summary>
        public int NextId
        {
            get
            {
                int gameId = 0;
                foreach (ScoreResult result in scoreResults)
                {
                    if (result.GameIndex > gameId) gameId = result.GameIndex;
                }
                return gameId + 1;
            }
        }

        /// <summary>
        /// Keeps one entry per GameIndex. A new result with the same index replaces the stored one
        /// only when its TotalScore is strictly higher, and the replacement moves to the end of the
        /// list. Otherwise the call does nothing, and a new index is appended.
        /// </summary>
        public void AddScore(ScoreResult result)
        {
            for (int i = 0; i < scoreResults.Count; i++)
            {
                ScoreResult sr = scoreResults[i];
                if (result.GameIndex == sr.GameIndex)
                {
                    if (result.TotalScore > sr.TotalScore)
                    {
                        scoreResults.Remove(sr);
                        scoreResults.Add(result);
                    }
                    return;
                }
            }
            scoreResults.Add(result);
            
        }

        //Singleton data
        private static readonly object sharedLock = new Object();
        
        #region file handling

        /// <summary>
        /// Double-checked locking as in ReplayRecord.CurrentReplay; the first access loads the
        /// scores from disk.
        /// </summary>
        public static ResultManager GetData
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
        /// Older location of the scores, read only when the save-folder copy is missing, and then
        /// copied to the save folder.
        /// </summary>
        private readonly static string filePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Saviors") + Path.DirectorySeparatorChar;
        private readonly static string fileName = filePath + "scores.dat";
        private readonly static string fileNameBackup = filePath + "scores.bak";

        private readonly static string fileName2 = DordeRel.Common.ZSerializer.GameSaveFolder + "scores.dat";
        private readonly static string fileNameBackup2 = DordeRel.Common.ZSerializer.GameSaveFolder + "scores.bak";

        /// <summary>
        /// Key material for score files; it must match the pair used when the file was written.
        /// </summary>
        static byte[] yy = new byte[32];

        static byte[] yy2 = new byte[16];

        #region write to file

        /// <summary>
        /// Tries the save-folder file, then its backup, then starts empty. If that file is missing,
        /// it does the same with the older files and writes what it got to the save folder, backup
        /// first. A failed write there throws, but failed reads never do.
        /// </summary>
        private static ResultManager ReadFromFile()
        {
            ResultManager manager;

            if (File.Exists(fileName2))
            {
                try
                {
                    manager = (ResultManager)DordeRel.Common.ZSerializer.ReadEncryptedFile(fileName2, typeof(ResultManager), yy, yy2);
                }
                catch (Exception)
                {
                    try
                    {
                        manager = (ResultManager)DordeRel.Common.ZSerializer.ReadEncryptedFile(fileNameBackup2, typeof(ResultManager), yy, yy2);
                    }
                    catch (Exception)
                    {
                        manager = new ResultManager();
                    }
                }
            }
            else if (File.Exists(fileName))
            {
                try
                {
                    manager = (ResultManager)DordeRel.Common.ZSerializer.ReadEncryptedFile(fileName, typeof(ResultManager), yy, yy2);
                }
                catch (Exception)
                {
                    try
                    {
                        manager = (ResultManager)DordeRel.Common.ZSerializer.ReadEncryptedFile(fileNameBackup, typeof(ResultManager), yy, yy2);
                    }
                    catch (Exception)
                    {
                        manager = new ResultManager();
                    }
                }
                try
                {
                    DordeRel.Common.ZSerializer.WriteEncryptedFile(fileNameBackup2, manager, typeof(ResultManager), yy, yy2);
                    DordeRel.Common.ZSerializer.WriteEncryptedFile(fileName2, manager, typeof(ResultManager), yy, yy2);
                }
                catch (Exception)
                {
                    throw new Exception("Results saving to file failed!");
                }
            }
            else
            {
                manager = new ResultManager();
            }

            return manager;
        }

        /// <summary>
        /// Writes the backup before the main file. If the main write fails, the new backup is still
        /// there, and ReadFromFile falls back to it.
        /// </summary>
        public static void SaveScores()
        {
            try
            {
                DordeRel.Common.ZSerializer.WriteEncryptedFile(fileNameBackup2, data, typeof(ResultManager), yy, yy2);
                DordeRel.Common.ZSerializer.WriteEncryptedFile(fileName2, data, typeof(ResultManager), yy, yy2);
            }
            catch (Exception ex)
            {
                throw new Exception("Results saving to file failed!", ex);
            }
        }

        #endregion
        #endregion

        
    }
    /// <summary>
    /// Orders scores ascending by TotalScore and breaks ties with OverallDifficulty.
    /// </summary>
    public class ScoreComparer : IComparer<ScoreResult>
        {
        #region IComparer<ScoreResult> Members

        public int Compare(ScoreResult x, ScoreResult y)
        {
            int comp = x.TotalScore.CompareTo(y.TotalScore);
            if (comp != 0) return comp;
            comp = x.OverallDifficulty.CompareTo(y.OverallDifficulty);
            if (comp != 0) return comp;
            return 0;
        }

        #endregion
    }
    public class ScoreResult
    {
        public string PlayerName;

        public DateTime Date;

        public int GameIndex;

        //The total score
        public long TotalScore;

        //The total bonus achieved from repairs
        public long TotalRepairScore;

        //The repair bonus gain on each level
        public List<long> LevelRepairScore;

        //The score gained on each level
        public List<long> LevelScore;

        public List<float> LevelMultiplier;

        public float SlowDown;

        public List<int> LevelDifficulty;

        /// <summary>
        /// The lowest level difficulty plus a tenth of the range. Levels 2, 3 and 5 give 2 + 3/10 =
        /// 2.3. An empty list gives 10 + (0 - 10)/10 = 9, and zero padding from AddLevelScore pulls
        /// the minimum down to 0.
        /// </summary>
        public float OverallDifficulty
        {
            get
            {
                int min = 10;
                int max = 0;
                foreach (int diff in LevelDifficulty)
                {
                    min = Math.Min(min, diff);
                    max = Math.Max(max, diff);
                }
                // The min tells us most of the difficulty, the max tells us a little
                return min + ((max - min) / 10f);
            }
        }

        /// <summary>
        /// Arcade gives the highest level multiplier, starting from 0, so values at or below 0 give
        /// 0. Other modes give the arithmetic mean, and an empty list there gives 0f/0, which is
        /// NaN.
        /// </summary>
        public float AverageMultiplier
        {
            get 
            {
                float result = 0;
                if ((GameMode & GameModeEnum.Arcade) == GameModeEnum.Arcade)
                {
                    foreach (float multi in LevelMultiplier)
                    {
                        float temp = multi;
                        if (temp > result) result = temp;
                    }
                        return result;
                }
                foreach (float multi in LevelMultiplier)
                {
                    float temp = multi;
                    result += temp;
                }
                return result / LevelMultiplier.Count; 
            }
        }

        // The game mode in which this was gathered
        public GameModeEnum GameMode;

        // Whether this was played in co-op
        public bool Coop;

        // The ship used during this score
        public int ShipIndex;

        // The secondary ship used during this score
        public int Ship2Index;

        // The amount of bonus gained for repairs
        public int RepairBonusPercentage;

        // The number of restarts
        public int Restarts;

        public bool AllClear;

        #region constructors

        /// <summary>
        /// Leaves every list null, so AddLevelScore, OverallDifficulty and AverageMultiplier need
        /// the other constructor or lists filled some other way.
        /// </summary>
        public ScoreResult()
        {
 
        }

        // Base level constructor
        public ScoreResult(string playerName, int gameIndex, GameModeEnum gameMode, bool coop)
        {
            PlayerName = playerName;
            GameMode = gameMode;
            TotalRepairScore = 0;
            TotalScore = 0;
            LevelRepairScore = new List<long>();
            LevelScore = new List<long>();
            LevelMultiplier = new List<float>();
            SlowDown = 0;
            GameIndex = gameIndex;
            LevelDifficulty = new List<int>();
            Coop = coop;
            ShipIndex = 0;
            Ship2Index = 0;
            RepairBonusPercentage = 0;
            // DateTime.MinValue until GameEnded stamps the real end time.
            Date = new DateTime();
            Restarts = 0;
            AllClear = false;
        }

        #endregion
        public void GameEnded()
        {
            this.Date = System.DateTime.Now;
        }


        #region score adding

        /// <summary>
        /// levelIndex counts from 1, and the call throws for 0. The loop pads all four lists with
        /// zeros to the same length, using LevelDifficulty as the guide: levelIndex 3 on empty
        /// lists adds three zeros to each and writes slot 2. Tutorial runs still pad but store no
        /// values.
        /// </summary>
        public void AddLevelScore(int levelIndex, long score,
            long repairScore, int difficulty, float multiplier)
        {
            while (LevelDifficulty.Count < levelIndex)
            {
                LevelScore.Add(0);
                LevelRepairScore.Add(0);
                LevelDifficulty.Add(0);
                LevelMultiplier.Add(0);
            }

            if (GameData.GetData.GameMode != GameModeEnum.Tutorial)
            {
                LevelScore[levelIndex - 1] = score;
                LevelRepairScore[levelIndex - 1] = repairScore;

                LevelDifficulty[levelIndex - 1] = difficulty;
                LevelMultiplier[levelIndex - 1] = multiplier;
            }
        }

        #endregion

        #region connectivity

        /// <summary>
        /// Copies the run into the server's data object, with the player id taken from the Steam
        /// account. Difficulty is OverallDifficulty truncated, so 2.3 is sent as 2, and
        /// SlowDownPercentage is sent as 0 whatever SlowDown holds.
        /// </summary>
        public HighScoreServer.WcfData CreateWcfData()
        {
            HighScoreServer.WcfData score = new HighScoreServer.WcfData();
            score.PlayerId = Steamworks.SteamUser.GetSteamID().GetAccountID().m_AccountID.ToString();
            score.PlayerType = 1;
            score.Name = PlayerName;
            score.TotalScore = TotalScore;
            score.TotalRepairScore = TotalRepairScore;
            score.SlowDownPercentage = 0f;
            score.PlayedDate = Date;
            score.Ship1Index = ShipIndex;
            score.Ship2Index = Ship2Index;
            score.RepairBonusPercentage = RepairBonusPercentage;
            score.Difficulty = (int)OverallDifficulty;
            score.AllClear = AllClear;
            score.GameMode = (int)GameMode;
            score.Multiplier = AverageMultiplier;
            score.Coop = Coop;
            score.LevelScores = new long[LevelScore.Count];
            score.LevelMultipliers = new float[LevelMultiplier.Count];
            score.LevelRepairScores = new long[LevelRepairScore.Count];
            // One loop fills all three arrays, which works only because AddLevelScore keeps the
            // lists the same length.
            for (int i = 0; i < LevelScore.Count; i++)
            {
                score.LevelScores[i] = LevelScore[i];
                score.LevelMultipliers[i] = LevelMultiplier[i];
                score.LevelRepairScores[i] = LevelRepairScore[i];
            }
            return score;
        }

        #endregion
    }
    /// <summary>
    /// The game state when a stage starts: seed, score, points, ships, health, item value and
    /// arcade life bonus count. The inputs recorded during the stage are added to it.
    /// </summary>
    public class StageReplay
    {
        public int Stage;

        public int Difficulty;

        public int RandomSeed;

        public int[] ShipHealth = new int[2];

        public long Score;

        public long ShipPoints;

        public int[] ShipIndex;

        public List<InputRecord> Inputs;

        public long ItemValue;

        public int ArcadeLifeBonusCount;

        public int ArcadeMaxLives = 4;

        public StageReplay()
        {
            Stage = 0;
            Difficulty = 0;
            RandomSeed = 0;
            // Space is reserved for 200 inputs when the object is made empty.
            Inputs = new List<InputRecord>(200);
            ItemValue = 0;
            ArcadeLifeBonusCount = 0;
        }

        public StageReplay(int stage, int difficulty, int randomSeed, long score, 
                            long shipPoints, int[] shipIndex, int[] shipHealth, long itemValue,
                            int arcadeLifeBonusCount)
        {
            Stage = stage;
            Difficulty = difficulty;
            RandomSeed = randomSeed;
            Score = score;
            ShipPoints = shipPoints;
            ShipIndex = shipIndex;
            ShipHealth = shipHealth;
            Inputs = new List<InputRecord>();
            ItemValue = itemValue;
            ArcadeLifeBonusCount = arcadeLifeBonusCount;
        }

        /// <summary>
        /// Skips a record that equals the last one under InputRecord's != operator, so an input
        /// repeated in a row is stored once.
        /// </summary>
        public void AddInput(InputRecord inputRecord)
        {
            if (Inputs.Count < 1 || inputRecord != Inputs[Inputs.Count - 1])
            {
                Inputs.Add(inputRecord);
            }
        }
    }


}
