using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Xna.Framework;
using DordeRel.Common;
using DordeRel.Screen;
using Raldevel.Result;
using Saviors.Saviors.Screen;

namespace Saviors.Saviors.Common
{
    /// <summary>
    /// Loads online high scores and replays in the background for the high-score screen, which
    /// watches State: Started while loading, then Completed with ScoreData, or Faulted. A replay
    /// chosen for download is offered for watching once it is on disk.
    /// </summary>
    public class HighScoreServerService : GameComponent, IHighScoreServerService
    {
        // Scores on one page of the server.
        private const int pageSize = 15;

        private readonly IHighScoreClient client;
        private readonly ScreenManager screenManager;
        private ScoreData scoreData = new ScoreData();
        private int lastLoad;
        private string replayToConfirm;

        public HighScoreServerService(Game game, IHighScoreClient client, ScreenManager screenManager)
            : base(game)
        {
            this.client = client;
            this.screenManager = screenManager;
        }

        /// <summary>
        /// The scores of the last completed load.
        /// </summary>
        public ScoreData ScoreData
        {
            get { return scoreData; }
        }

        /// <summary>
        /// State of the last load.
        /// </summary>
        public ScoreLoadStateEnum State { get; set; }

        /// <summary>
        /// Loads one page of everyone's scores; ship1Index -1 and difficulty 0 mean any.
        /// </summary>
        public void LoadScoresAsync(bool coop, int gameMode, int ship1Index, int difficulty, int page, int playerType, string playerId)
        {
            Load(playerId, () =>
            {
                int pageAmount, rank;
                List<HighScoreServer.WcfData> scores = client.GetHighScores(coop, gameMode, ship1Index, difficulty, page, playerType, playerId, out pageAmount, out rank);
                return PageOf(scores, page, pageAmount);
            });
        }

        /// <summary>
        /// Loads the page that holds the player's own score.
        /// </summary>
        public void LoadSpecificScoreAsync(bool coop, int gameMode, int ship1Index, int difficulty, int playerType, string playerId)
        {
            Load(playerId, () =>
            {
                int rank, page, pageAmount;
                List<HighScoreServer.WcfData> scores = client.GetSpecificScore(coop, gameMode, ship1Index, difficulty, playerType, playerId, out rank, out page, out pageAmount);
                return PageOf(scores, page, pageAmount);
            });
        }

        /// <summary>
        /// Loads one page of the scores of the players listed, the player first.
        /// </summary>
        public void LoadScoresByIdsAsync(bool coop, int gameMode, int ship1Index, int difficulty, int page, int playerType, string[] playerId)
        {
            Load(playerId[0], () =>
            {
                int pageAmount, rank;
                int[] ranks;
                List<HighScoreServer.WcfData> scores = client.GetScoresById(coop, gameMode, ship1Index, difficulty, page, playerType, playerId[0], playerId, out pageAmount, out rank, out ranks);
                return new ScoreData { FilteredHighScores = scores, PageIndex = page, PageCount = pageAmount, RankList = ranks };
            });
        }

        /// <summary>
        /// Downloads the replay into the downloaded replays folder.
        /// </summary>
        public void DownloadReplayAsync(String replayFileName)
        {
            Task.Run(() => Download(replayFileName));
        }

        /// <summary>
        /// Downloads the replay unless it already is among the downloaded replays, then asks whether to watch it.
        /// </summary>
        public void TryReplayDownload(string replayFileName)
        {
            if (File.Exists(ReplayRecord.PathDownloadedReplay + replayFileName))
            {
                replayToConfirm = replayFileName;
                return;
            }
            Task.Run(() =>
            {
                if (Download(replayFileName))
                {
                    replayToConfirm = replayFileName;
                }
            });
        }

        public override void Update(GameTime gameTime)
        {
            CreateScreen();
        }

        /// <summary>
        /// Opens the question whether to watch the replay downloaded last, if it has not been asked yet.
        /// </summary>
        public void CreateScreen()
        {
            string replayName = Interlocked.Exchange(ref replayToConfirm, null);
            if (replayName != null)
            {
                screenManager.AddScreen(new ReplayConfirmationScreen(Game.Content, screenManager, replayName));
            }
        }

        /// <summary>
        /// Writes the replay from the server into the downloaded replays folder; false when that failed.
        /// </summary>
        private bool Download(string replayFileName)
        {
            try
            {
                if (Path.GetFileName(replayFileName) != replayFileName || replayFileName == "..")
                {
                    return false;
                }
                byte[] replay = client.DownloadReplay(replayFileName);
                Directory.CreateDirectory(ReplayRecord.PathDownloadedReplay);
                File.WriteAllBytes(ReplayRecord.PathDownloadedReplay + replayFileName, replay);
                return true;
            }
            catch (SystemException e)
            {
                ZSerializer.WriteErrorFile(ZSerializer.GameSaveFolder + "connectionError.log", e);
                return false;
            }
        }

        /// <summary>
        /// Runs load in the background; only the latest load sets ScoreData and State.
        /// </summary>
        private void Load(string playerId, Func<ScoreData> load)
        {
            int thisLoad = Interlocked.Increment(ref lastLoad);
            State = ScoreLoadStateEnum.Started;
            Task.Run(() =>
            {
                ScoreData data = null;
                try
                {
                    data = load();
                    int myRow = data.FilteredHighScores.FindIndex(s => s.PlayerId == playerId);
                    data.MyIndex = myRow == -1 ? -1 : myRow + 1;
                }
                catch (SystemException e)
                {
                    ZSerializer.WriteErrorFile(ZSerializer.GameSaveFolder + "connectionError.log", e);
                }
                if (thisLoad != lastLoad)
                {
                    return;
                }
                if (data == null)
                {
                    State = ScoreLoadStateEnum.Faulted;
                }
                else
                {
                    scoreData = data;
                    State = ScoreLoadStateEnum.Completed;
                }
            });
        }

        /// <summary>
        /// A page of everyone's scores, ranked by their place on the page.
        /// </summary>
        private static ScoreData PageOf(List<HighScoreServer.WcfData> scores, int page, int pageAmount)
        {
            return new ScoreData
            {
                FilteredHighScores = scores,
                PageIndex = page,
                PageCount = pageAmount,
                RankList = Enumerable.Range(page * pageSize + 1, scores.Count).ToArray()
            };
        }
    }
}
