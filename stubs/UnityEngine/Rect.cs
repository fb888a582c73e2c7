// Stands in for the engine's UnityEngine.Rect (2D rectangle).
namespace UnityEngine
{
    /// <summary>A 2D rectangle from (x, y) with a width and height.</summary>
    public struct Rect
    {
        private float m_XMin;
        private float m_YMin;
        private float m_Width;
        private float m_Height;

        /// <summary>Rectangle from position and size.</summary>
        public Rect(float left, float top, float width, float height)
        {
            m_XMin = left;
            m_YMin = top;
            m_Width = width;
            m_Height = height;
        }

        /// <summary>Left edge.</summary>
        public float x { get { return m_XMin; } set { m_XMin = value; } }
        /// <summary>Top (lower y) edge.</summary>
        public float y { get { return m_YMin; } set { m_YMin = value; } }
        /// <summary>Width.</summary>
        public float width { get { return m_Width; } set { m_Width = value; } }
        /// <summary>Height.</summary>
        public float height { get { return m_Height; } set { m_Height = value; } }
        /// <summary>Lower x edge; setting it keeps xMax.</summary>
        public float xMin
        {
            get { return m_XMin; }
            set
            {
                float max = xMax;
                m_XMin = value;
                m_Width = max - m_XMin;
            }
        }
        /// <summary>Lower y edge; setting it keeps yMax.</summary>
        public float yMin
        {
            get { return m_YMin; }
            set
            {
                float max = yMax;
                m_YMin = value;
                m_Height = max - m_YMin;
            }
        }
        /// <summary>Upper x edge; setting it changes the width.</summary>
        public float xMax { get { return m_Width + m_XMin; } set { m_Width = value - m_XMin; } }
        /// <summary>Upper y edge; setting it changes the height.</summary>
        public float yMax { get { return m_Height + m_YMin; } set { m_Height = value - m_YMin; } }
        /// <summary>Centre point; setting it moves the rectangle.</summary>
        public Vector2 center
        {
            get { return new Vector2(m_XMin + m_Width / 2f, m_YMin + m_Height / 2f); }
            set
            {
                m_XMin = value.x - m_Width / 2f;
                m_YMin = value.y - m_Height / 2f;
            }
        }

        /// <summary>Whether the point lies inside (edges min-inclusive, max-exclusive).</summary>
        public bool Contains(Vector2 point)
        {
            return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
        }

        /// <summary>Whether the point's x and y lie inside.</summary>
        public bool Contains(Vector3 point)
        {
            return Contains(new Vector2(point.x, point.y));
        }

        /// <summary>"(x:.., y:.., width:.., height:..)" with two decimals.</summary>
        public override string ToString()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height);
        }
    }
}
