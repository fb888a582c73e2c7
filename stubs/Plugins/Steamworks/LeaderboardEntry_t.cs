// Stands in for Steamworks.NET's LeaderboardEntry_t.
namespace Steamworks
{
    /// <summary>
    /// One downloaded leaderboard entry.
    /// </summary>
    public struct LeaderboardEntry_t
    {
        /// <summary>
        /// The user who holds the entry.
        /// </summary>
        public CSteamID m_steamIDUser;

        /// <summary>
        /// The entry's rank on the whole board (1 is the top).
        /// </summary>
        public int m_nGlobalRank;

        /// <summary>
        /// The score.
        /// </summary>
        public int m_nScore;

        /// <summary>
        /// How many detail values the entry holds.
        /// </summary>
        public int m_cDetails;
    }
}
