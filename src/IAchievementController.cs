/// <summary>
/// The achievements of the signed-in user, owned by OnlineService.
/// </summary>
public interface IAchievementController
{
    /// <summary>
    /// Sets the controller up for the service and reads which achievements are unlocked.
    /// </summary>
    void Init(OnlineService service);

    /// <summary>
    /// True when the achievement is unlocked.
    /// </summary>
    bool IsAchievementUnlocked(ClientAchievements achievement);

    /// <summary>
    /// Unlocks the achievement; true when it is unlocked afterwards.
    /// </summary>
    bool UnlockAchievement(ClientAchievements achievement);

    /// <summary>
    /// Forgets the service and the achievements; runs before another Init.
    /// </summary>
    void Cleanup();
}
