// Stands in for the mesh-fracturing plugin's FracturedChunk: one piece of a FracturedObject.
using UnityEngine;

/// <summary>
/// A piece of a FracturedObject (its parent). It stays in place until an impact or an uncancelled
/// collision detaches it; nothing is simulated, so a detached chunk stays where it is.
/// </summary>
public class FracturedChunk : MonoBehaviour
{
    /// <summary>
    /// A collision with a chunk in place, as the FracturedObject's collision receiver gets it.
    /// </summary>
    public class CollisionInfo
    {
        /// <summary>
        /// The chunk hit.
        /// </summary>
        public FracturedChunk chunk;

        /// <summary>
        /// The engine's collision.
        /// </summary>
        public Collision collisionInfo;

        /// <summary>
        /// Set by the receiver to keep the chunk in place.
        /// </summary>
        public bool bCancelCollisionEvent;
    }

    /// <summary>
    /// The handler of a per-bullet impact on a chunk.
    /// </summary>
    public delegate void ImpactHandler(FracturedChunk chunk, int bulletIndex, Vector3 position, int noofBullets);

    /// <summary>
    /// Raised by OnImpact for each bullet that hits a chunk, for the effects of the hit.
    /// </summary>
    public static event ImpactHandler ChunkImpacted;

    private FracturedObject m_fracturedObjectSource;

    /// <summary>
    /// True once the chunk has broken off its object.
    /// </summary>
    public bool IsDetachedChunk { get; private set; }

    /// <summary>
    /// The object this chunk belongs to: the nearest FracturedObject up its hierarchy.
    /// </summary>
    public FracturedObject FracturedObjectSource
    {
        get
        {
            if (m_fracturedObjectSource == null)
            {
                m_fracturedObjectSource = GetComponentInParent<FracturedObject>();
            }
            return m_fracturedObjectSource;
        }
    }

    /// <summary>
    /// An impact of force at position: when force is positive, this chunk and its object's chunks
    /// in place within radius of position are detached. Free chunks would only be pushed, which
    /// nothing simulates here, so alsoImpactFreeChunks changes nothing.
    /// </summary>
    public void Impact(Vector3 position, float force, float radius, bool alsoImpactFreeChunks)
    {
        if (force <= 0.0f)
        {
            return;
        }
        Detach();
        FracturedObject source = FracturedObjectSource;
        if (source != null)
        {
            source.DetachChunksInRadius(position, radius);
        }
    }

    /// <summary>
    /// The per-bullet event of a hit: raises ChunkImpacted with the bullet's index, the hit point
    /// and the shot's bullet count.
    /// </summary>
    public void OnImpact(int bulletIndex, Vector3 position, int noofBullets)
    {
        ImpactHandler handler = ChunkImpacted;
        if (handler != null)
        {
            handler(this, bulletIndex, position, noofBullets);
        }
    }

    /// <summary>
    /// Breaks the chunk off its object.
    /// </summary>
    public void Detach()
    {
        IsDetachedChunk = true;
    }

    /// <summary>
    /// A body hitting a chunk in place detaches it, unless the object's collision receiver
    /// cancels the collision.
    /// </summary>
    private void OnCollisionEnter(Collision collision)
    {
        if (IsDetachedChunk)
        {
            return;
        }
        CollisionInfo info = new CollisionInfo { chunk = this, collisionInfo = collision };
        FracturedObject source = FracturedObjectSource;
        if (source == null || source.NotifyChunkCollision(info))
        {
            Detach();
        }
    }
}
