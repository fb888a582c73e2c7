// Stands in for Steamworks.NET's SteamAPIWarningMessageHook_t.
namespace Steamworks
{
    /// <summary>
    /// Receives the API's warnings: severity 0 is a message, 1 a warning.
    /// </summary>
    public delegate void SteamAPIWarningMessageHook_t(int nSeverity, System.Text.StringBuilder pchDebugText);
}
