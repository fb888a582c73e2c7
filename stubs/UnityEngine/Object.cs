// Stands in for the engine's UnityEngine.Object (base of every engine object: name, Destroy, Instantiate, Find).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Base class of every object the engine knows; a destroyed one compares equal to null.</summary>
    public class Object
    {
        private static int s_nextInstanceId = 1;

        private readonly int m_instanceId;
        private string m_name = "";
        internal bool m_destroyed;

        /// <summary>Makes an object with a fresh instance id.</summary>
        public Object()
        {
            m_instanceId = s_nextInstanceId++;
        }

        /// <summary>The object's name (a component shares its GameObject's name).</summary>
        public virtual string name
        {
            get { return m_name; }
            set { m_name = value ?? ""; }
        }

        /// <summary>Editor and save flags; kept only.</summary>
        public HideFlags hideFlags { get; set; }

        /// <summary>The object's unique id.</summary>
        public int GetInstanceID()
        {
            return m_instanceId;
        }

        /// <summary>True when the reference is null or the object has been destroyed.</summary>
        internal static bool IsNull(Object obj)
        {
            return ReferenceEquals(obj, null) || obj.m_destroyed;
        }

        /// <summary>Equal when both are the same live object, or both null/destroyed.</summary>
        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x);
            bool yNull = IsNull(y);
            if (xNull || yNull)
            {
                return xNull && yNull;
            }
            return ReferenceEquals(x, y);
        }

        /// <summary>Negation of ==.</summary>
        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        /// <summary>A live object is true; null or destroyed is false.</summary>
        public static implicit operator bool(Object exists)
        {
            return !IsNull(exists);
        }

        /// <summary>Same rule as ==.</summary>
        public override bool Equals(object other)
        {
            if (other == null)
            {
                return m_destroyed;
            }
            Object otherObject = other as Object;
            return !ReferenceEquals(otherObject, null) && this == otherObject;
        }

        /// <summary>The instance id.</summary>
        public override int GetHashCode()
        {
            return m_instanceId;
        }

        /// <summary>The name and the type.</summary>
        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        /// <summary>Destroys the object at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        /// <summary>Destroys the object t seconds (scaled time) from now, at the end of that frame.</summary>
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj))
            {
                return;
            }
            EngineHost.ScheduleDestroy(obj, Time.time + Math.Max(0f, t));
        }

        /// <summary>Old name of Destroy.</summary>
        public static void DestroyObject(Object obj, float t = 0f)
        {
            Destroy(obj, t);
        }

        /// <summary>Destroys the object at once.</summary>
        public static void DestroyImmediate(Object obj)
        {
            DestroyNow(obj);
        }

        /// <summary>Destroys the object at once (the asset flag is ignored).</summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            DestroyNow(obj);
        }

        /// <summary>Destroys now: a GameObject with its children and components, a component alone.</summary>
        internal static void DestroyNow(Object obj)
        {
            if (IsNull(obj))
            {
                return;
            }
            GameObject go = obj as GameObject;
            if (go != null)
            {
                go.DestroyHierarchy();
                return;
            }
            Component component = obj as Component;
            if (component != null)
            {
                if (component is Transform)
                {
                    component.gameObject.DestroyHierarchy();
                    return;
                }
                component.gameObject.RemoveComponent(component);
                return;
            }
            obj.m_destroyed = true;
        }

        /// <summary>Keeps the object (a component: its root GameObject) when a new level loads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            if (IsNull(target))
            {
                return;
            }
            GameObject go = target as GameObject;
            Component component = target as Component;
            if (component != null)
            {
                go = component.gameObject;
            }
            if (go != null)
            {
                EngineHost.KeepOnLoad(go.transform.root.gameObject);
            }
        }

        /// <summary>The first active object of the type (subclasses match), or null.</summary>
        public static Object FindObjectOfType(Type type)
        {
            foreach (Object obj in EngineHost.FindObjects(type))
            {
                return obj;
            }
            return null;
        }

        /// <summary>The first active object of T (subclasses match), or null.</summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        /// <summary>Every active object of the type (subclasses match).</summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = EngineHost.FindObjects(type);
            Array result = Array.CreateInstance(typeof(Object).IsAssignableFrom(type) ? type : typeof(Object), found.Count);
            for (int i = 0; i < found.Count; i++)
            {
                result.SetValue(found[i], i);
            }
            return (Object[])result;
        }

        /// <summary>Every active object of T (subclasses match).</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return EngineHost.FindObjects(typeof(T)).ConvertAll(o => (T)o).ToArray();
        }

        /// <summary>Clones the object (a GameObject or a component: its whole hierarchy) and wakes the clone.</summary>
        public static Object Instantiate(Object original)
        {
            if (IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject sourceGo = original as GameObject;
            Component sourceComponent = original as Component;
            if (sourceComponent != null)
            {
                sourceGo = sourceComponent.gameObject;
            }
            if (sourceGo == null)
            {
                Object copy = (Object)original.MemberwiseCloneObject();
                copy.m_name = original.name + "(Clone)";
                return copy;
            }
            return InstantiateHierarchy(sourceGo, sourceComponent, sourceGo.transform.position, sourceGo.transform.rotation);
        }

        /// <summary>Clones the object and places the clone's root at position with rotation.</summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            if (IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject sourceGo = original as GameObject;
            Component sourceComponent = original as Component;
            if (sourceComponent != null)
            {
                sourceGo = sourceComponent.gameObject;
            }
            if (sourceGo == null)
            {
                return Instantiate(original);
            }
            return InstantiateHierarchy(sourceGo, sourceComponent, position, rotation);
        }

        /// <summary>Typed Instantiate.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        private object MemberwiseCloneObject()
        {
            Object copy = (Object)MemberwiseClone();
            typeof(Object).GetField("m_instanceId", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(copy, s_nextInstanceId++);
            return copy;
        }

        private static Object InstantiateHierarchy(GameObject sourceGo, Component sourceComponent, Vector3 position, Quaternion rotation)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject clone;
            using (EngineHost.DeferLifecycle())
            {
                clone = CloneGameObject(sourceGo, null, map, pairs);
                clone.name = sourceGo.name + "(Clone)";
                clone.transform.position = position;
                clone.transform.rotation = rotation;
                foreach (KeyValuePair<Component, Component> pair in pairs)
                {
                    CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map, 0);
                }
            }
            clone.WakeHierarchy();
            if (sourceComponent != null)
            {
                return map[sourceComponent];
            }
            return clone;
        }

        private static GameObject CloneGameObject(GameObject source, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject clone = new GameObject(source.name);
            clone.tag = source.tag;
            clone.layer = source.layer;
            clone.SetActiveSilently(source.activeSelf);
            map[source] = clone;
            Transform sourceTransform = source.transform;
            Transform cloneTransform = clone.transform;
            map[sourceTransform] = cloneTransform;
            if (parent != null)
            {
                cloneTransform.SetParentLocal(parent);
            }
            cloneTransform.localPosition = sourceTransform.localPosition;
            cloneTransform.localRotation = sourceTransform.localRotation;
            cloneTransform.localScale = sourceTransform.localScale;
            foreach (Component component in source.ComponentList)
            {
                if (component is Transform)
                {
                    continue;
                }
                Component copy = clone.AttachComponent(component.GetType());
                Behaviour behaviour = component as Behaviour;
                if (behaviour != null)
                {
                    ((Behaviour)copy).SetEnabledSilently(behaviour.enabled);
                }
                map[component] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(component, copy));
            }
            for (int i = 0; i < sourceTransform.childCount; i++)
            {
                CloneGameObject(sourceTransform.GetChild(i).gameObject, cloneTransform, map, pairs);
            }
            return clone;
        }

        /// <summary>True for the fields the engine would serialise, and so copy into a clone.</summary>
        internal static bool IsSerializedField(FieldInfo field)
        {
            return IsSerializedField(field, false);
        }

        /// <summary>Serialised fields: public or [SerializeField] ones (any visibility for the engine's own components).</summary>
        private static bool IsSerializedField(FieldInfo field, bool anyVisibility)
        {
            if (field.IsStatic || field.IsInitOnly || field.IsLiteral || field.IsDefined(typeof(NonSerializedAttribute), false))
            {
                return false;
            }
            if (!anyVisibility && !field.IsPublic && field.GetCustomAttribute<SerializeField>() == null)
            {
                return false;
            }
            Type type = field.FieldType;
            if (typeof(Delegate).IsAssignableFrom(type))
            {
                return false;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() != typeof(List<>))
            {
                return false;
            }
            return true;
        }

        /// <summary>Serialised fields of the type and its bases up to (not including) the engine's object classes; all fields of the engine's own components (their properties are serialised).</summary>
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object) && !IsEngineBase(t); t = t.BaseType)
            {
                bool engineType = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (IsSerializedField(field, engineType))
                    {
                        yield return field;
                    }
                }
            }
        }

        private static bool IsEngineBase(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
                || t == typeof(ScriptableObject) || t == typeof(GameObject) || t == typeof(Transform);
        }

        private static void CopyFields(object source, object target, Type type, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo field in SerializedFields(type))
            {
                field.SetValue(target, CopyValue(field.GetValue(source), field.FieldType, map, depth));
            }
        }

        /// <summary>A value for the clone: inner references remapped, arrays/lists and serialisable classes copied.</summary>
        private static object CopyValue(object value, Type declared, Dictionary<Object, Object> map, int depth)
        {
            if (value == null)
            {
                return null;
            }
            Object engineObject = value as Object;
            if (!ReferenceEquals(engineObject, null))
            {
                Object mapped;
                return map.TryGetValue(engineObject, out mapped) ? mapped : value;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || depth > 7)
            {
                return value;
            }
            Array array = value as Array;
            if (array != null)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), type.GetElementType(), map, depth + 1), i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                Type elementType = type.GetGenericArguments()[0];
                foreach (object item in (IList)value)
                {
                    list.Add(CopyValue(item, elementType, map, depth + 1));
                }
                return list;
            }
            if (IsUserSerializable(type))
            {
                object copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    object fieldValue = field.GetValue(value);
                    field.SetValue(copy, IsSerializedField(field) ? CopyValue(fieldValue, field.FieldType, map, depth + 1) : fieldValue);
                }
                return copy;
            }
            return value;
        }

        /// <summary>A [Serializable] class or struct of the game or the engine (not of the .NET library).</summary>
        internal static bool IsUserSerializable(Type type)
        {
            return type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly
                && (type.Namespace == null || !type.Namespace.StartsWith("System", StringComparison.Ordinal));
        }
    }
}
