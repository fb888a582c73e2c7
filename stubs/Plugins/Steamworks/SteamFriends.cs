// Stands in for Steamworks.NET's SteamFriends.
namespace Steamworks
{
    /// <summary>
    /// Names and the overlay. The user has no friends in memory.
    /// </summary>
    public static class SteamFriends
    {
        private const string k_unknownPersonaName = "[unknown]";

        /// <summary>
        /// The logged-on user's name.
        /// </summary>
        public static string GetPersonaName()
        {
            return SteamUser.k_personaName;
        }

        /// <summary>
        /// The name of the user with that id: the logged-on user's name, or "[unknown]" for anyone
        /// else.
        /// </summary>
        public static string GetFriendPersonaName(CSteamID steamIDFriend)
        {
            if (steamIDFriend.m_SteamID == SteamUser.GetSteamID().m_SteamID)
            {
                return GetPersonaName();
            }
            return k_unknownPersonaName;
        }

        /// <summary>
        /// Shows the overlay at the named dialog ("Friends", "Achievements", ...).
        /// </summary>
        public static void ActivateGameOverlay(string pchDialog)
        {
            ShowOverlay("ActivateGameOverlay");
        }

        /// <summary>
        /// Shows the overlay's browser at the url.
        /// </summary>
        public static void ActivateGameOverlayToWebPage(string pchURL)
        {
            ShowOverlay("ActivateGameOverlayToWebPage");
        }

        /// <summary>
        /// Posts GameOverlayActivated_t shown for the next RunCallbacks and closed for the one after
        /// it: no one is there to look at it, so the user closes it at once.
        /// </summary>
        private static void ShowOverlay(string function)
        {
            if (!SteamAPI.CheckInitialised(function))
            {
                return;
            }
            CallbackDispatcher.Post(new GameOverlayActivated_t { m_bActive = 1 });
            CallbackDispatcher.Post(new GameOverlayActivated_t { m_bActive = 0 }, 1);
        }
    }
}
