// Stands in for Steamworks.NET's SteamAPICall_t handle type.
namespace Steamworks
{
    /// <summary>
    /// An asynchronous call whose result a CallResult receives; 0 is an invalid call.
    /// </summary>
    public struct SteamAPICall_t
    {
        /// <summary>
        /// The raw handle value.
        /// </summary>
        public ulong m_SteamAPICall;

        /// <summary>
        /// Wraps a raw handle value.
        /// </summary>
        public SteamAPICall_t(ulong value)
        {
            m_SteamAPICall = value;
        }

        /// <summary>
        /// The raw value as text.
        /// </summary>
        public override string ToString()
        {
            return m_SteamAPICall.ToString();
        }
    }
}
