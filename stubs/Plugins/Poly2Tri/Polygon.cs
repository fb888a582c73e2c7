// Stands in for Poly2Tri's Polygon.
using System.Collections.Generic;

namespace Poly2Tri
{
    /// <summary>
    /// A simple polygon, with optional holes; only its inside (less the holes) is triangulated.
    /// </summary>
    public class Polygon : ITriangulatable
    {
        private List<DelaunayTriangle> m_triangles = new List<DelaunayTriangle>();
        private List<Polygon> m_holes = new List<Polygon>();

        /// <summary>
        /// The polygon through these corners in order, either way round; a closing corner equal to
        /// the first is dropped.
        /// </summary>
        public Polygon(IList<PolygonPoint> points)
        {
            Points = new List<PolygonPoint>(points);
            int last = Points.Count - 1;
            if (last > 0 && Points[0].X == Points[last].X && Points[0].Y == Points[last].Y)
            {
                Points.RemoveAt(last);
            }
        }

        /// <summary>
        /// The corners.
        /// </summary>
        public IList<PolygonPoint> Points { get; private set; }

        /// <summary>
        /// The holes, polygons inside this one.
        /// </summary>
        public IList<Polygon> Holes
        {
            get { return m_holes; }
        }

        /// <summary>
        /// Polygon.
        /// </summary>
        public TriangulationMode TriangulationMode
        {
            get { return TriangulationMode.Polygon; }
        }

        /// <summary>
        /// The result of the last triangulation.
        /// </summary>
        public IList<DelaunayTriangle> Triangles
        {
            get { return m_triangles; }
        }

        /// <summary>
        /// Cuts a hole out of the polygon.
        /// </summary>
        public void AddHole(Polygon poly)
        {
            m_holes.Add(poly);
        }

        /// <summary>
        /// Forgets earlier triangles and gives the context the corners and edges of the outline
        /// and of each hole.
        /// </summary>
        public void Prepare(TriangulationContext tcx)
        {
            m_triangles.Clear();
            AddRing(tcx, Points);
            foreach (Polygon hole in m_holes)
            {
                AddRing(tcx, hole.Points);
            }
        }

        /// <summary>
        /// Adds a triangle of the result.
        /// </summary>
        public void AddTriangle(DelaunayTriangle t)
        {
            m_triangles.Add(t);
        }

        private static void AddRing(TriangulationContext tcx, IList<PolygonPoint> ring)
        {
            for (int i = 0; i < ring.Count; i++)
            {
                tcx.Points.Add(ring[i]);
                tcx.NewConstraint(ring[i], ring[(i + 1) % ring.Count]);
            }
        }
    }
}
