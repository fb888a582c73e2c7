// Stands in for Poly2Tri's TriangulationAlgorithm.
namespace Poly2Tri
{
    /// <summary>
    /// The triangulators P2T can run.
    /// </summary>
    public enum TriangulationAlgorithm
    {
        DTSweep
    }
}
