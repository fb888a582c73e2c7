// Stands in for Steamworks.NET's SteamApps.
namespace Steamworks
{
    /// <summary>
    /// The running app's information.
    /// </summary>
    public static class SteamApps
    {
        private const string k_gameLanguage = "english";

        /// <summary>
        /// The language the user runs the game in: always English here.
        /// </summary>
        public static string GetCurrentGameLanguage()
        {
            return k_gameLanguage;
        }
    }
}
