// Stands in for Steamworks.NET's ELeaderboardDataRequest enum.
namespace Steamworks
{
    /// <summary>
    /// Which entries SteamUserStats.DownloadLeaderboardEntries returns.
    /// </summary>
    public enum ELeaderboardDataRequest
    {
        k_ELeaderboardDataRequestGlobal = 0,
        k_ELeaderboardDataRequestGlobalAroundUser = 1,
        k_ELeaderboardDataRequestFriends = 2,
    }
}
