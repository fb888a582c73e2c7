// Stands in for Steamworks.NET's CallResult<T>.
namespace Steamworks
{
    /// <summary>
    /// Receives the result of one asynchronous call at a time, when SteamAPI.RunCallbacks delivers it.
    /// </summary>
    public sealed class CallResult<T>
    {
        /// <summary>
        /// The handler of a call result; bIOFailure is true when the result could not be had.
        /// </summary>
        public delegate void APIDispatchDelegate(T param, bool bIOFailure);

        private APIDispatchDelegate m_func;
        private SteamAPICall_t m_hAPICall;

        /// <summary>
        /// A call result that hands results to func once a call is Set.
        /// </summary>
        public CallResult(APIDispatchDelegate func = null)
        {
            m_func = func;
        }

        /// <summary>
        /// A call result that hands results to func once a call is Set.
        /// </summary>
        public static CallResult<T> Create(APIDispatchDelegate func = null)
        {
            return new CallResult<T>(func);
        }

        /// <summary>
        /// Waits for hAPICall's result instead of the call set before; func, when given, replaces
        /// the handler.
        /// </summary>
        public void Set(SteamAPICall_t hAPICall, APIDispatchDelegate func = null)
        {
            if (func != null)
            {
                m_func = func;
            }
            Cancel();
            m_hAPICall = hAPICall;
            if (hAPICall.m_SteamAPICall != 0)
            {
                ulong call = hAPICall.m_SteamAPICall;
                CallbackDispatcher.SetCallResult(call, (payload, ioFailure) => OnRunCallResult(call, payload, ioFailure));
            }
        }

        /// <summary>
        /// True while a call is set and its result has not come.
        /// </summary>
        public bool IsActive()
        {
            return m_hAPICall.m_SteamAPICall != 0;
        }

        /// <summary>
        /// Stops waiting for the set call.
        /// </summary>
        public void Cancel()
        {
            if (m_hAPICall.m_SteamAPICall != 0)
            {
                CallbackDispatcher.ClearCallResult(m_hAPICall.m_SteamAPICall);
                m_hAPICall = new SteamAPICall_t(0);
            }
        }

        private void OnRunCallResult(ulong call, object payload, bool ioFailure)
        {
            if (m_hAPICall.m_SteamAPICall == call)
            {
                m_hAPICall = new SteamAPICall_t(0);
            }
            if (m_func == null)
            {
                return;
            }
            if (payload is T result)
            {
                m_func(result, ioFailure);
            }
            else
            {
                m_func(default(T), true);
            }
        }
    }
}
