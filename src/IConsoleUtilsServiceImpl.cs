/// <summary>
/// The platform layer behind ConsoleUtilsService: the online state and the system help UI.
/// </summary>
public interface IConsoleUtilsServiceImpl
{
    /// <summary>
    /// Called every frame by ConsoleUtilsService.
    /// </summary>
    void Update();

    /// <summary>
    /// Whether the platform is online.
    /// </summary>
    ConsoleUtilsService.OnlineState GetOnlineState();

    /// <summary>
    /// The callback runs with the new state when the online state changes.
    /// </summary>
    void SetOnlineStatusCallback(ConsoleUtilsService.CB_OnOnlineStateChanged cbOnOnlineStateChanged);

    /// <summary>
    /// Opens the platform's help UI.
    /// </summary>
    void SummonSystemUI_Help();
}
