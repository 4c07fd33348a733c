// Stands in for Steamworks.NET's SteamUserStats (ISteamUserStats): achievements set by the game are
// kept in memory for the run; storing them has no server to send to.
using System.Collections.Generic;

namespace Steamworks
{
    /// <summary>
    /// The local user's achievements.
    /// </summary>
    public static class SteamUserStats
    {
        private static readonly HashSet<string> achieved = new HashSet<string>();

        /// <summary>
        /// Marks the achievement as unlocked.
        /// </summary>
        public static bool SetAchievement(string pchName)
        {
            lock (achieved)
            {
                achieved.Add(pchName);
            }
            return true;
        }

        /// <summary>
        /// Tells whether the achievement is unlocked.
        /// </summary>
        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            lock (achieved)
            {
                pbAchieved = achieved.Contains(pchName);
            }
            return true;
        }

        /// <summary>
        /// Sends the changed stats and achievements; here there is nowhere to send them.
        /// </summary>
        public static bool StoreStats()
        {
            return true;
        }
    }
}
