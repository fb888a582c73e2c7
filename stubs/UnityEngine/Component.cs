// Stands in for the engine's UnityEngine.Component (a part of a GameObject; forwards to it).
using System;

namespace UnityEngine
{
    /// <summary>A part of a GameObject; most calls forward to the GameObject.</summary>
    public class Component : Object
    {
        private GameObject m_gameObject;

        internal void Attach(GameObject owner)
        {
            m_gameObject = owner;
        }

        /// <summary>The GameObject this component is on.</summary>
        public GameObject gameObject
        {
            get { return m_gameObject; }
        }

        /// <summary>The GameObject's Transform.</summary>
        public Transform transform
        {
            get { return m_gameObject != null ? m_gameObject.transform : null; }
        }

        /// <summary>Old API: the GameObject's active state.</summary>
        [Obsolete("Use gameObject.activeInHierarchy and gameObject.SetActive.")]
        public bool active
        {
            get { return m_gameObject.active; }
            set { m_gameObject.active = value; }
        }

        /// <summary>Old API: the first Collider on the GameObject, or null.</summary>
        public Collider collider
        {
            get { return m_gameObject.GetComponent<Collider>(); }
        }

        /// <summary>The GameObject's name.</summary>
        public override string name
        {
            get { return m_gameObject != null ? m_gameObject.name : base.name; }
            set
            {
                if (m_gameObject != null)
                {
                    m_gameObject.name = value;
                }
                else
                {
                    base.name = value;
                }
            }
        }

        /// <summary>The GameObject's tag.</summary>
        public string tag
        {
            get { return m_gameObject.tag; }
            set { m_gameObject.tag = value; }
        }

        /// <summary>True when the GameObject has the tag.</summary>
        public bool CompareTag(string tag)
        {
            return m_gameObject.CompareTag(tag);
        }

        /// <summary>The first component of the type on the GameObject, or null.</summary>
        public Component GetComponent(Type type)
        {
            return m_gameObject.GetComponent(type);
        }

        /// <summary>The first component of type T on the GameObject, or null.</summary>
        public T GetComponent<T>()
        {
            return m_gameObject.GetComponent<T>();
        }

        /// <summary>The first component with the class name on the GameObject, or null.</summary>
        public Component GetComponent(string type)
        {
            return m_gameObject.GetComponent(type);
        }

        /// <summary>Every component of the type on the GameObject.</summary>
        public Component[] GetComponents(Type type)
        {
            return m_gameObject.GetComponents(type);
        }

        /// <summary>Every component of type T on the GameObject.</summary>
        public T[] GetComponents<T>()
        {
            return m_gameObject.GetComponents<T>();
        }

        /// <summary>The first component of the type on the GameObject or its active children.</summary>
        public Component GetComponentInChildren(Type type)
        {
            return m_gameObject.GetComponentInChildren(type);
        }

        /// <summary>The first component of type T on the GameObject or its active children.</summary>
        public T GetComponentInChildren<T>()
        {
            return m_gameObject.GetComponentInChildren<T>();
        }

        /// <summary>The first component of type T on the GameObject or its children.</summary>
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return m_gameObject.GetComponentInChildren<T>(includeInactive);
        }

        /// <summary>Every component of the type on the GameObject and its children.</summary>
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            return m_gameObject.GetComponentsInChildren(type, includeInactive);
        }

        /// <summary>Every component of type T on the GameObject and its active children.</summary>
        public T[] GetComponentsInChildren<T>()
        {
            return m_gameObject.GetComponentsInChildren<T>();
        }

        /// <summary>Every component of type T on the GameObject and its children.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return m_gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        /// <summary>The first component of the type on the GameObject or its parents.</summary>
        public Component GetComponentInParent(Type type)
        {
            return m_gameObject.GetComponentInParent(type);
        }

        /// <summary>The first component of type T on the GameObject or its parents.</summary>
        public T GetComponentInParent<T>()
        {
            return m_gameObject.GetComponentInParent<T>();
        }

        /// <summary>Every component of type T on the GameObject and its parents.</summary>
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            return m_gameObject.GetComponentsInParent<T>(includeInactive);
        }

        /// <summary>Calls the named method on every MonoBehaviour of the GameObject.</summary>
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            m_gameObject.SendMessage(methodName, value, options);
        }

        /// <summary>SendMessage with no argument.</summary>
        public void SendMessage(string methodName, SendMessageOptions options)
        {
            m_gameObject.SendMessage(methodName, null, options);
        }

        /// <summary>Calls the named method on the GameObject and all its children.</summary>
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            m_gameObject.BroadcastMessage(methodName, parameter, options);
        }

        /// <summary>BroadcastMessage with no argument.</summary>
        public void BroadcastMessage(string methodName, SendMessageOptions options)
        {
            m_gameObject.BroadcastMessage(methodName, null, options);
        }

        /// <summary>Calls the named method on the GameObject and all its parents.</summary>
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            m_gameObject.SendMessageUpwards(methodName, value, options);
        }

        /// <summary>SendMessageUpwards with no argument.</summary>
        public void SendMessageUpwards(string methodName, SendMessageOptions options)
        {
            m_gameObject.SendMessageUpwards(methodName, null, options);
        }
    }
}
