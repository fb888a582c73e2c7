// Stands in for Steamworks.NET's Callback<T>.
namespace Steamworks
{
    /// <summary>
    /// Receives every callback of type T that SteamAPI.RunCallbacks delivers, until SteamAPI.Shutdown.
    /// </summary>
    public sealed class Callback<T>
    {
        /// <summary>
        /// The handler of a callback.
        /// </summary>
        public delegate void DispatchDelegate(T param);

        private DispatchDelegate m_func;

        /// <summary>
        /// Registers func for the callbacks of type T.
        /// </summary>
        public Callback(DispatchDelegate func)
        {
            m_func = func;
            CallbackDispatcher.Register(typeof(T), payload => m_func((T)payload));
        }

        /// <summary>
        /// Registers func for the callbacks of type T.
        /// </summary>
        public static Callback<T> Create(DispatchDelegate func)
        {
            return new Callback<T>(func);
        }
    }
}
