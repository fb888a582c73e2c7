// Stands in for Steamworks.NET's SteamApps.
namespace Steamworks
{
    /// <summary>
    /// The running app's information.
    /// </summary>
    public static class SteamApps
    {
        /// <summary>
        /// Host side: the language the user has chosen for the game in Steam, "english" unless set.
        /// </summary>
        public static string GameLanguage { get; set; } = "english";

        /// <summary>
        /// The language the user runs the game in.
        /// </summary>
        public static string GetCurrentGameLanguage()
        {
            return GameLanguage;
        }
    }
}
