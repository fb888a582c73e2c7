// Stands in for the engine's UnityEngine.Rigidbody and ForceMode (a plain holder: nothing is simulated).
namespace UnityEngine
{
    /// <summary>How AddForce changes the velocity.</summary>
    public enum ForceMode
    {
        Force = 0,
        Acceleration = 5,
        Impulse = 1,
        VelocityChange = 2
    }

    /// <summary>A physics body; holds its values, and AddForce changes the stored velocity (no simulation).</summary>
    public class Rigidbody : Component
    {
        /// <summary>Linear velocity.</summary>
        public Vector3 velocity { get; set; }

        /// <summary>Angular velocity (radians per second).</summary>
        public Vector3 angularVelocity { get; set; }

        /// <summary>Whether gravity would act on it.</summary>
        public bool useGravity { get; set; } = true;

        /// <summary>Moved by script only.</summary>
        public bool isKinematic { get; set; }

        /// <summary>Rotation left to script only.</summary>
        public bool freezeRotation { get; set; }

        /// <summary>Mass in kg.</summary>
        public float mass { get; set; } = 1f;

        /// <summary>Applies a force as one fixed step would: the velocity changes by it (per mode).</summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic)
            {
                return;
            }
            switch (mode)
            {
                case ForceMode.Force:
                    velocity += force * (Time.fixedDeltaTime / mass);
                    break;
                case ForceMode.Acceleration:
                    velocity += force * Time.fixedDeltaTime;
                    break;
                case ForceMode.Impulse:
                    velocity += force / mass;
                    break;
                default:
                    velocity += force;
                    break;
            }
        }
    }
}
