// Stands in for the engine's UnityEngine.JointLimits (a joint's angle limits).
namespace UnityEngine
{
    /// <summary>Lower and upper angle limits of a joint, in degrees.</summary>
    public struct JointLimits
    {
        /// <summary>Lower limit in degrees.</summary>
        public float min { get; set; }

        /// <summary>Upper limit in degrees.</summary>
        public float max { get; set; }
    }
}
