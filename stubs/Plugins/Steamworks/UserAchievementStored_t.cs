// Stands in for Steamworks.NET's UserAchievementStored_t.
namespace Steamworks
{
    /// <summary>
    /// Callback: an achievement unlocked since the last store was stored by SteamUserStats.StoreStats.
    /// </summary>
    public struct UserAchievementStored_t
    {
        /// <summary>
        /// The game of the achievement.
        /// </summary>
        public ulong m_nGameID;

        /// <summary>
        /// The achievement's API name.
        /// </summary>
        public string m_rgchAchievementName;
    }
}
