// Stands in for Steamworks.NET's SteamLeaderboard_t handle type.
namespace Steamworks
{
    /// <summary>
    /// A leaderboard found through SteamUserStats.FindLeaderboard; 0 is no board.
    /// </summary>
    public struct SteamLeaderboard_t
    {
        /// <summary>
        /// The raw handle value.
        /// </summary>
        public ulong m_SteamLeaderboard;

        /// <summary>
        /// Wraps a raw handle value.
        /// </summary>
        public SteamLeaderboard_t(ulong value)
        {
            m_SteamLeaderboard = value;
        }

        /// <summary>
        /// The raw value as text.
        /// </summary>
        public override string ToString()
        {
            return m_SteamLeaderboard.ToString();
        }
    }
}
