// Stands in for Poly2Tri's PointSet.
using System.Collections.Generic;

namespace Poly2Tri
{
    /// <summary>
    /// Free points, triangulated over their convex hull (a Delaunay triangulation).
    /// </summary>
    public class PointSet : ITriangulatable
    {
        private List<DelaunayTriangle> m_triangles = new List<DelaunayTriangle>();

        /// <summary>
        /// The set of these points.
        /// </summary>
        public PointSet(IList<TriangulationPoint> points)
        {
            Points = new List<TriangulationPoint>(points);
        }

        /// <summary>
        /// The points.
        /// </summary>
        public IList<TriangulationPoint> Points { get; private set; }

        /// <summary>
        /// Unconstrained.
        /// </summary>
        public virtual TriangulationMode TriangulationMode
        {
            get { return TriangulationMode.Unconstrained; }
        }

        /// <summary>
        /// The result of the last triangulation.
        /// </summary>
        public IList<DelaunayTriangle> Triangles
        {
            get { return m_triangles; }
        }

        /// <summary>
        /// Forgets earlier triangles and gives the context the points.
        /// </summary>
        public virtual void Prepare(TriangulationContext tcx)
        {
            m_triangles.Clear();
            tcx.Points.AddRange(Points);
        }

        /// <summary>
        /// Adds a triangle of the result.
        /// </summary>
        public void AddTriangle(DelaunayTriangle t)
        {
            m_triangles.Add(t);
        }
    }
}
