// Stands in for the engine's UnityEngine.MonoBehaviour (script base: messages by name, Invoke, coroutines).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Base class of the game's scripts: the engine calls their messages by name.</summary>
    public class MonoBehaviour : Behaviour
    {
        /// <summary>A pending Invoke or InvokeRepeating.</summary>
        private sealed class PendingInvoke
        {
            public MonoBehaviour m_owner;
            public string m_methodName;
            public float m_dueTime;
            public float m_repeatRate;
            public int m_frame;
            public bool m_cancelled;
        }

        private static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo[]> s_methodCache = new Dictionary<KeyValuePair<Type, string>, MethodInfo[]>();
        private static readonly List<PendingInvoke> s_invokes = new List<PendingInvoke>();
        private static readonly List<Coroutine> s_coroutines = new List<Coroutine>();

        private bool m_started;

        /// <summary>Kept only (GUILayout is not laid out here).</summary>
        public bool useGUILayout { get; set; } = true;

        /// <summary>Logs the message (as Debug.Log).</summary>
        public static void print(object message)
        {
            Debug.Log(message);
        }

        internal override void OnAwake()
        {
            CallMessage("Awake");
        }

        internal override void OnSwitchedOn()
        {
            CallMessage("OnEnable");
        }

        internal override void OnSwitchedOff()
        {
            CallMessage("OnDisable");
        }

        internal override void OnDeactivated()
        {
            StopAllCoroutines();
        }

        internal override void OnDestroyed()
        {
            CallMessage("OnDestroy");
            StopAllCoroutines();
            CancelInvoke();
        }

        /// <summary>Runs Start once, the first time the behaviour is on before an update.</summary>
        internal void EnsureStarted()
        {
            if (!m_started && IsOn)
            {
                m_started = true;
                CallMessage("Start");
            }
        }

        /// <summary>Runs a per-frame message (after Start) when the behaviour is on.</summary>
        internal void RunFrameMessage(string methodName)
        {
            EnsureStarted();
            if (IsOn)
            {
                CallMessage(methodName);
            }
        }

        /// <summary>The methods named so on the most derived type that declares one (private and base ones included).</summary>
        internal static MethodInfo[] FindMethods(Type type, string methodName)
        {
            KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, methodName);
            MethodInfo[] methods;
            if (s_methodCache.TryGetValue(key, out methods))
            {
                return methods;
            }
            methods = new MethodInfo[0];
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                List<MethodInfo> found = new List<MethodInfo>();
                foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (method.Name == methodName && method.GetParameters().Length <= 1 && !method.ContainsGenericParameters)
                    {
                        found.Add(method);
                    }
                }
                if (found.Count > 0)
                {
                    methods = found.ToArray();
                    break;
                }
            }
            s_methodCache[key] = methods;
            return methods;
        }

        /// <summary>Calls the named message with no argument; false when the script has none.</summary>
        internal bool CallMessage(string methodName)
        {
            MethodInfo[] methods = FindMethods(GetType(), methodName);
            if (methods.Length == 0)
            {
                return false;
            }
            MethodInfo method = Array.Find(methods, m => m.GetParameters().Length == 0) ?? methods[0];
            ParameterInfo[] parameters = method.GetParameters();
            object[] args = parameters.Length == 0 ? null : new[] { DefaultOf(parameters[0].ParameterType) };
            CallMethod(method, args);
            return true;
        }

        /// <summary>Calls the named message with one argument; false when the script has none.</summary>
        internal bool CallMessage(string methodName, object value)
        {
            MethodInfo[] methods = FindMethods(GetType(), methodName);
            if (methods.Length == 0)
            {
                return false;
            }
            MethodInfo method = Array.Find(methods, m => m.GetParameters().Length == 1 && (value == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
                ?? Array.Find(methods, m => m.GetParameters().Length == 1) ?? methods[0];
            CallMethod(method, method.GetParameters().Length == 0 ? null : new[] { value });
            return true;
        }

        private static object DefaultOf(Type type)
        {
            return type.IsValueType ? Activator.CreateInstance(type) : null;
        }

        private void CallMethod(MethodInfo method, object[] args)
        {
            IEnumerator routine;
            try
            {
                routine = method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null) as IEnumerator;
            }
            catch (Exception e)
            {
                Debug.LogException(e, this);
                return;
            }
            if (routine != null)
            {
                StartCoroutine(routine);
            }
        }

        /// <summary>Calls the method time seconds (scaled) from now; never in the current frame.</summary>
        public void Invoke(string methodName, float time)
        {
            s_invokes.Add(new PendingInvoke { m_owner = this, m_methodName = methodName, m_dueTime = Time.time + time, m_repeatRate = -1f, m_frame = Time.frameCount });
        }

        /// <summary>Calls the method after time seconds, then every repeatRate seconds.</summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            s_invokes.Add(new PendingInvoke { m_owner = this, m_methodName = methodName, m_dueTime = Time.time + time, m_repeatRate = Math.Max(0f, repeatRate), m_frame = Time.frameCount });
        }

        /// <summary>Cancels every Invoke of this behaviour.</summary>
        public void CancelInvoke()
        {
            foreach (PendingInvoke invoke in s_invokes)
            {
                if (ReferenceEquals(invoke.m_owner, this))
                {
                    invoke.m_cancelled = true;
                }
            }
        }

        /// <summary>Cancels this behaviour's Invokes of the method.</summary>
        public void CancelInvoke(string methodName)
        {
            foreach (PendingInvoke invoke in s_invokes)
            {
                if (ReferenceEquals(invoke.m_owner, this) && invoke.m_methodName == methodName)
                {
                    invoke.m_cancelled = true;
                }
            }
        }

        /// <summary>True while any Invoke of this behaviour is pending.</summary>
        public bool IsInvoking()
        {
            return s_invokes.Exists(i => ReferenceEquals(i.m_owner, this) && !i.m_cancelled);
        }

        /// <summary>True while an Invoke of the method is pending.</summary>
        public bool IsInvoking(string methodName)
        {
            return s_invokes.Exists(i => ReferenceEquals(i.m_owner, this) && !i.m_cancelled && i.m_methodName == methodName);
        }

        /// <summary>Starts a coroutine: it runs to its first yield at once.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return StartRoutine(routine, null);
        }

        /// <summary>Starts the named coroutine method (with an optional argument).</summary>
        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            MethodInfo[] methods = FindMethods(GetType(), methodName);
            MethodInfo method = Array.Find(methods, m => typeof(IEnumerator).IsAssignableFrom(m.ReturnType));
            if (method == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            object[] args = method.GetParameters().Length == 0 ? null : new[] { value };
            IEnumerator routine;
            try
            {
                routine = (IEnumerator)method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e, this);
                return null;
            }
            return StartRoutine(routine, methodName);
        }

        private Coroutine StartRoutine(IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                return null;
            }
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine(this, routine, methodName);
            s_coroutines.Add(coroutine);
            coroutine.Advance();
            return coroutine;
        }

        /// <summary>Stops the coroutines started by this method name.</summary>
        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine coroutine in s_coroutines)
            {
                if (ReferenceEquals(coroutine.m_owner, this) && coroutine.m_methodName == methodName)
                {
                    coroutine.Stop();
                }
            }
        }

        /// <summary>Stops the coroutine running this enumerator.</summary>
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine coroutine in s_coroutines)
            {
                if (ReferenceEquals(coroutine.m_owner, this) && coroutine.m_routine == routine)
                {
                    coroutine.Stop();
                }
            }
        }

        /// <summary>Stops the coroutine.</summary>
        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && ReferenceEquals(routine.m_owner, this))
            {
                routine.Stop();
            }
        }

        /// <summary>Stops every coroutine of this behaviour.</summary>
        public void StopAllCoroutines()
        {
            foreach (Coroutine coroutine in s_coroutines)
            {
                if (ReferenceEquals(coroutine.m_owner, this))
                {
                    coroutine.Stop();
                }
            }
        }

        /// <summary>Runs the Invokes that are due (scaled time, not those made this frame); drops those of destroyed behaviours.</summary>
        internal static void RunDueInvokes()
        {
            foreach (PendingInvoke invoke in s_invokes.ToArray())
            {
                if (invoke.m_cancelled || IsNull(invoke.m_owner))
                {
                    invoke.m_cancelled = true;
                    continue;
                }
                if (Time.time < invoke.m_dueTime || Time.frameCount <= invoke.m_frame)
                {
                    continue;
                }
                if (invoke.m_repeatRate < 0f)
                {
                    invoke.m_cancelled = true;
                }
                else
                {
                    invoke.m_dueTime = invoke.m_repeatRate > 0f ? invoke.m_dueTime + invoke.m_repeatRate : Time.time;
                    invoke.m_frame = Time.frameCount;
                }
                if (!invoke.m_owner.CallMessage(invoke.m_methodName))
                {
                    Debug.LogError("Trying to Invoke method: " + invoke.m_owner.GetType().Name + "." + invoke.m_methodName + " couldn't be called.");
                    invoke.m_cancelled = true;
                }
            }
            s_invokes.RemoveAll(i => i.m_cancelled);
        }

        /// <summary>Resumes the coroutines whose wait is over (the end-of-frame ones in their own pass).</summary>
        internal static void RunCoroutines(bool endOfFrame)
        {
            if (endOfFrame)
            {
                Coroutine.BeginEndOfFramePass();
            }
            foreach (Coroutine coroutine in s_coroutines.ToArray())
            {
                if (!coroutine.m_done && (IsNull(coroutine.m_owner) || !coroutine.m_owner.gameObject.activeInHierarchy))
                {
                    coroutine.Stop();
                }
                if (coroutine.IsReady(endOfFrame))
                {
                    coroutine.Advance();
                }
            }
            s_coroutines.RemoveAll(c => c.m_done);
        }

        /// <summary>Forgets every Invoke, coroutine and cached method (host reset).</summary>
        internal static void ResetAll()
        {
            s_invokes.Clear();
            s_coroutines.Clear();
            s_methodCache.Clear();
        }
    }
}
