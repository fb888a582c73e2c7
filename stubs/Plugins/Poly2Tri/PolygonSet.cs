// Stands in for Poly2Tri's PolygonSet.
using System.Collections.Generic;

namespace Poly2Tri
{
    /// <summary>
    /// Polygons triangulated one by one.
    /// </summary>
    public class PolygonSet
    {
        private List<Polygon> m_polygons = new List<Polygon>();

        /// <summary>
        /// An empty set.
        /// </summary>
        public PolygonSet()
        {
        }

        /// <summary>
        /// The set of one polygon.
        /// </summary>
        public PolygonSet(Polygon poly)
        {
            m_polygons.Add(poly);
        }

        /// <summary>
        /// The polygons.
        /// </summary>
        public IEnumerable<Polygon> Polygons
        {
            get { return m_polygons; }
        }

        /// <summary>
        /// Adds a polygon.
        /// </summary>
        public void Add(Polygon p)
        {
            m_polygons.Add(p);
        }
    }
}
