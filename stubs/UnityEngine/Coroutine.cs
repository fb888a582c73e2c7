// Stands in for the engine's coroutine types: Coroutine, YieldInstruction, WaitForSeconds, WaitForEndOfFrame, WaitForFixedUpdate.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Base of what a coroutine can yield to wait.</summary>
    public class YieldInstruction
    {
    }

    /// <summary>Waits the given seconds of scaled time.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;

        /// <summary>Waits seconds of scaled time.</summary>
        public WaitForSeconds(float seconds)
        {
            m_seconds = seconds;
        }
    }

    /// <summary>Waits until the end of the frame, after LateUpdate and OnGUI.</summary>
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>Waits until the next fixed step (here: the next frame's coroutine pass).</summary>
    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    /// <summary>A running coroutine: an enumerator stepped by the frame loop; can be yielded to wait for it.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        private static int s_endOfFramePass;

        internal readonly MonoBehaviour m_owner;
        internal readonly IEnumerator m_routine;
        internal readonly string m_methodName;
        internal bool m_done;

        private readonly List<Coroutine> m_waiters = new List<Coroutine>();
        private int m_yieldFrame;
        private float m_resumeTime;
        private bool m_endOfFrame;
        private int m_yieldPass;
        private Coroutine m_waitFor;
        private AsyncOperation m_waitOperation;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            m_owner = owner;
            m_routine = routine;
            m_methodName = methodName;
        }

        internal static void BeginEndOfFramePass()
        {
            s_endOfFramePass++;
        }

        /// <summary>True when its wait is over in this pass (normal or end of frame).</summary>
        internal bool IsReady(bool endOfFramePass)
        {
            if (m_done)
            {
                return false;
            }
            if (m_endOfFrame)
            {
                return endOfFramePass && m_yieldPass < s_endOfFramePass;
            }
            if (endOfFramePass || Time.frameCount <= m_yieldFrame || Time.time < m_resumeTime)
            {
                return false;
            }
            if (m_waitFor != null && !m_waitFor.m_done)
            {
                return false;
            }
            return m_waitOperation == null || m_waitOperation.isDone;
        }

        /// <summary>Stops it; coroutines waiting for it go on.</summary>
        internal void Stop()
        {
            if (m_done)
            {
                return;
            }
            m_done = true;
            foreach (Coroutine waiter in m_waiters.ToArray())
            {
                if (!waiter.m_done && !Object.IsNull(waiter.m_owner) && waiter.m_owner.gameObject.activeInHierarchy && waiter.m_yieldFrame < Time.frameCount)
                {
                    waiter.Advance();
                }
            }
            m_waiters.Clear();
        }

        /// <summary>Runs the enumerator to its next yield and reads what it waits for.</summary>
        internal void Advance()
        {
            m_endOfFrame = false;
            m_resumeTime = 0f;
            m_waitFor = null;
            m_waitOperation = null;
            bool more;
            try
            {
                more = m_routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e, m_owner);
                more = false;
            }
            if (!more)
            {
                Stop();
                return;
            }
            m_yieldFrame = Time.frameCount;
            object current = m_routine.Current;
            if (current is WaitForSeconds)
            {
                m_resumeTime = Time.time + ((WaitForSeconds)current).m_seconds;
            }
            else if (current is WaitForEndOfFrame)
            {
                m_endOfFrame = true;
                m_yieldPass = s_endOfFramePass;
            }
            else if (current is Coroutine)
            {
                WaitFor((Coroutine)current);
            }
            else if (current is IEnumerator)
            {
                WaitFor(m_owner.StartCoroutine((IEnumerator)current));
            }
            else if (current is AsyncOperation)
            {
                m_waitOperation = (AsyncOperation)current;
            }
        }

        private void WaitFor(Coroutine other)
        {
            m_waitFor = other;
            if (other != null && !other.m_done)
            {
                other.m_waiters.Add(this);
            }
        }
    }
}
