// Stands in for Steamworks.NET's ELeaderboardDisplayType enum.
namespace Steamworks
{
    /// <summary>
    /// How a leaderboard's scores are shown.
    /// </summary>
    public enum ELeaderboardDisplayType
    {
        k_ELeaderboardDisplayTypeNone = 0,
        k_ELeaderboardDisplayTypeNumeric = 1,
        k_ELeaderboardDisplayTypeTimeSeconds = 2,
        k_ELeaderboardDisplayTypeTimeMilliSeconds = 3,
    }
}
