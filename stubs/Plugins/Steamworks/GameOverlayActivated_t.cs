// Stands in for Steamworks.NET's GameOverlayActivated_t.
namespace Steamworks
{
    /// <summary>
    /// Callback: the overlay was shown (m_bActive 1) or closed (m_bActive 0).
    /// </summary>
    public struct GameOverlayActivated_t
    {
        /// <summary>
        /// 1 when shown, 0 when closed.
        /// </summary>
        public byte m_bActive;
    }
}
