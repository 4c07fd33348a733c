using System.Collections.Generic;

namespace Raldevel.Data
{
    /// <summary>
    /// The persons whose portraits a mission briefing starts with (briefings/&lt;level&gt;/participants).
    /// </summary>
    public class BriefingParticipants
    {
        public List<int> Participants = new List<int>();
    }
}
