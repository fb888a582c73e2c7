// Stands in for the engine's UnityEngine.Behaviour (a component that can be enabled and disabled).

namespace UnityEngine
{
    /// <summary>A component that can be switched on and off; tracks Awake and the OnEnable/OnDisable state.</summary>
    public class Behaviour : Component
    {
        private bool m_enabled = true;
        private bool m_isOn;
        internal bool m_awoken;

        /// <summary>Enabled behaviours are updated; switching sends OnEnable/OnDisable while the object is active.</summary>
        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value)
                {
                    return;
                }
                m_enabled = value;
                if (gameObject != null && !EngineHost.IsLifecycleDeferred)
                {
                    RefreshState(gameObject.activeInHierarchy);
                }
            }
        }

        /// <summary>Enabled and on an active object.</summary>
        public bool isActiveAndEnabled
        {
            get { return m_enabled && gameObject != null && gameObject.activeInHierarchy; }
        }

        /// <summary>True between OnEnable and OnDisable.</summary>
        internal bool IsOn
        {
            get { return m_isOn && !m_destroyed; }
        }

        internal void SetEnabledSilently(bool value)
        {
            m_enabled = value;
        }

        /// <summary>Runs Awake the first time the object is active, then OnEnable/OnDisable as the state changes.</summary>
        internal void RefreshState(bool active)
        {
            if (m_destroyed)
            {
                return;
            }
            if (active && !m_awoken)
            {
                m_awoken = true;
                OnAwake();
                active = !m_destroyed && gameObject.activeInHierarchy;
            }
            bool on = active && m_enabled;
            if (on != m_isOn)
            {
                m_isOn = on;
                if (on)
                {
                    OnSwitchedOn();
                }
                else
                {
                    OnSwitchedOff();
                }
            }
            if (!active)
            {
                OnDeactivated();
            }
        }

        /// <summary>Sends OnDestroy when the behaviour had woken.</summary>
        internal void NotifyDestroyed()
        {
            if (m_awoken)
            {
                OnDestroyed();
            }
        }

        internal virtual void OnAwake()
        {
        }

        internal virtual void OnSwitchedOn()
        {
        }

        internal virtual void OnSwitchedOff()
        {
        }

        internal virtual void OnDeactivated()
        {
        }

        internal virtual void OnDestroyed()
        {
        }
    }
}
