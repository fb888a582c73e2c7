// Stands in for Poly2Tri's ITriangulatable.
using System.Collections.Generic;

namespace Poly2Tri
{
    /// <summary>
    /// An input of P2T.Triangulate, which receives the triangles.
    /// </summary>
    public interface ITriangulatable
    {
        /// <summary>
        /// How the input is triangulated.
        /// </summary>
        TriangulationMode TriangulationMode { get; }

        /// <summary>
        /// The result of the last triangulation.
        /// </summary>
        IList<DelaunayTriangle> Triangles { get; }

        /// <summary>
        /// Forgets earlier triangles and gives the context the points and constrained edges.
        /// </summary>
        void Prepare(TriangulationContext tcx);

        /// <summary>
        /// Adds a triangle of the result.
        /// </summary>
        void AddTriangle(DelaunayTriangle t);
    }
}
