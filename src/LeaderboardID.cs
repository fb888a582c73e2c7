/// <summary>
/// The leaderboards: the tutorial's, then one per mission in play order. A level's board is
/// (int)level - 1 (StatsManager), and LeaderboardsScreen and LeaderboardController_Steam index
/// arrays with these values, so the order and the two trailing entries must stay.
/// </summary>
public enum LeaderboardID
{
    Tutorial = 0,
    DonutStore,
    Bauhaus,
    Mansion,
    ApartmentBust,
    SkyScraper,
    Warehouse,
    CopStation,
    Casino,
    OldHouse,
    Penthouse,
    BankJob,
    PowerStation,
    Restaurant,
    NUMBER_OF_LEADERBOARDS,
    INVALID_LEADERBOARD
}
