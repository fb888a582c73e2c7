// Stands in for the engine's UnityEngine.Ray (origin and normalised direction).
namespace UnityEngine
{
    /// <summary>A half line from an origin along a normalised direction.</summary>
    public struct Ray
    {
        private Vector3 m_Origin;
        private Vector3 m_Direction;

        /// <summary>Ray from origin along direction (normalised).</summary>
        public Ray(Vector3 origin, Vector3 direction)
        {
            m_Origin = origin;
            m_Direction = direction.normalized;
        }

        /// <summary>Start point.</summary>
        public Vector3 origin { get { return m_Origin; } set { m_Origin = value; } }
        /// <summary>Unit direction; set values are normalised.</summary>
        public Vector3 direction { get { return m_Direction; } set { m_Direction = value.normalized; } }

        /// <summary>The point distance units along the ray.</summary>
        public Vector3 GetPoint(float distance)
        {
            return m_Origin + m_Direction * distance;
        }

        /// <summary>"Origin: .., Dir: ..".</summary>
        public override string ToString()
        {
            return "Origin: " + m_Origin + ", Dir: " + m_Direction;
        }
    }
}
