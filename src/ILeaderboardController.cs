using System.Collections;

/// <summary>
/// The online leaderboards, owned by OnlineService: one request at a time, whose progress
/// GetState reports.
/// </summary>
public interface ILeaderboardController
{
    /// <summary>
    /// Sets the controller up for the service.
    /// </summary>
    void Init(OnlineService service);

    /// <summary>
    /// Sends the score to the leaderboard; false when it can't be sent now.
    /// </summary>
    bool UploadScore(LeaderboardID leaderboard, int score);

    /// <summary>
    /// Asks for range scores of the leaderboard from start; false when it can't be asked now.
    /// </summary>
    bool RetrieveScores(LeaderboardID leaderboard, LeaderboardDownloadType type, int start, int range);

    /// <summary>
    /// The state of the last request.
    /// </summary>
    LeaderboardState GetState();

    /// <summary>
    /// The LeaderboardEntry items of the last download.
    /// </summary>
    ArrayList GetScores();

    /// <summary>
    /// How many scores the leaderboard of the last download holds in all.
    /// </summary>
    int GetTotalNumberOfScoresInRemoteLeaderboard();
}
