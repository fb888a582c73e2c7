// Stands in for Steamworks.NET's LeaderboardFindResult_t.
namespace Steamworks
{
    /// <summary>
    /// Call result of SteamUserStats.FindLeaderboard / FindOrCreateLeaderboard.
    /// </summary>
    public struct LeaderboardFindResult_t
    {
        /// <summary>
        /// The board found.
        /// </summary>
        public SteamLeaderboard_t m_hSteamLeaderboard;

        /// <summary>
        /// 1 when the board was found, 0 otherwise.
        /// </summary>
        public byte m_bLeaderboardFound;
    }
}
