// Stands in for Poly2Tri's TriangulationContext.
using System.Collections.Generic;

namespace Poly2Tri
{
    /// <summary>
    /// The input of one triangulation run, gathered from an ITriangulatable.
    /// </summary>
    public abstract class TriangulationContext
    {
        /// <summary>
        /// The triangulator that runs this context.
        /// </summary>
        public abstract TriangulationAlgorithm Algorithm { get; }

        /// <summary>
        /// The input being triangulated, which receives the triangles.
        /// </summary>
        public ITriangulatable Triangulatable { get; private set; }

        /// <summary>
        /// The input's mode.
        /// </summary>
        public TriangulationMode TriangulationMode
        {
            get { return Triangulatable.TriangulationMode; }
        }

        /// <summary>
        /// The points to triangulate.
        /// </summary>
        public List<TriangulationPoint> Points { get; private set; } = new List<TriangulationPoint>();

        /// <summary>
        /// The edges the result must contain.
        /// </summary>
        public List<TriangulationConstraint> Constraints { get; private set; } = new List<TriangulationConstraint>();

        /// <summary>
        /// Clears the context and takes t's points and edges.
        /// </summary>
        public virtual void PrepareTriangulation(ITriangulatable t)
        {
            Points.Clear();
            Constraints.Clear();
            Triangulatable = t;
            t.Prepare(this);
        }

        /// <summary>
        /// Requires an edge from a to b.
        /// </summary>
        public void NewConstraint(TriangulationPoint a, TriangulationPoint b)
        {
            Constraints.Add(new TriangulationConstraint(a, b));
        }
    }
}
