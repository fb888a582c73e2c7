// Stands in for Steamworks.NET's ELeaderboardUploadScoreMethod enum.
namespace Steamworks
{
    /// <summary>
    /// What SteamUserStats.UploadLeaderboardScore does with a user's earlier score.
    /// </summary>
    public enum ELeaderboardUploadScoreMethod
    {
        k_ELeaderboardUploadScoreMethodKeepBest = 1,
        k_ELeaderboardUploadScoreMethodForceUpdate = 2,
    }
}
