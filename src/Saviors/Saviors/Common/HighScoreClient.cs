using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.Xml;
using DordeRel.Common;
using Raldevel.Result;
using Steamworks;

namespace Saviors.Saviors.Common
{
    /// <summary>
    /// Talks to the online high-score service at the address in the settings; a failed call throws a
    /// SystemException (a WebException, or a TimeoutException), as the upload screen expects.
    /// </summary>
    public class HighScoreClient : IHighScoreClient
    {
        // Scores from the game are sent as Steam players.
        private const int steamPlayer = 1;

        /// <summary>
        /// Set when the server has said the player is banned.
        /// </summary>
        public bool BannedPlayer { get; set; }

        /// <summary>
        /// Whether the score of the finished replay beats the player's score on the server.
        /// </summary>
        public bool CheckImprovedScore()
        {
            ScoreResult score = ReplayRecord.CurrentReplay.Score;
            return Call(service => service.ImprovedScore(steamPlayer, score.PlayerName, score.TotalScore, (int)score.GameMode,
                                                         score.ShipIndex, (int)score.OverallDifficulty, score.Coop));
        }

        /// <summary>
        /// Uploads the finished replay, which holds the score, with the player's auth ticket; returns the server's answer.
        /// </summary>
        public string UploadScore()
        {
            byte[] ticket = new byte[1024];
            uint ticketLength;
            SteamUser.GetAuthSessionTicket(ticket, ticket.Length, out ticketLength);
            Array.Resize(ref ticket, (int)ticketLength);
            return Call(service => service.UploadScore2(PlayerId, steamPlayer, ReplayRecord.CurrentReplay.Score.PlayerName,
                                                        ReplayRecord.CurrentReplay.GetAllBytes(), ticket, ticketLength));
        }

        /// <summary>
        /// One page of scores; ship1Index -1 and difficulty 0 mean any.
        /// </summary>
        public List<HighScoreServer.WcfData> GetHighScores(bool coop, int gameMode, int ship1Index, int difficulty, int page, int playerType, string playerId, out int pageAmount, out int rank)
        {
            int pages = 0, playerRank = 0;
            List<HighScoreServer.WcfData> scores = Call(service => service.GetHighScores(out pages, out playerRank, coop, gameMode, ship1Index, difficulty, page, playerType, playerId).ToList());
            pageAmount = pages;
            rank = playerRank;
            return scores;
        }

        /// <summary>
        /// The replay file listed with a score.
        /// </summary>
        public byte[] DownloadReplay(string replayFileName)
        {
            return Call(service => service.DownloadReplay(replayFileName));
        }

        /// <summary>
        /// One page of the scores of the players in idList, with their ranks among all.
        /// </summary>
        public List<HighScoreServer.WcfData> GetScoresById(bool coop, int gameMode, int ship1Index, int difficulty, int page, int playerType, string playerId, string[] idList, out int pageAmount, out int rank, out int[] ranks)
        {
            int pages = 0, playerRank = 0;
            int[] scoreRanks = null;
            List<HighScoreServer.WcfData> scores = Call(service => service.GetScoresById(out pages, out playerRank, out scoreRanks, coop, gameMode, ship1Index, difficulty, page, playerType, playerId, idList).ToList());
            pageAmount = pages;
            rank = playerRank;
            ranks = scoreRanks;
            return scores;
        }

        /// <summary>
        /// The page that holds the player's score.
        /// </summary>
        public List<HighScoreServer.WcfData> GetSpecificScore(bool coop, int gameMode, int ship1Index, int difficulty, int playerType, string id, out int rank, out int page, out int pageAmount)
        {
            int playerRank = 0, playerPage = 0, pages = 0;
            List<HighScoreServer.WcfData> scores = Call(service => service.GetSpecificScore(out playerRank, out playerPage, out pages, coop, gameMode, ship1Index, difficulty, playerType, id).ToList());
            rank = playerRank;
            page = playerPage;
            pageAmount = pages;
            return scores;
        }

        /// <summary>
        /// The local player's id on the server: the Steam account id.
        /// </summary>
        private static string PlayerId
        {
            get { return ((uint)SteamUser.GetSteamID().GetAccountID()).ToString(); }
        }

        /// <summary>
        /// Calls the service at the address in the settings; a failed call throws a WebException.
        /// </summary>
        private static T Call<T>(Func<IHighScoreService, T> operation)
        {
            BasicHttpBinding binding = new BasicHttpBinding
            {
                MaxReceivedMessageSize = int.MaxValue,
                ReaderQuotas = XmlDictionaryReaderQuotas.Max
            };
            HighScoreServiceClient client = new HighScoreServiceClient(binding, new EndpointAddress(GlobalSettings.GetSettings.HighScoreServiceAddress));
            try
            {
                return operation(client);
            }
            catch (CommunicationException e)
            {
                throw new WebException(e.Message, e);
            }
            finally
            {
                client.Abort();
            }
        }
    }
}
