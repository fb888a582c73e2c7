// Stands in for Poly2Tri's PolygonPoint.
namespace Poly2Tri
{
    /// <summary>
    /// A corner of a Polygon.
    /// </summary>
    public class PolygonPoint : TriangulationPoint
    {
        /// <summary>
        /// The corner at (x, y).
        /// </summary>
        public PolygonPoint(double x, double y) : base(x, y)
        {
        }
    }
}
