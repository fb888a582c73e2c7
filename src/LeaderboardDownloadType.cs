/// <summary>
/// Which scores a leaderboard download asks for; Local reads the saved boards instead.
/// </summary>
public enum LeaderboardDownloadType
{
    Local = 0,
    Global,
    Friends,
    AroundUser,
    Global_AtActiveUser,
    Friends_AtActiveUser
}
