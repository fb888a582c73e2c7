// Stands in for the mesh-fracturing plugin's FracturedObject: an object prebroken into chunks.
using UnityEngine;

/// <summary>
/// A destructible object made of FracturedChunk children, each still in place until an impact
/// detaches it.
/// </summary>
public class FracturedObject : MonoBehaviour
{
    /// <summary>
    /// The surface of the object, for impact sounds and effects.
    /// </summary>
    public Enums.MaterialType m_materialType;

    /// <summary>
    /// Receives m_collisionEventMethod with a FracturedChunk.CollisionInfo when something collides
    /// with a chunk still in place; null means this object's own GameObject.
    /// </summary>
    public GameObject m_collisionEventReceiver;

    /// <summary>
    /// The message sent to m_collisionEventReceiver.
    /// </summary>
    public string m_collisionEventMethod = "OnCollisionEvent";

    /// <summary>
    /// The chunks still in place (those not detached nor destroyed); all of them before any
    /// impact.
    /// </summary>
    public int NoofTotalChunks
    {
        get
        {
            int count = 0;
            foreach (FracturedChunk chunk in GetComponentsInChildren<FracturedChunk>(true))
            {
                if (!chunk.IsDetachedChunk)
                {
                    count++;
                }
            }
            return count;
        }
    }

    /// <summary>
    /// Detaches the chunks still in place whose centre is within radius of position.
    /// </summary>
    public void DetachChunksInRadius(Vector3 position, float radius)
    {
        foreach (FracturedChunk chunk in GetComponentsInChildren<FracturedChunk>(true))
        {
            if (!chunk.IsDetachedChunk && Vector3.Distance(chunk.transform.position, position) <= radius)
            {
                chunk.Detach();
            }
        }
    }

    /// <summary>
    /// Hands a collision with a chunk in place to the receiver; returns false when the receiver
    /// cancelled it (CollisionInfo.bCancelCollisionEvent).
    /// </summary>
    public bool NotifyChunkCollision(FracturedChunk.CollisionInfo info)
    {
        GameObject receiver = m_collisionEventReceiver != null ? m_collisionEventReceiver : gameObject;
        if (!string.IsNullOrEmpty(m_collisionEventMethod))
        {
            receiver.SendMessage(m_collisionEventMethod, info, SendMessageOptions.DontRequireReceiver);
        }
        return !info.bCancelCollisionEvent;
    }
}
