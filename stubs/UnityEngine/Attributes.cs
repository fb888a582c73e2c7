// Stands in for the engine's script attributes: RequireComponent, SerializeField, HideInInspector, Range.
using System;

namespace UnityEngine
{
    /// <summary>AddComponent of the marked class first adds the required components that are missing.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>First required type.</summary>
        public Type m_Type0;
        /// <summary>Second required type.</summary>
        public Type m_Type1;
        /// <summary>Third required type.</summary>
        public Type m_Type2;

        /// <summary>Requires one component type.</summary>
        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }

        /// <summary>Requires two component types.</summary>
        public RequireComponent(Type requiredComponent, Type requiredComponent2)
        {
            m_Type0 = requiredComponent;
            m_Type1 = requiredComponent2;
        }

        /// <summary>Requires three component types.</summary>
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3)
        {
            m_Type0 = requiredComponent;
            m_Type1 = requiredComponent2;
            m_Type2 = requiredComponent3;
        }
    }

    /// <summary>A non-public field that is serialised: copied by Instantiate and filled from data files.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    /// <summary>Hides a serialised field in the Inspector (no effect here).</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    /// <summary>Limits a number field to min..max in the Inspector (no effect here).</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        /// <summary>Lowest value.</summary>
        public readonly float min;
        /// <summary>Highest value.</summary>
        public readonly float max;

        /// <summary>Limits to min..max.</summary>
        public RangeAttribute(float min, float max)
        {
            this.min = min;
            this.max = max;
        }
    }
}
