// Stands in for Steamworks.NET's EBeginAuthSessionResult enum.
namespace Steamworks
{
    /// <summary>
    /// Answer of SteamUser.BeginAuthSession.
    /// </summary>
    public enum EBeginAuthSessionResult
    {
        k_EBeginAuthSessionResultOK = 0,
        k_EBeginAuthSessionResultInvalidTicket = 1,
        k_EBeginAuthSessionResultDuplicateRequest = 2,
    }
}
