/*
 * Throws a pickup with physics and parks it once it touches the floor layer. The collider starts
 * disabled, AddVelocity enables it and gives the object a Rigidbody, and the first trigger contact
 * with the floor removes both.
 */
using UnityEngine;

public class PickupFloorCollision : MonoBehaviour
{
    /// <summary>
    /// Holds a layer index shared by all instances; -1 means not yet looked up, and NameToLayer
    /// also returns -1 when no floor layer exists.
    /// </summary>
    private static int  m_floorMask = -1;

    private Rigidbody   m_rigidBody;
    private Collider    m_collider;

    public float        m_speed = 10;

    public void AddVelocity(Vector3 direction)
    {
        if (m_collider != null)
        {
            m_collider.enabled = true;
        }

        if (m_rigidBody == null)
        {
            m_rigidBody = gameObject.AddComponent<Rigidbody>();
        }

        if (m_rigidBody != null)
        {
            m_rigidBody.freezeRotation = true;
            m_rigidBody.useGravity = true;

            // Only the horizontal components are scaled: (1, 2, 0.5) with speed 10 becomes (10, 2,
            // 5).
            direction.x *= m_speed;
            direction.z *= m_speed;

            m_rigidBody.velocity = direction;
        }
    }

    private void Awake()
    {
        if (m_floorMask == -1)
        {
            m_floorMask = LayerMask.NameToLayer("floor");
        }

        m_collider = GetComponent<Collider>();

        if (m_collider == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Collider", name);
        }
        else
        {
            // Collider used for floor collision when pickup activated
            m_collider.enabled = false;
        }
    }

    private void OnTriggerEnter(Collider collision)
    {
        if (collision.gameObject.layer != m_floorMask)
        {
            return;
        }

        if (m_rigidBody != null)
        {
            Destroy(m_rigidBody);
        }

        if (m_collider != null)
        {
            Destroy(m_collider);
        }
    }
}
