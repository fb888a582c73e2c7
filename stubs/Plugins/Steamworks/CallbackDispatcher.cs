// Stands in for Steamworks.NET's callback dispatcher: the queue that SteamAPI.RunCallbacks empties.
using System;
using System.Collections.Generic;

namespace Steamworks
{
    /// <summary>
    /// Holds posted callbacks and call results until SteamAPI.RunCallbacks delivers them, so nothing
    /// reaches the game inline from the call that caused it.
    /// </summary>
    internal static class CallbackDispatcher
    {
        /// <summary>
        /// A posted callback (m_call 0) or call result, waiting m_runsLeft more runs.
        /// </summary>
        private class Pending
        {
            public object m_payload;
            public ulong m_call;
            public int m_runsLeft;
        }

        private static List<Pending> s_pending = new List<Pending>();
        private static Dictionary<Type, List<Action<object>>> s_callbacks = new Dictionary<Type, List<Action<object>>>();
        private static Dictionary<ulong, Action<object, bool>> s_callResults = new Dictionary<ulong, Action<object, bool>>();
        private static ulong s_nextCall = 1;

        /// <summary>
        /// Queues a callback for every Callback of its type, delivered by the RunCallbacks that comes
        /// afterRuns runs after the next one.
        /// </summary>
        public static void Post(object payload, int afterRuns = 0)
        {
            s_pending.Add(new Pending { m_payload = payload, m_call = 0, m_runsLeft = afterRuns });
        }

        /// <summary>
        /// Queues the result of a new asynchronous call and returns the call's handle.
        /// </summary>
        public static SteamAPICall_t PostCallResult(object payload)
        {
            ulong call = s_nextCall++;
            s_pending.Add(new Pending { m_payload = payload, m_call = call, m_runsLeft = 0 });
            return new SteamAPICall_t(call);
        }

        /// <summary>
        /// Adds a Callback's handler for the payload type.
        /// </summary>
        public static void Register(Type payloadType, Action<object> handler)
        {
            List<Action<object>> handlers;
            if (!s_callbacks.TryGetValue(payloadType, out handlers))
            {
                handlers = new List<Action<object>>();
                s_callbacks.Add(payloadType, handlers);
            }
            handlers.Add(handler);
        }

        /// <summary>
        /// Makes handler the receiver of the call's result; a call has at most one receiver.
        /// </summary>
        public static void SetCallResult(ulong call, Action<object, bool> handler)
        {
            s_callResults[call] = handler;
        }

        /// <summary>
        /// Stops the call's result from being delivered.
        /// </summary>
        public static void ClearCallResult(ulong call)
        {
            s_callResults.Remove(call);
        }

        /// <summary>
        /// Delivers what is due; what the handlers post meanwhile waits for the next run. A call
        /// result with no receiver set by then is dropped.
        /// </summary>
        public static void Run()
        {
            List<Pending> due = s_pending.FindAll(p => p.m_runsLeft <= 0);
            s_pending.RemoveAll(p => p.m_runsLeft <= 0);
            foreach (Pending pending in s_pending)
            {
                pending.m_runsLeft--;
            }

            foreach (Pending pending in due)
            {
                try
                {
                    Deliver(pending);
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogError("[Steamworks] exception in a callback: " + e);
                }
            }
        }

        /// <summary>
        /// Forgets every pending callback, Callback and call result receiver (SteamAPI.Shutdown).
        /// </summary>
        public static void Clear()
        {
            s_pending.Clear();
            s_callbacks.Clear();
            s_callResults.Clear();
        }

        private static void Deliver(Pending pending)
        {
            if (pending.m_call != 0)
            {
                Action<object, bool> receiver;
                if (s_callResults.TryGetValue(pending.m_call, out receiver))
                {
                    s_callResults.Remove(pending.m_call);
                    receiver(pending.m_payload, false);
                }
                return;
            }

            List<Action<object>> handlers;
            if (s_callbacks.TryGetValue(pending.m_payload.GetType(), out handlers))
            {
                foreach (Action<object> handler in handlers.ToArray())
                {
                    handler(pending.m_payload);
                }
            }
        }
    }
}
