// Stands in for the engine's UnityEngine.RaycastHit (what a physics ray query found).
namespace UnityEngine
{
    /// <summary>A ray's hit on a collider.</summary>
    public struct RaycastHit
    {
        /// <summary>The hit point in world space.</summary>
        public Vector3 point { get; set; }

        /// <summary>The surface normal at the hit.</summary>
        public Vector3 normal { get; set; }

        /// <summary>Distance from the ray's origin to the hit.</summary>
        public float distance { get; set; }

        /// <summary>The collider hit.</summary>
        public Collider collider { get; set; }

        /// <summary>The Transform of the collider hit.</summary>
        public Transform transform
        {
            get { return collider != null ? collider.transform : null; }
        }

        /// <summary>The Rigidbody of the collider hit, or null.</summary>
        public Rigidbody rigidbody
        {
            get { return collider != null ? collider.attachedRigidbody : null; }
        }
    }
}
