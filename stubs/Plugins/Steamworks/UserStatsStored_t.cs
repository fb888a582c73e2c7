// Stands in for Steamworks.NET's UserStatsStored_t.
namespace Steamworks
{
    /// <summary>
    /// Callback: SteamUserStats.StoreStats has stored the stats and achievements.
    /// </summary>
    public struct UserStatsStored_t
    {
        /// <summary>
        /// The game whose stats were stored.
        /// </summary>
        public ulong m_nGameID;

        /// <summary>
        /// k_EResultOK when they were stored.
        /// </summary>
        public EResult m_eResult;
    }
}
