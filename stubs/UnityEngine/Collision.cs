// Stands in for the engine's UnityEngine.Collision and ContactPoint (what OnCollision* messages receive).
namespace UnityEngine
{
    /// <summary>One point of contact of a collision.</summary>
    public struct ContactPoint
    {
        /// <summary>The contact point in world space.</summary>
        public Vector3 point;
        /// <summary>The contact normal, pointing toward the receiver.</summary>
        public Vector3 normal;
        /// <summary>The receiver's collider.</summary>
        public Collider thisCollider;
        /// <summary>The other object's collider.</summary>
        public Collider otherCollider;
    }

    /// <summary>A collision with another object, as sent to OnCollisionEnter/Stay/Exit.</summary>
    public class Collision
    {
        /// <summary>A collision of target with other: one contact on other's bounds nearest to target.</summary>
        internal Collision(GameObject target, GameObject other)
        {
            gameObject = other;
            collider = other.GetComponent<Collider>();
            rigidbody = other.GetComponent<Rigidbody>();
            Rigidbody targetBody = target.GetComponent<Rigidbody>();
            Vector3 otherVelocity = rigidbody != null ? rigidbody.velocity : Vector3.zero;
            Vector3 targetVelocity = targetBody != null ? targetBody.velocity : Vector3.zero;
            relativeVelocity = otherVelocity - targetVelocity;
            Vector3 targetPosition = target.transform.position;
            Vector3 point = collider != null ? collider.bounds.ClosestPoint(targetPosition) : (targetPosition + other.transform.position) * 0.5f;
            Vector3 normal = targetPosition - point;
            contacts = new[]
            {
                new ContactPoint
                {
                    point = point,
                    normal = normal.sqrMagnitude > 0f ? normal.normalized : Vector3.up,
                    thisCollider = target.GetComponent<Collider>(),
                    otherCollider = collider
                }
            };
        }

        /// <summary>The other object.</summary>
        public GameObject gameObject { get; private set; }

        /// <summary>The other object's Transform.</summary>
        public Transform transform
        {
            get { return gameObject.transform; }
        }

        /// <summary>The other object's collider.</summary>
        public Collider collider { get; private set; }

        /// <summary>The other object's Rigidbody, or null.</summary>
        public Rigidbody rigidbody { get; private set; }

        /// <summary>Velocity of the other relative to the receiver.</summary>
        public Vector3 relativeVelocity { get; private set; }

        /// <summary>The contact points.</summary>
        public ContactPoint[] contacts { get; private set; }
    }
}
