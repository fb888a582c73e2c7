// Stands in for Steamworks.NET's UserStatsReceived_t.
namespace Steamworks
{
    /// <summary>
    /// Callback: the user's stats and achievements have arrived (SteamUserStats.RequestCurrentStats).
    /// </summary>
    public struct UserStatsReceived_t
    {
        /// <summary>
        /// The game whose stats arrived.
        /// </summary>
        public ulong m_nGameID;

        /// <summary>
        /// k_EResultOK when they arrived.
        /// </summary>
        public EResult m_eResult;

        /// <summary>
        /// The user whose stats arrived.
        /// </summary>
        public CSteamID m_steamIDUser;
    }
}
