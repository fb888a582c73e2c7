// Stands in for Poly2Tri's TriangulationMode.
namespace Poly2Tri
{
    /// <summary>
    /// What the input is: free points, points with edges that must appear, or a polygon whose
    /// inside alone is kept.
    /// </summary>
    public enum TriangulationMode
    {
        Unconstrained,
        Constrained,
        Polygon
    }
}
