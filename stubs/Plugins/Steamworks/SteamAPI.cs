// Stands in for Steamworks.NET's SteamAPI: an in-memory client, always running and logged on.
namespace Steamworks
{
    /// <summary>
    /// Starts and stops the API and delivers callbacks and call results.
    /// </summary>
    public static class SteamAPI
    {
        private static bool s_initialised;
        private static AppId_t s_appId;

        /// <summary>
        /// True between Init and Shutdown.
        /// </summary>
        internal static bool IsInitialised
        {
            get { return s_initialised; }
        }

        /// <summary>
        /// The app id the game gave to RestartAppIfNecessary; callbacks carry it as their game id.
        /// </summary>
        internal static ulong GameId
        {
            get { return s_appId.m_AppId; }
        }

        /// <summary>
        /// False: the game is always taken as started through the client. Records unOwnAppID as the
        /// running app.
        /// </summary>
        public static bool RestartAppIfNecessary(AppId_t unOwnAppID)
        {
            s_appId = unOwnAppID;
            return false;
        }

        /// <summary>
        /// Starts the API; it always succeeds, with the user logged on.
        /// </summary>
        public static bool Init()
        {
            s_initialised = true;
            return true;
        }

        /// <summary>
        /// Stops the API: pending callbacks are dropped and every Callback and CallResult is
        /// forgotten. The stats, achievements and boards stay, as they would on the servers.
        /// </summary>
        public static void Shutdown()
        {
            s_initialised = false;
            CallbackDispatcher.Clear();
        }

        /// <summary>
        /// Delivers the callbacks and call results posted since the last run.
        /// </summary>
        public static void RunCallbacks()
        {
            if (!s_initialised)
            {
                return;
            }
            CallbackDispatcher.Run();
        }

        /// <summary>
        /// False, with a warning to the hook, when the API is not started.
        /// </summary>
        internal static bool CheckInitialised(string function)
        {
            if (!s_initialised)
            {
                SteamClient.Warn(function + " called before SteamAPI.Init");
            }
            return s_initialised;
        }
    }
}
