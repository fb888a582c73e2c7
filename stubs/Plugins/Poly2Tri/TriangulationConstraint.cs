// Stands in for Poly2Tri's TriangulationConstraint.
namespace Poly2Tri
{
    /// <summary>
    /// An edge between two input points that every triangulation of the input must contain.
    /// </summary>
    public class TriangulationConstraint
    {
        /// <summary>
        /// The edge from p to q.
        /// </summary>
        public TriangulationConstraint(TriangulationPoint p, TriangulationPoint q)
        {
            P = p;
            Q = q;
        }

        /// <summary>
        /// One end.
        /// </summary>
        public TriangulationPoint P { get; private set; }

        /// <summary>
        /// The other end.
        /// </summary>
        public TriangulationPoint Q { get; private set; }
    }
}
