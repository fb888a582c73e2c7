using UnityEngine;

/// <summary>
/// The PC console utilities: online unless the running online service reports Steam's user
/// logged off, and no system help UI.
/// </summary>
public class ConsoleUtilsServiceImpl_Standalone : IConsoleUtilsServiceImpl
{
    private ConsoleUtilsService.OnlineState m_eLastOnlineState = ConsoleUtilsService.OnlineState.Unknown;
    private ConsoleUtilsService.CB_OnOnlineStateChanged m_cbOnOnlineStateChanged;

    /// <summary>
    /// Tells the callback when the online state changes, including the first known state.
    /// </summary>
    public void Update()
    {
        ConsoleUtilsService.OnlineState eState = GetOnlineState();
        if (eState == m_eLastOnlineState)
        {
            return;
        }

        m_eLastOnlineState = eState;

        if (m_cbOnOnlineStateChanged != null)
        {
            m_cbOnOnlineStateChanged(eState);
        }
    }

    /// <summary>
    /// A PC is taken as online; when the online service runs, Steam's log-on state decides.
    /// </summary>
    public ConsoleUtilsService.OnlineState GetOnlineState()
    {
        if (OnlineService.ActiveInstance != null && !OnlineService.ActiveInstance.IsUserLoggedIn())
        {
            return ConsoleUtilsService.OnlineState.Offline;
        }

        return ConsoleUtilsService.OnlineState.Online;
    }

    public void SetOnlineStatusCallback(ConsoleUtilsService.CB_OnOnlineStateChanged cbOnOnlineStateChanged)
    {
        m_cbOnOnlineStateChanged = cbOnOnlineStateChanged;
    }

    /// <summary>
    /// The PC has no system help UI to open, so the request is only logged.
    /// </summary>
    public void SummonSystemUI_Help()
    {
        Debug.Log("ConsoleUtilsServiceImpl_Standalone: no system help UI on this platform");
    }
}
