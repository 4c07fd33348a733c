using Steamworks;

namespace Saviors.Saviors.Common
{
    /// <summary>
    /// Grants the Steam achievements that match the medals gained.
    /// </summary>
    public class SteamService : ISteamService
    {
        /// <summary>
        /// Unlocks the achievement achievementName + tier (as AchievementEnum names them) unless it already is.
        /// </summary>
        public void GrantAchievement(string achievementName, int tier)
        {
            string achievement = achievementName + tier;
            bool achieved;
            if (SteamUserStats.GetAchievement(achievement, out achieved) && !achieved)
            {
                SteamUserStats.SetAchievement(achievement);
                SteamUserStats.StoreStats();
            }
        }
    }
}
