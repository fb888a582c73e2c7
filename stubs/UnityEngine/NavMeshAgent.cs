// Stands in for the engine's UnityEngine.NavMeshAgent (moves in a straight line toward its destination; no navmesh).
namespace UnityEngine
{
    /// <summary>A navigation agent: each frame, while on and with a destination, it moves straight toward it at its speed.</summary>
    public class NavMeshAgent : Behaviour
    {
        private Vector3 m_destination;
        private Vector3 m_nextPosition;
        private bool m_hasPath;
        private bool m_stopped;
        private bool m_positionKnown;

        /// <summary>Top speed in units per second.</summary>
        public float speed { get; set; } = 3.5f;

        /// <summary>Turning speed in degrees per second (it faces its way at once here).</summary>
        public float angularSpeed { get; set; } = 120f;

        /// <summary>Acceleration (it moves at full speed at once here).</summary>
        public float acceleration { get; set; } = 8f;

        /// <summary>It stops this far from the destination.</summary>
        public float stoppingDistance { get; set; }

        /// <summary>Whether the agent moves its transform (else only its own simulated position).</summary>
        public bool updatePosition { get; set; } = true;

        /// <summary>Whether the agent turns its transform to face the way it moves.</summary>
        public bool updateRotation { get; set; } = true;

        /// <summary>The current velocity.</summary>
        public Vector3 velocity { get; set; }

        /// <summary>Paths are straight lines here, so never pending.</summary>
        public bool pathPending
        {
            get { return false; }
        }

        /// <summary>True once a destination has been set (until ResetPath).</summary>
        public bool hasPath
        {
            get { return m_hasPath; }
        }

        /// <summary>True while stopped by Stop (until Resume).</summary>
        public bool isStopped
        {
            get { return m_stopped; }
            set { m_stopped = value; }
        }

        /// <summary>The agent's simulated position (the transform's when updatePosition).</summary>
        public Vector3 nextPosition
        {
            get { return CurrentPosition(); }
            set { m_nextPosition = value; m_positionKnown = true; }
        }

        /// <summary>The destination; setting it starts moving there.</summary>
        public Vector3 destination
        {
            get { return m_hasPath ? m_destination : CurrentPosition(); }
            set { SetDestination(value); }
        }

        /// <summary>Straight-line distance left to the destination (0 without one).</summary>
        public float remainingDistance
        {
            get { return m_hasPath ? Vector3.Distance(CurrentPosition(), m_destination) : 0f; }
        }

        /// <summary>Sets the destination; false when the agent is not on an active object.</summary>
        public bool SetDestination(Vector3 target)
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogError("\"SetDestination\" can only be called on an active agent.");
                return false;
            }
            m_destination = target;
            m_hasPath = true;
            return true;
        }

        /// <summary>Stops moving (the destination is kept).</summary>
        public void Stop()
        {
            m_stopped = true;
            velocity = Vector3.zero;
        }

        /// <summary>Moves on after Stop.</summary>
        public void Resume()
        {
            m_stopped = false;
        }

        /// <summary>Clears the destination.</summary>
        public void ResetPath()
        {
            m_hasPath = false;
            velocity = Vector3.zero;
        }

        /// <summary>Jumps to the position (the path is cleared).</summary>
        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            m_nextPosition = newPosition;
            m_positionKnown = true;
            ResetPath();
            return true;
        }

        private Vector3 CurrentPosition()
        {
            return updatePosition || !m_positionKnown ? transform.position : m_nextPosition;
        }

        /// <summary>One frame of movement straight toward the destination, stopping at stoppingDistance.</summary>
        internal void Move(float dt)
        {
            Vector3 position = CurrentPosition();
            m_nextPosition = position;
            m_positionKnown = true;
            if (!IsOn || !m_hasPath || m_stopped)
            {
                return;
            }
            Vector3 toTarget = m_destination - position;
            float distance = toTarget.magnitude;
            float step = System.Math.Min(speed * dt, distance - stoppingDistance);
            if (step <= 0f || dt <= 0f)
            {
                velocity = Vector3.zero;
                return;
            }
            Vector3 direction = toTarget / distance;
            m_nextPosition = position + direction * step;
            velocity = direction * (step / dt);
            if (updatePosition)
            {
                transform.position = m_nextPosition;
            }
            Vector3 flat = new Vector3(direction.x, 0f, direction.z);
            if (updateRotation && flat.sqrMagnitude > 1e-6f)
            {
                transform.rotation = Quaternion.LookRotation(flat);
            }
        }
    }
}
