// Stands in for the engine's UnityEngine.GameObject (an object in a scene: components, tag, layer, activation, messages).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>An object in the scene: a Transform plus other components, active or not.</summary>
    public sealed class GameObject : Object
    {
        private readonly List<Component> m_components = new List<Component>();
        private readonly Transform m_transform;
        private bool m_activeSelf = true;
        private string m_tag = "Untagged";
        internal bool m_keepOnLoad;
        internal bool m_isPrefab;

        /// <summary>A new active GameObject named "New Game Object".</summary>
        public GameObject() : this("New Game Object")
        {
        }

        /// <summary>A new active GameObject with the name.</summary>
        public GameObject(string name)
        {
            this.name = name;
            m_transform = new Transform();
            m_transform.Attach(this);
            m_components.Add(m_transform);
            EngineHost.Register(this);
        }

        /// <summary>A new active GameObject with the name and the components added.</summary>
        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        internal List<Component> ComponentList
        {
            get { return m_components; }
        }

        /// <summary>The object's Transform.</summary>
        public Transform transform
        {
            get { return m_transform; }
        }

        /// <summary>This object (as a component's gameObject would be).</summary>
        public GameObject gameObject
        {
            get { return this; }
        }

        /// <summary>The tag; "Untagged" by default.</summary>
        public string tag
        {
            get { return m_tag; }
            set { m_tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        }

        /// <summary>The layer (0..31).</summary>
        public int layer { get; set; }

        /// <summary>The object's own active flag.</summary>
        public bool activeSelf
        {
            get { return m_activeSelf; }
        }

        /// <summary>Active itself and all its parents, and in the scene (a prefab asset is not).</summary>
        public bool activeInHierarchy
        {
            get { return !m_destroyed && IsActiveInTree && !m_transform.root.gameObject.m_isPrefab; }
        }

        /// <summary>Active itself and all its parents (prefab assets included).</summary>
        internal bool IsActiveInTree
        {
            get
            {
                for (Transform t = m_transform; t != null; t = t.parent)
                {
                    if (!t.gameObject.m_activeSelf)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>Old API: activeInHierarchy to read, SetActive to write.</summary>
        public bool active
        {
            get { return activeInHierarchy; }
            set { SetActive(value); }
        }

        /// <summary>Activates or deactivates the object: Awake/OnEnable or OnDisable as its hierarchy changes.</summary>
        public void SetActive(bool value)
        {
            if (m_activeSelf == value || m_destroyed)
            {
                return;
            }
            m_activeSelf = value;
            RefreshHierarchy();
        }

        internal void SetActiveSilently(bool value)
        {
            m_activeSelf = value;
        }

        /// <summary>True when the tag is the given one.</summary>
        public bool CompareTag(string tag)
        {
            return m_tag == tag;
        }

        /// <summary>Brings every component of this object and its children in line with their activation.</summary>
        internal void RefreshHierarchy()
        {
            if (EngineHost.IsLifecycleDeferred)
            {
                return;
            }
            RefreshSelf();
            for (int i = 0; i < m_transform.childCount; i++)
            {
                m_transform.GetChild(i).gameObject.RefreshHierarchy();
            }
        }

        /// <summary>Wakes the hierarchy after a deferred build (Instantiate, a scene builder).</summary>
        internal void WakeHierarchy()
        {
            RefreshHierarchy();
        }

        private void RefreshSelf()
        {
            bool active = activeInHierarchy;
            foreach (Component component in m_components.ToArray())
            {
                if (component.m_destroyed || m_destroyed)
                {
                    continue;
                }
                Behaviour behaviour = component as Behaviour;
                if (behaviour != null)
                {
                    behaviour.RefreshState(active);
                }
            }
        }

        /// <summary>Adds a component without lifecycle messages (for cloning).</summary>
        internal Component AttachComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type, true);
            component.Attach(this);
            m_components.Add(component);
            return component;
        }

        /// <summary>Adds a component of the type (and those it requires); it wakes at once when the object is active.</summary>
        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type required in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                {
                    if (required != null && !required.IsAbstract && required != typeof(Collider) && GetComponent(required) == null)
                    {
                        AddComponent(required);
                    }
                }
            }
            Component component = AttachComponent(componentType);
            Behaviour behaviour = component as Behaviour;
            if (behaviour != null && !EngineHost.IsLifecycleDeferred)
            {
                behaviour.RefreshState(activeInHierarchy);
            }
            return component;
        }

        /// <summary>Adds a component of type T.</summary>
        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>Adds a component by its class name.</summary>
        public Component AddComponent(string className)
        {
            Type type = EngineHost.FindType(className);
            if (type == null || !typeof(Component).IsAssignableFrom(type))
            {
                Debug.LogError("AddComponent: no class named " + className);
                return null;
            }
            return AddComponent(type);
        }

        /// <summary>Removes a component: OnDisable, OnDestroy, then it is gone.</summary>
        internal void RemoveComponent(Component component)
        {
            if (!m_components.Contains(component))
            {
                return;
            }
            Behaviour behaviour = component as Behaviour;
            if (behaviour != null)
            {
                behaviour.RefreshState(false);
                behaviour.NotifyDestroyed();
            }
            m_components.Remove(component);
            component.m_destroyed = true;
        }

        /// <summary>Destroys this object, its children and all their components.</summary>
        internal void DestroyHierarchy()
        {
            if (m_destroyed)
            {
                return;
            }
            foreach (Component component in m_components.ToArray())
            {
                Behaviour behaviour = component as Behaviour;
                if (behaviour != null)
                {
                    behaviour.RefreshState(false);
                }
            }
            while (m_transform.childCount > 0)
            {
                Transform child = m_transform.GetChild(m_transform.childCount - 1);
                child.gameObject.DestroyHierarchy();
                child.DetachFromParent();
            }
            foreach (Component component in m_components.ToArray())
            {
                Behaviour behaviour = component as Behaviour;
                if (behaviour != null)
                {
                    behaviour.NotifyDestroyed();
                }
            }
            foreach (Component component in m_components)
            {
                component.m_destroyed = true;
            }
            m_transform.DetachFromParent();
            m_destroyed = true;
            EngineHost.Unregister(this);
        }

        /// <summary>The first component of the type (subclasses and interfaces match), or null.</summary>
        public Component GetComponent(Type type)
        {
            foreach (Component component in m_components)
            {
                if (type.IsInstanceOfType(component) && !component.m_destroyed)
                {
                    return component;
                }
            }
            return null;
        }

        /// <summary>The first component of type T, or null.</summary>
        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        /// <summary>The first component whose class (or a base class) has the name, or null.</summary>
        public Component GetComponent(string type)
        {
            foreach (Component component in m_components)
            {
                for (Type t = component.GetType(); t != null; t = t.BaseType)
                {
                    if (t.Name == type)
                    {
                        return component;
                    }
                }
            }
            return null;
        }

        /// <summary>Every component of the type on this object.</summary>
        public Component[] GetComponents(Type type)
        {
            List<Component> found = new List<Component>();
            CollectComponents(type, found);
            return found.ToArray();
        }

        /// <summary>Every component of type T on this object.</summary>
        public T[] GetComponents<T>()
        {
            List<Component> found = new List<Component>();
            CollectComponents(typeof(T), found);
            return found.ConvertAll(c => (T)(object)c).ToArray();
        }

        private void CollectComponents(Type type, List<Component> found)
        {
            foreach (Component component in m_components)
            {
                if (type.IsInstanceOfType(component) && !component.m_destroyed)
                {
                    found.Add(component);
                }
            }
        }

        private void CollectInChildren(Type type, bool includeInactive, List<Component> found)
        {
            if (!includeInactive && !IsActiveInTree)
            {
                return;
            }
            CollectComponents(type, found);
            for (int i = 0; i < m_transform.childCount; i++)
            {
                m_transform.GetChild(i).gameObject.CollectInChildren(type, includeInactive, found);
            }
        }

        /// <summary>The first component of the type on this object or its children (active ones only).</summary>
        public Component GetComponentInChildren(Type type)
        {
            return GetComponentInChildren(type, false);
        }

        /// <summary>The first component of the type on this object or its children.</summary>
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            List<Component> found = new List<Component>();
            CollectInChildren(type, includeInactive, found);
            return found.Count > 0 ? found[0] : null;
        }

        /// <summary>The first component of type T on this object or its active children.</summary>
        public T GetComponentInChildren<T>()
        {
            return (T)(object)GetComponentInChildren(typeof(T), false);
        }

        /// <summary>The first component of type T on this object or its children.</summary>
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        /// <summary>Every component of the type on this object and its children.</summary>
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            List<Component> found = new List<Component>();
            CollectInChildren(type, includeInactive, found);
            return found.ToArray();
        }

        /// <summary>Every component of type T on this object and its active children.</summary>
        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        /// <summary>Every component of type T on this object and its children.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<Component> found = new List<Component>();
            CollectInChildren(typeof(T), includeInactive, found);
            return found.ConvertAll(c => (T)(object)c).ToArray();
        }

        /// <summary>The first component of the type on this object or its parents.</summary>
        public Component GetComponentInParent(Type type)
        {
            for (Transform t = m_transform; t != null; t = t.parent)
            {
                Component component = t.gameObject.GetComponent(type);
                if (component != null)
                {
                    return component;
                }
            }
            return null;
        }

        /// <summary>The first component of type T on this object or its parents.</summary>
        public T GetComponentInParent<T>()
        {
            return (T)(object)GetComponentInParent(typeof(T));
        }

        /// <summary>Every component of type T on this object and its parents.</summary>
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            for (Transform t = m_transform; t != null; t = t.parent)
            {
                if (includeInactive || t.gameObject.activeInHierarchy)
                {
                    found.AddRange(t.gameObject.GetComponents<T>());
                }
            }
            return found.ToArray();
        }

        /// <summary>Calls the named method on every MonoBehaviour of this object.</summary>
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = Deliver(methodName, value, value != null);
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        /// <summary>SendMessage with no argument.</summary>
        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        /// <summary>Calls the named method on this object and all its children.</summary>
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            List<GameObject> targets = new List<GameObject>();
            CollectHierarchy(targets);
            bool received = false;
            foreach (GameObject target in targets)
            {
                received |= target.Deliver(methodName, parameter, parameter != null);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
            }
        }

        /// <summary>BroadcastMessage with no argument.</summary>
        public void BroadcastMessage(string methodName, SendMessageOptions options)
        {
            BroadcastMessage(methodName, null, options);
        }

        /// <summary>Calls the named method on this object and all its parents.</summary>
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            for (Transform t = m_transform; t != null; t = t.parent)
            {
                received |= t.gameObject.Deliver(methodName, value, value != null);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessageUpwards " + methodName + " has no receiver!");
            }
        }

        /// <summary>SendMessageUpwards with no argument.</summary>
        public void SendMessageUpwards(string methodName, SendMessageOptions options)
        {
            SendMessageUpwards(methodName, null, options);
        }

        private void CollectHierarchy(List<GameObject> targets)
        {
            targets.Add(this);
            for (int i = 0; i < m_transform.childCount; i++)
            {
                m_transform.GetChild(i).gameObject.CollectHierarchy(targets);
            }
        }

        /// <summary>Calls the message on each MonoBehaviour (enabled or not) of this active object; true when one had it.</summary>
        internal bool Deliver(string methodName, object value, bool hasValue)
        {
            if (!activeInHierarchy)
            {
                return false;
            }
            bool received = false;
            foreach (Component component in m_components.ToArray())
            {
                MonoBehaviour behaviour = component as MonoBehaviour;
                if (behaviour != null && !behaviour.m_destroyed)
                {
                    received |= hasValue ? behaviour.CallMessage(methodName, value) : behaviour.CallMessage(methodName);
                }
            }
            return received;
        }

        /// <summary>The first active object with the name; "a/b" walks down from the root a.</summary>
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            string[] parts = name.TrimStart('/').Split('/');
            foreach (GameObject go in EngineHost.AllObjects())
            {
                if (go.name != parts[parts.Length - 1] || !go.activeInHierarchy)
                {
                    continue;
                }
                Transform t = go.transform;
                bool matches = true;
                for (int i = parts.Length - 2; i >= 0 && matches; i--)
                {
                    t = t.parent;
                    matches = t != null && t.name == parts[i];
                }
                if (matches && (!name.StartsWith("/", StringComparison.Ordinal) || t.parent == null))
                {
                    return go;
                }
            }
            return null;
        }

        /// <summary>The first active object with the tag, or null.</summary>
        public static GameObject FindWithTag(string tag)
        {
            foreach (GameObject go in EngineHost.AllObjects())
            {
                if (go.m_tag == tag && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        /// <summary>The first active object with the tag, or null.</summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            return FindWithTag(tag);
        }

        /// <summary>Every active object with the tag.</summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject go in EngineHost.AllObjects())
            {
                if (go.m_tag == tag && go.activeInHierarchy)
                {
                    found.Add(go);
                }
            }
            return found.ToArray();
        }
    }
}
