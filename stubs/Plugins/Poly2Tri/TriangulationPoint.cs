// Stands in for Poly2Tri's TriangulationPoint.
namespace Poly2Tri
{
    /// <summary>
    /// A 2D point to triangulate; the triangles hold the very point objects given.
    /// </summary>
    public class TriangulationPoint
    {
        /// <summary>
        /// The point at (x, y).
        /// </summary>
        public TriangulationPoint(double x, double y)
        {
            X = x;
            Y = y;
        }

        /// <summary>
        /// The x coordinate.
        /// </summary>
        public double X { get; set; }

        /// <summary>
        /// The y coordinate.
        /// </summary>
        public double Y { get; set; }

        /// <summary>
        /// "[x,y]".
        /// </summary>
        public override string ToString()
        {
            return "[" + X + "," + Y + "]";
        }
    }
}
