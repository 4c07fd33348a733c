/*
 * High score client contract that checks for an improved score and uploads scores. It queries
 * score pages by mode, ship, difficulty and player, by an id list, or for one score, downloads
 * replay bytes, and holds a banned-player flag.
 */
using System.Collections.Generic;

namespace Saviors.Saviors.Common
{
    public interface IHighScoreClient
    {
        bool CheckImprovedScore();
        string UploadScore();

        /// <summary>
        /// Page count and rank come back through out parameters beside the returned list.
        /// </summary>
        List<HighScoreServer.WcfData> GetHighScores(bool coop, int gameMode, int ship1Index, int difficulty, int page, int playerType, string playerId, out int pageAmount, out int rank);
        byte[] DownloadReplay(string replayFileName);
        /// <summary>
        /// Adds an id list and also returns an array of ranks.
        /// </summary>
        List<HighScoreServer.WcfData> GetScoresById(bool coop, int gameMode, int ship1Index, int difficulty, int page, int playerType, string playerId, string[] idList, out int pageAmount, out int rank, out int[] ranks);
        /// <summary>
        /// Takes no page but returns the page that holds the score, along with the page count and
        /// rank.
        /// </summary>
        List<HighScoreServer.WcfData> GetSpecificScore(bool coop, int gameMode, int ship1Index, int difficulty, int playerType, string id, out int rank, out int page, out int pageAmount);

        bool BannedPlayer { get; set; }
    }
}
