// Stands in for the online high-score service of Saviors: keeps, while it runs, every uploaded score
// (read from the game's encrypted replay file) and the replay files, ranks them by total score and
// hands them out fifteen to a page, as the game's client asks.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DordeRel.Common;
using Raldevel.Result;

namespace HighScoreServer
{
    /// <summary>
    /// The high-score service: scores and replays of every player.
    /// </summary>
    public class HighScoreService : IHighScoreService
    {
        /// <summary>
        /// Scores on one page.
        /// </summary>
        public const int PageSize = 15;

        private const string uploaded = "Score and replay uploaded";
        private const string betterScore = "Error uploading score: equal or better score for this user already exists on the server";
        private const string unreadableReplay = "Error uploading score: the replay file could not be read";

        // The game's replay key and IV.
        private static readonly byte[] replayKey = new byte[32];
        private static readonly byte[] replayIv = new byte[16];

        private readonly List<WcfData> scores = new List<WcfData>();
        private readonly string replayFolder;

        /// <summary>
        /// A service that keeps the replay files in replayFolder.
        /// </summary>
        public HighScoreService(string replayFolder)
        {
            this.replayFolder = replayFolder;
            Directory.CreateDirectory(replayFolder);
        }

        /// <inheritdoc/>
        public bool ImprovedScore(int playerType, string name, long totalScore, int gameMode, int ship1Index, int difficulty, bool coop)
        {
            lock (scores)
            {
                return !scores.Any(s => s.PlayerType == playerType && s.Name == name && s.GameMode == gameMode &&
                    s.Ship1Index == ship1Index && s.Difficulty == difficulty && s.Coop == coop && s.TotalScore >= totalScore);
            }
        }

        /// <inheritdoc/>
        public string UploadScore(string playerId, int playerType, string name, byte[] replayFile)
        {
            string fileName = Path.Combine(replayFolder, Guid.NewGuid().ToString("N") + ".srpy");
            File.WriteAllBytes(fileName, replayFile);
            WcfData score;
            try
            {
                score = ((ReplayRecord)ZSerializer.ReadEncryptedFile(fileName, typeof(ReplayRecord), replayKey, replayIv)).Score.CreateWcfData();
            }
            catch (Exception)
            {
                File.Delete(fileName);
                return unreadableReplay;
            }
            score.PlayerId = playerId;
            score.PlayerType = playerType;
            score.Name = name;
            score.ReplayFilePath = Path.GetFileName(fileName);
            lock (scores)
            {
                WcfData old = scores.FirstOrDefault(s => s.PlayerId == playerId && s.PlayerType == playerType && s.GameMode == score.GameMode &&
                    s.Ship1Index == score.Ship1Index && s.Difficulty == score.Difficulty && s.Coop == score.Coop);
                if (old != null && old.TotalScore >= score.TotalScore)
                {
                    File.Delete(fileName);
                    return betterScore;
                }
                if (old != null)
                {
                    scores.Remove(old);
                    File.Delete(Path.Combine(replayFolder, old.ReplayFilePath));
                }
                scores.Add(score);
            }
            return uploaded;
        }

        /// <inheritdoc/>
        public string UploadScore2(string playerId, int playerType, string name, byte[] replayFile, byte[] ticketArray, uint ticket)
        {
            return UploadScore(playerId, playerType, name, replayFile);
        }

        /// <inheritdoc/>
        public byte[] DownloadReplay(string replayFileName)
        {
            lock (scores)
            {
                WcfData score = scores.FirstOrDefault(s => s.ReplayFilePath == replayFileName);
                return score == null ? null : File.ReadAllBytes(Path.Combine(replayFolder, score.ReplayFilePath));
            }
        }

        /// <inheritdoc/>
        public WcfData[] GetHighScores(out int pageAmount, out int rank, bool coop, int gameMode, int ship1Index, int difficulty, int page, int playerType, string playerId)
        {
            List<WcfData> list = Filter(coop, gameMode, ship1Index, difficulty);
            pageAmount = PageCount(list);
            rank = RankOf(list, playerId);
            return Page(list, page);
        }

        /// <inheritdoc/>
        public WcfData[] GetScoresById(out int pageAmount, out int rank, out int[] ranks, bool coop, int gameMode, int ship1Index, int difficulty, int page, int playerType, string playerId, string[] idList)
        {
            List<WcfData> list = Filter(coop, gameMode, ship1Index, difficulty);
            List<WcfData> listed = list.Where(s => idList.Contains(s.PlayerId)).ToList();
            WcfData[] result = Page(listed, page);
            pageAmount = PageCount(listed);
            rank = RankOf(list, playerId);
            ranks = result.Select(s => list.IndexOf(s) + 1).ToArray();
            return result;
        }

        /// <inheritdoc/>
        public WcfData[] GetSpecificScore(out int rank, out int page, out int pageAmount, bool coop, int gameMode, int ship1Index, int difficulty, int playerType, string id)
        {
            List<WcfData> list = Filter(coop, gameMode, ship1Index, difficulty);
            rank = RankOf(list, id);
            page = Math.Max(rank - 1, 0) / PageSize;
            pageAmount = PageCount(list);
            return rank == -1 ? new WcfData[0] : Page(list, page);
        }

        /// <summary>
        /// The scores of the mode and co-op, of the ship (-1 any) and difficulty (0 any), best first.
        /// </summary>
        private List<WcfData> Filter(bool coop, int gameMode, int ship1Index, int difficulty)
        {
            lock (scores)
            {
                return scores.Where(s => s.Coop == coop && s.GameMode == gameMode && (ship1Index == -1 || s.Ship1Index == ship1Index) &&
                    (difficulty == 0 || s.Difficulty == difficulty)).OrderByDescending(s => s.TotalScore).ThenBy(s => s.PlayedDate).ToList();
            }
        }

        private static WcfData[] Page(List<WcfData> list, int page)
        {
            return list.Skip(page * PageSize).Take(PageSize).ToArray();
        }

        private static int PageCount(List<WcfData> list)
        {
            return (list.Count + PageSize - 1) / PageSize;
        }

        /// <summary>
        /// Rank (from 1) of the player's best score in the list, -1 when the player has none.
        /// </summary>
        private static int RankOf(List<WcfData> list, string playerId)
        {
            int index = list.FindIndex(s => s.PlayerId == playerId);
            return index == -1 ? -1 : index + 1;
        }
    }
}
