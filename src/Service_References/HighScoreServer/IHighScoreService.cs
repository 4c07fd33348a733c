using System.ServiceModel;

/// <summary>
/// The online high-score service's contract (SOAP 1.1 over HTTP, namespace http://tempuri.org/),
/// implemented on the client side by HighScoreServiceClient.
/// </summary>
[ServiceContract(ConfigurationName = "IHighScoreService")]
public interface IHighScoreService
{
    /// <summary>
    /// Whether totalScore beats the player's stored score for the mode, ship, difficulty and co-op.
    /// </summary>
    [OperationContract(Action = "http://tempuri.org/IHighScoreService/ImprovedScore", ReplyAction = "http://tempuri.org/IHighScoreService/ImprovedScoreResponse")]
    bool ImprovedScore(int playerType, string name, long totalScore, int gameMode, int ship1Index, int difficulty, bool coop);

    /// <summary>
    /// One page of the scores for the mode, ship (-1 any) and difficulty (0 any), with the page count and the player's rank.
    /// </summary>
    [OperationContract(Action = "http://tempuri.org/IHighScoreService/GetHighScores", ReplyAction = "http://tempuri.org/IHighScoreService/GetHighScoresResponse")]
    HighScoreServer.WcfData[] GetHighScores(out int pageAmount, out int rank, bool coop, int gameMode, int ship1Index, int difficulty, int page, int playerType, string playerId);

    /// <summary>
    /// Stores the score held in the encrypted replay file and the file itself; returns the outcome as text.
    /// </summary>
    [OperationContract(Action = "http://tempuri.org/IHighScoreService/UploadScore", ReplyAction = "http://tempuri.org/IHighScoreService/UploadScoreResponse")]
    string UploadScore(string playerId, int playerType, string name, byte[] replayFile);

    /// <summary>
    /// UploadScore with the player's auth ticket (ticket is the ticket's length).
    /// </summary>
    [OperationContract(Action = "http://tempuri.org/IHighScoreService/UploadScore2", ReplyAction = "http://tempuri.org/IHighScoreService/UploadScore2Response")]
    string UploadScore2(string playerId, int playerType, string name, byte[] replayFile, byte[] ticketArray, uint ticket);

    /// <summary>
    /// The stored replay file of that name.
    /// </summary>
    [OperationContract(Action = "http://tempuri.org/IHighScoreService/DownloadReplay", ReplyAction = "http://tempuri.org/IHighScoreService/DownloadReplayResponse")]
    byte[] DownloadReplay(string replayFileName);

    /// <summary>
    /// One page of the scores of the listed players, with each one's overall rank.
    /// </summary>
    [OperationContract(Action = "http://tempuri.org/IHighScoreService/GetScoresById", ReplyAction = "http://tempuri.org/IHighScoreService/GetScoresByIdResponse")]
    HighScoreServer.WcfData[] GetScoresById(out int pageAmount, out int rank, out int[] ranks, bool coop, int gameMode, int ship1Index, int difficulty, int page, int playerType, string playerId, string[] idList);

    /// <summary>
    /// The page holding the player's score, with its rank, page index and the page count.
    /// </summary>
    [OperationContract(Action = "http://tempuri.org/IHighScoreService/GetSpecificScore", ReplyAction = "http://tempuri.org/IHighScoreService/GetSpecificScoreResponse")]
    HighScoreServer.WcfData[] GetSpecificScore(out int rank, out int page, out int pageAmount, bool coop, int gameMode, int ship1Index, int difficulty, int playerType, string id);
}
