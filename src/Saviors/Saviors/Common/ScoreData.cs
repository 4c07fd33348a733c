using System.Collections.Generic;

namespace Saviors.Saviors.Common
{
    /// <summary>
    /// One loaded page of online high scores, as the high-score screen shows it.
    /// </summary>
    public class ScoreData
    {
        /// <summary>
        /// The scores on the page, best first.
        /// </summary>
        public List<HighScoreServer.WcfData> FilteredHighScores = new List<HighScoreServer.WcfData>();

        /// <summary>
        /// Index of the page shown, from 0.
        /// </summary>
        public int PageIndex;

        /// <summary>
        /// Number of pages.
        /// </summary>
        public int PageCount;

        /// <summary>
        /// The rank of each score on the page.
        /// </summary>
        public int[] RankList = new int[0];

        /// <summary>
        /// Row of the player's own score on the page, from 1; -1 when it is not on the page.
        /// </summary>
        public int MyIndex = -1;
    }
}
