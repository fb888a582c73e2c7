// Stands in for Steamworks.NET's LeaderboardScoreUploaded_t.
namespace Steamworks
{
    /// <summary>
    /// Call result of SteamUserStats.UploadLeaderboardScore.
    /// </summary>
    public struct LeaderboardScoreUploaded_t
    {
        /// <summary>
        /// 1 when the upload went through.
        /// </summary>
        public byte m_bSuccess;

        /// <summary>
        /// The board uploaded to.
        /// </summary>
        public SteamLeaderboard_t m_hSteamLeaderboard;

        /// <summary>
        /// The score uploaded.
        /// </summary>
        public int m_nScore;

        /// <summary>
        /// 1 when the board now holds the uploaded score.
        /// </summary>
        public byte m_bScoreChanged;

        /// <summary>
        /// The user's rank after the upload (1 is the top).
        /// </summary>
        public int m_nGlobalRankNew;

        /// <summary>
        /// The user's rank before the upload, 0 when the user had none.
        /// </summary>
        public int m_nGlobalRankPrevious;
    }
}
