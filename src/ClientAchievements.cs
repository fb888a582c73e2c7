/// <summary>
/// The achievements, in the order AchievementController_Steam.Init adds them, since it indexes
/// its list with these values.
/// </summary>
public enum ClientAchievements
{
    ACH_NO_DEATHS = 0,
    ACH_ALL_ARRESTS,
    ACH_COMPLETE,
    ACH_ALL_MISSIONS,
    ACH_NO_HITS,
    ACH_MAX_STATS,
    ACH_COMPLETE_HARDCORE,
    ACH_COMPLETE_NIGHTMARE
}
