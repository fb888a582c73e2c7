// Stands in for the engine's UnityEngine.HingeJoint (nothing is simulated: the host sets angle and velocity).
namespace UnityEngine
{
    /// <summary>A hinge between two bodies; its state is set by the host, as nothing is simulated.</summary>
    public class HingeJoint : Component
    {
        private float m_angle;
        private float m_velocity;
        private JointLimits m_limits;

        /// <summary>Current angle in degrees from the rest position.</summary>
        public float angle { get { return m_angle; } set { m_angle = value; } }

        /// <summary>Current angular velocity in degrees per second.</summary>
        public float velocity { get { return m_velocity; } set { m_velocity = value; } }

        /// <summary>The angle limits.</summary>
        public JointLimits limits { get { return m_limits; } set { m_limits = value; } }
    }
}
