// Stands in for Steamworks.NET's AppId_t type.
namespace Steamworks
{
    /// <summary>
    /// An application id.
    /// </summary>
    public struct AppId_t
    {
        /// <summary>
        /// The raw value.
        /// </summary>
        public uint m_AppId;

        /// <summary>
        /// Wraps a raw value.
        /// </summary>
        public AppId_t(uint value)
        {
            m_AppId = value;
        }

        /// <summary>
        /// The raw value as text.
        /// </summary>
        public override string ToString()
        {
            return m_AppId.ToString();
        }
    }
}
