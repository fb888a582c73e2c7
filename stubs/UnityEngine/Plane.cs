// Stands in for the engine's UnityEngine.Plane (infinite plane: normal and distance).
namespace UnityEngine
{
    /// <summary>The points p with Dot(normal, p) + distance == 0.</summary>
    public struct Plane
    {
        private Vector3 m_Normal;
        private float m_Distance;

        /// <summary>Plane with inNormal through inPoint.</summary>
        public Plane(Vector3 inNormal, Vector3 inPoint)
        {
            m_Normal = inNormal.normalized;
            m_Distance = -Vector3.Dot(m_Normal, inPoint);
        }

        /// <summary>Unit normal.</summary>
        public Vector3 normal { get { return m_Normal; } set { m_Normal = value; } }
        /// <summary>Signed distance term.</summary>
        public float distance { get { return m_Distance; } set { m_Distance = value; } }

        /// <summary>Signed distance from the plane to point (positive on the normal's side).</summary>
        public float GetDistanceToPoint(Vector3 inPt)
        {
            return Vector3.Dot(m_Normal, inPt) + m_Distance;
        }

        /// <summary>Whether point is on the normal's side.</summary>
        public bool GetSide(Vector3 inPt)
        {
            return GetDistanceToPoint(inPt) > 0f;
        }

        /// <summary>Where the ray meets the plane: true with the distance when ahead of the origin.</summary>
        public bool Raycast(Ray ray, out float enter)
        {
            float a = Vector3.Dot(ray.direction, m_Normal);
            float num = -Vector3.Dot(ray.origin, m_Normal) - m_Distance;
            if (Mathf.Approximately(a, 0f))
            {
                enter = 0f;
                return false;
            }
            enter = num / a;
            return enter > 0f;
        }
    }
}
