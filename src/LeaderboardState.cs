/// <summary>
/// The state of a leaderboard controller's request.
/// </summary>
public enum LeaderboardState
{
    LEADERBOARD_UNINITIALISED = 0,
    LEADERBOARD_IDLE,
    LEADERBOARD_WORKING,
    LEADERBOARD_READY,
    LEADERBOARD_ERROR,
    LEADERBOARD_ERROR_TIMEOUT
}
