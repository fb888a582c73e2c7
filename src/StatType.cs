/// <summary>
/// The online stats; each one's ToString is the stat's name, and StatsController_Steam keeps them
/// in this order.
/// </summary>
public enum StatType
{
    STAT_KILLS = 0,
    STAT_ARRESTS
}
