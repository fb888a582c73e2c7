// Stands in for Steamworks.NET's SteamLeaderboardEntries_t handle type.
namespace Steamworks
{
    /// <summary>
    /// A set of downloaded leaderboard entries; 0 is no set.
    /// </summary>
    public struct SteamLeaderboardEntries_t
    {
        /// <summary>
        /// The raw handle value.
        /// </summary>
        public ulong m_SteamLeaderboardEntries;

        /// <summary>
        /// Wraps a raw handle value.
        /// </summary>
        public SteamLeaderboardEntries_t(ulong value)
        {
            m_SteamLeaderboardEntries = value;
        }

        /// <summary>
        /// The raw value as text.
        /// </summary>
        public override string ToString()
        {
            return m_SteamLeaderboardEntries.ToString();
        }
    }
}
