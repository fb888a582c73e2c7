// Stands in for Steamworks.NET's ELeaderboardSortMethod enum.
namespace Steamworks
{
    /// <summary>
    /// Order of a leaderboard's ranks.
    /// </summary>
    public enum ELeaderboardSortMethod
    {
        k_ELeaderboardSortMethodNone = 0,
        k_ELeaderboardSortMethodAscending = 1,
        k_ELeaderboardSortMethodDescending = 2,
    }
}
