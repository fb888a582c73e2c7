// Stands in for Steamworks.NET's EUserHasLicenseForAppResult enum.
namespace Steamworks
{
    /// <summary>
    /// Answer of SteamUser.UserHasLicenseForApp.
    /// </summary>
    public enum EUserHasLicenseForAppResult
    {
        k_EUserHasLicenseResultHasLicense = 0,
        k_EUserHasLicenseResultDoesNotHaveLicense = 1,
        k_EUserHasLicenseResultNoAuth = 2,
    }
}
