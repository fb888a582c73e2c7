// Stands in for Steamworks.NET's SteamClient.
namespace Steamworks
{
    /// <summary>
    /// The client interface: only the warning hook.
    /// </summary>
    public static class SteamClient
    {
        private static SteamAPIWarningMessageHook_t s_warningMessageHook;

        /// <summary>
        /// Sends the API's warnings to function (null stops them).
        /// </summary>
        public static void SetWarningMessageHook(SteamAPIWarningMessageHook_t function)
        {
            s_warningMessageHook = function;
        }

        /// <summary>
        /// Hands a warning to the hook, if one is set.
        /// </summary>
        internal static void Warn(string text)
        {
            if (s_warningMessageHook != null)
            {
                s_warningMessageHook(1, new System.Text.StringBuilder(text));
            }
        }
    }
}
