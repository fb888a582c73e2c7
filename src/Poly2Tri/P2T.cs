/*
 * Entry points for Poly2Tri triangulation. Each overload creates a context for the chosen
 * algorithm, DTSweep by default, prepares that context with the input and then runs the sweep on
 * it. A PolygonSet is handled one polygon at a time.
 */
namespace Poly2Tri
{
    public static class P2T
    {
        private static TriangulationAlgorithm _defaultAlgorithm = TriangulationAlgorithm.DTSweep;

        /// <summary>
        /// Triangulate all polygons in the set.
        /// </summary>
		public static void Triangulate(PolygonSet ps)
        {
            // Each polygon is triangulated on its own, with a fresh context.
            foreach (Polygon polygon in ps.Polygons)
            {
                Triangulate(polygon);
            }
        }

        /// <summary>
        /// Triangulate simple polygon with holes
        /// </summary>
        public static void Triangulate(Polygon p)
        {
            Triangulate(_defaultAlgorithm, p);
        }

        public static void Triangulate(ConstrainedPointSet cps)
        {
            Triangulate(_defaultAlgorithm, cps);
        }

        public static void Triangulate(PointSet ps)
        {
            Triangulate(_defaultAlgorithm, ps);
        }

        public static TriangulationContext CreateContext(TriangulationAlgorithm algorithm)
        {
            // Every algorithm value falls to the default case, so a DTSweepContext is returned for
            // any input.
            switch (algorithm)
            {
                default:
                    return new DTSweepContext();
            }
        }

        public static void Triangulate(TriangulationAlgorithm algorithm, ITriangulatable t)
        {
            TriangulationContext tcx = CreateContext(algorithm);
            // PrepareTriangulation loads the input into the context; it has to run before the
            // algorithm works on that context.
            tcx.PrepareTriangulation(t);
            Triangulate(tcx);
        }

        /// <summary>
        /// Start triangulation
        /// </summary>
        public static void Triangulate(TriangulationContext tcx)
        {
            switch (tcx.Algorithm)
            {
                default:
                    // This needs a DTSweepContext, which is what CreateContext returns; any other
                    // TriangulationContext subclass makes this cast throw InvalidCastException.
                    DTSweep.Triangulate((DTSweepContext)tcx);
                    break;
            }
        }

        public static void Warmup()
        {
        }
    }
}
