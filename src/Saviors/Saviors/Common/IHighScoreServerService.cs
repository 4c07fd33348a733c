/*
 * Declares three types. An achievement-granting contract takes a name and a tier. A high score
 * service starts async loads of scores and replays and holds a settable load state. A state enum
 * has the values none, started, completed and faulted.
 */
using System;

namespace Saviors.Saviors.Common
{
    public interface ISteamService
    {
        void GrantAchievement(string achievementName, int tier);
    }

    public interface IHighScoreServerService
    {
        ScoreData ScoreData { get; }
        ScoreLoadStateEnum State { get; set; }

        void LoadScoresAsync(bool coop, int gameMode, int ship1Index, int difficulty, int page, int playerType, string playerId);
        void LoadSpecificScoreAsync(bool coop, int gameMode, int ship1Index, int difficulty, int playerType, string playerId);
        void LoadScoresByIdsAsync(bool coop, int gameMode, int ship1Index, int difficulty, int page, int playerType, string[] playerId);
        void DownloadReplayAsync(String replayFileName);
        void TryReplayDownload(string replayFileName);
        void CreateScreen();
    }

    /// <summary>
    /// Four load states, where None is 0 and so the default value.
    /// </summary>
    public enum ScoreLoadStateEnum { None, Started, Completed, Faulted }
}
