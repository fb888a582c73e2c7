// Stands in for the engine's UnityEngine.ScriptableObject (data assets: created in code or loaded by Resources).
using System;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>A data asset not attached to a GameObject.</summary>
    public class ScriptableObject : Object
    {
        /// <summary>Makes an instance of the type (its constructor runs), then sends Awake and OnEnable.</summary>
        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject instance = Construct(type);
            instance.SendLifecycle("Awake");
            instance.SendLifecycle("OnEnable");
            return instance;
        }

        /// <summary>Makes an instance of T (its constructor runs), then sends Awake and OnEnable.</summary>
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        /// <summary>Makes an instance of the type with its constructor only.</summary>
        internal static ScriptableObject Construct(Type type)
        {
            ScriptableObject instance = (ScriptableObject)Activator.CreateInstance(type, true);
            instance.name = type.Name;
            return instance;
        }

        /// <summary>Calls the named parameterless message if the asset's class has one; an exception is logged.</summary>
        internal void SendLifecycle(string methodName)
        {
            for (Type t = GetType(); t != null && t != typeof(ScriptableObject); t = t.BaseType)
            {
                MethodInfo method = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (method == null)
                {
                    continue;
                }
                try
                {
                    method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
                }
                catch (Exception e)
                {
                    Debug.LogException(e, this);
                }
                return;
            }
        }
    }
}
