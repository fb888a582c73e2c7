// Stands in for Steamworks.NET's LeaderboardScoresDownloaded_t.
namespace Steamworks
{
    /// <summary>
    /// Call result of SteamUserStats.DownloadLeaderboardEntries.
    /// </summary>
    public struct LeaderboardScoresDownloaded_t
    {
        /// <summary>
        /// The board downloaded from.
        /// </summary>
        public SteamLeaderboard_t m_hSteamLeaderboard;

        /// <summary>
        /// The entries, read with SteamUserStats.GetDownloadedLeaderboardEntry.
        /// </summary>
        public SteamLeaderboardEntries_t m_hSteamLeaderboardEntries;

        /// <summary>
        /// How many entries were downloaded.
        /// </summary>
        public int m_cEntryCount;
    }
}
