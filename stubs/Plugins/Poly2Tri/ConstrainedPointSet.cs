// Stands in for Poly2Tri's ConstrainedPointSet.
using System.Collections.Generic;

namespace Poly2Tri
{
    /// <summary>
    /// Points with edges that must appear, triangulated over their convex hull.
    /// </summary>
    public class ConstrainedPointSet : PointSet
    {
        private int[] m_index;

        /// <summary>
        /// The points, with an edge from points[index[2k]] to points[index[2k + 1]] for each k.
        /// </summary>
        public ConstrainedPointSet(IList<TriangulationPoint> points, int[] index) : base(points)
        {
            m_index = index;
        }

        /// <summary>
        /// Constrained.
        /// </summary>
        public override TriangulationMode TriangulationMode
        {
            get { return TriangulationMode.Constrained; }
        }

        /// <summary>
        /// Forgets earlier triangles and gives the context the points and edges.
        /// </summary>
        public override void Prepare(TriangulationContext tcx)
        {
            base.Prepare(tcx);
            for (int i = 0; i + 1 < m_index.Length; i += 2)
            {
                tcx.NewConstraint(Points[m_index[i]], Points[m_index[i + 1]]);
            }
        }
    }
}
