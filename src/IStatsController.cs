/// <summary>
/// The online stats of the signed-in user, owned by OnlineService.
/// </summary>
public interface IStatsController
{
    /// <summary>
    /// Sets the controller up for the service and asks for the stored stats.
    /// </summary>
    void Init(OnlineService service);

    /// <summary>
    /// Called every frame by OnlineService; sends the stores asked for.
    /// </summary>
    void Update();

    /// <summary>
    /// The stat's value; false (and -1) while it has not been retrieved.
    /// </summary>
    bool GetStatValue(StatType statId, out int valueContainer);

    /// <summary>
    /// Adds the value to the stat.
    /// </summary>
    void SetStat(StatType statId, int value);

    /// <summary>
    /// Asks for the stats to be stored online.
    /// </summary>
    bool UploadStats();

    /// <summary>
    /// Asks for the achievements to be stored online.
    /// </summary>
    bool UploadAchievements();
}
