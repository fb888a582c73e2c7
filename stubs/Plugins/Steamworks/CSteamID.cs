// Stands in for Steamworks.NET's CSteamID type.
namespace Steamworks
{
    /// <summary>
    /// A user's 64-bit id.
    /// </summary>
    public struct CSteamID
    {
        /// <summary>
        /// The raw value.
        /// </summary>
        public ulong m_SteamID;

        /// <summary>
        /// Wraps a raw value.
        /// </summary>
        public CSteamID(ulong value)
        {
            m_SteamID = value;
        }

        /// <summary>
        /// The raw value as text.
        /// </summary>
        public override string ToString()
        {
            return m_SteamID.ToString();
        }
    }
}
