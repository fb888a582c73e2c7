// Stands in for Poly2Tri's DelaunayTriangle.
namespace Poly2Tri
{
    /// <summary>
    /// A triangle of the result, its corners counter-clockwise.
    /// </summary>
    public class DelaunayTriangle
    {
        /// <summary>
        /// The triangle a, b, c (given counter-clockwise).
        /// </summary>
        public DelaunayTriangle(TriangulationPoint a, TriangulationPoint b, TriangulationPoint c)
        {
            Points = new TriangulationPoint[] { a, b, c };
        }

        /// <summary>
        /// The three corners, counter-clockwise.
        /// </summary>
        public TriangulationPoint[] Points { get; private set; }
    }
}
