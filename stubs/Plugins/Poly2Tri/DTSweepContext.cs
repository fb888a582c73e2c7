// Stands in for Poly2Tri's DTSweepContext.
namespace Poly2Tri
{
    /// <summary>
    /// The context DTSweep runs.
    /// </summary>
    public class DTSweepContext : TriangulationContext
    {
        /// <summary>
        /// DTSweep.
        /// </summary>
        public override TriangulationAlgorithm Algorithm
        {
            get { return TriangulationAlgorithm.DTSweep; }
        }
    }
}
