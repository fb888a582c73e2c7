// Stands in for Steamworks.NET's HAuthTicket handle type.
namespace Steamworks
{
    /// <summary>
    /// An auth session ticket from SteamUser.GetAuthSessionTicket; 0 is an invalid ticket.
    /// </summary>
    public struct HAuthTicket
    {
        /// <summary>
        /// The raw handle value.
        /// </summary>
        public uint m_HAuthTicket;

        /// <summary>
        /// Wraps a raw handle value.
        /// </summary>
        public HAuthTicket(uint value)
        {
            m_HAuthTicket = value;
        }

        /// <summary>
        /// The raw value as text.
        /// </summary>
        public override string ToString()
        {
            return m_HAuthTicket.ToString();
        }
    }
}
