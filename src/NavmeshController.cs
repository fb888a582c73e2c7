using UnityEngine;

/// <summary>
/// Wraps the NavMeshAgent of a character's navigation object. The object sits beside the
/// character's body (not under it): the agent moves it along the path, and the character copies
/// its Position and Rotation. With Rotate on, the object turns toward where it is heading.
/// </summary>
[RequireComponent(typeof(NavMeshAgent))]
public class NavmeshController : MonoBehaviour
{
    /// <summary>
    /// Turning rate: the share of the remaining angle turned per second (10 turns almost at once).
    /// </summary>
    public float m_rotationSpeed = 5.0f;

    /// <summary>
    /// Flat distance to the destination under which it counts as reached, when the agent's own
    /// stopping distance is smaller.
    /// </summary>
    public float m_reachedDistance = 0.1f;

    private NavMeshAgent m_agent;
    private Transform m_transform;
    private Vector3 m_destination;
    private bool m_hasDestination;
    private bool m_rotate;

    /// <summary>
    /// The wrapped agent.
    /// </summary>
    public NavMeshAgent Agent
    {
        get
        {
            Initialise();
            return m_agent;
        }
    }

    /// <summary>
    /// Whether the object turns toward its destination while it moves.
    /// </summary>
    public bool Rotate
    {
        get { return m_rotate; }
        set { m_rotate = value; }
    }

    /// <summary>
    /// Rotation of the navigation object, which the character copies.
    /// </summary>
    public Quaternion Rotation
    {
        get
        {
            Initialise();
            return m_transform.rotation;
        }
        set
        {
            Initialise();
            m_transform.rotation = value;
        }
    }

    /// <summary>
    /// Position of the navigation object. Setting it moves the object (and the agent) there and
    /// keeps the current destination.
    /// </summary>
    public Vector3 Position
    {
        get
        {
            Initialise();
            return m_transform.position;
        }
        set
        {
            Initialise();
            m_transform.position = value;
            // An agent that does not move the object keeps its own position: sync it too.
            if (m_agent != null && !m_agent.updatePosition)
            {
                m_agent.nextPosition = value;
            }
        }
    }

    /// <summary>
    /// True while the agent is still computing the path to a new destination.
    /// </summary>
    public bool PathPending
    {
        get
        {
            Initialise();
            return m_agent != null && m_agent.pathPending;
        }
    }

    /// <summary>
    /// Sends the agent to a new destination.
    /// </summary>
    public void SetDestination(Vector3 destination)
    {
        Initialise();
        m_destination = destination;
        m_hasDestination = true;

        if (m_agent != null && m_agent.enabled && gameObject.activeInHierarchy)
        {
            m_agent.SetDestination(destination);
        }
    }

    /// <summary>
    /// Moving speed of the agent; 0 holds it where it is.
    /// </summary>
    public void SetSpeed(float speed)
    {
        Initialise();
        if (m_agent != null)
        {
            m_agent.speed = speed;
        }
    }

    /// <summary>
    /// Turning rate used by Rotate and RotateWithPath.
    /// </summary>
    public void SetRotationSpeed(float rotationSpeed)
    {
        m_rotationSpeed = rotationSpeed;
    }

    /// <summary>
    /// True when there is no destination or the object is within the stopping distance of it,
    /// measured flat (heights are ignored).
    /// </summary>
    public bool GetReachedDestination()
    {
        Initialise();
        if (!m_hasDestination)
        {
            return true;
        }

        float stoppingDistance = m_reachedDistance;
        if (m_agent != null && m_agent.stoppingDistance > stoppingDistance)
        {
            stoppingDistance = m_agent.stoppingDistance;
        }

        return GetFlatDistanceToDestination() <= stoppingDistance;
    }

    /// <summary>
    /// Turns one step toward where the path heads, whether or not Rotate is on; called each frame
    /// by a chaser that moves without Rotate.
    /// </summary>
    public void RotateWithPath()
    {
        Initialise();
        if (!m_hasDestination)
        {
            return;
        }

        RotateTowards(m_destination);
    }

    private void Initialise()
    {
        if (m_transform != null)
        {
            return;
        }

        m_transform = transform;
        m_agent = GetComponent<NavMeshAgent>();
        if (m_agent != null)
        {
            // The object is turned here, by Rotate and RotateWithPath, not by the agent.
            m_agent.updateRotation = false;
        }
    }

    private void Awake()
    {
        Initialise();

        if (m_agent == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "NavMeshAgent component", name);
        }
    }

    private void Update()
    {
        if (m_rotate && m_hasDestination && !GetReachedDestination())
        {
            RotateTowards(m_destination);
        }
    }

    private float GetFlatDistanceToDestination()
    {
        Vector3 toDestination = m_destination - m_transform.position;
        toDestination.y = 0.0f;
        return toDestination.magnitude;
    }

    private void RotateTowards(Vector3 point)
    {
        Vector3 direction = point - m_transform.position;
        direction.y = 0.0f;
        // Already on the point: no direction to face.
        if (direction.sqrMagnitude < 0.0001f)
        {
            return;
        }

        Quaternion targetRotation = Quaternion.LookRotation(direction.normalized);
        m_transform.rotation = Quaternion.Slerp(m_transform.rotation, targetRotation,
            Mathf.Clamp01(m_rotationSpeed * Time.deltaTime));
    }
}
