// Stands in for Poly2Tri's DTSweep: a constrained Delaunay triangulation (Bowyer-Watson insertion, then forced edges and Lawson flips) instead of the sweep.
using System;
using System.Collections.Generic;

namespace Poly2Tri
{
    /// <summary>
    /// Triangulates a context: the Delaunay triangulation of its points in which every constrained
    /// edge appears; a polygon keeps only the triangles inside its outline and outside its holes.
    /// Points repeated at the same place count once; a constrained edge running through another
    /// point cannot be forced and is left out.
    /// </summary>
    public static class DTSweep
    {
        private const double k_epsilon = 1e-12;
        private const int k_maxFlips = 1000000;

        /// <summary>
        /// Triangulates tcx and hands the triangles to its triangulatable.
        /// </summary>
        public static void Triangulate(DTSweepContext tcx)
        {
            List<TriangulationPoint> points = new List<TriangulationPoint>();
            Dictionary<TriangulationPoint, int> indexOf = new Dictionary<TriangulationPoint, int>();
            Dictionary<(double, double), int> indexAt = new Dictionary<(double, double), int>();
            foreach (TriangulationPoint point in tcx.Points)
            {
                int index;
                if (!indexAt.TryGetValue((point.X, point.Y), out index))
                {
                    index = points.Count;
                    points.Add(point);
                    indexAt.Add((point.X, point.Y), index);
                }
                indexOf[point] = index;
            }
            int n = points.Count;
            if (n < 3)
            {
                return;
            }

            // Work in a unit box, with a large triangle around it whose corners are n, n+1, n+2.
            double minX = double.MaxValue, minY = double.MaxValue, maxX = double.MinValue, maxY = double.MinValue;
            foreach (TriangulationPoint point in points)
            {
                minX = Math.Min(minX, point.X);
                minY = Math.Min(minY, point.Y);
                maxX = Math.Max(maxX, point.X);
                maxY = Math.Max(maxY, point.Y);
            }
            double size = Math.Max(Math.Max(maxX - minX, maxY - minY), double.Epsilon);
            double[] x = new double[n + 3];
            double[] y = new double[n + 3];
            for (int i = 0; i < n; i++)
            {
                x[i] = (points[i].X - minX) / size;
                y[i] = (points[i].Y - minY) / size;
            }
            x[n] = -50.0; y[n] = -50.0;
            x[n + 1] = 51.0; y[n + 1] = -50.0;
            x[n + 2] = 0.5; y[n + 2] = 51.0;

            List<int[]> triangles = new List<int[]> { new int[] { n, n + 1, n + 2 } };
            for (int i = 0; i < n; i++)
            {
                InsertPoint(triangles, x, y, i);
            }

            HashSet<long> constrained = new HashSet<long>();
            foreach (TriangulationConstraint constraint in tcx.Constraints)
            {
                int a, b;
                if (indexOf.TryGetValue(constraint.P, out a) && indexOf.TryGetValue(constraint.Q, out b) && a != b && InsertEdge(triangles, x, y, a, b))
                {
                    constrained.Add(Key(a, b));
                }
            }
            RestoreDelaunay(triangles, x, y, constrained);

            foreach (int[] t in triangles)
            {
                if (t[0] >= n || t[1] >= n || t[2] >= n)
                {
                    continue;
                }
                if (tcx.TriangulationMode == TriangulationMode.Polygon && !IsInside(tcx.Constraints, (points[t[0]].X + points[t[1]].X + points[t[2]].X) / 3.0, (points[t[0]].Y + points[t[1]].Y + points[t[2]].Y) / 3.0))
                {
                    continue;
                }
                tcx.Triangulatable.AddTriangle(new DelaunayTriangle(points[t[0]], points[t[1]], points[t[2]]));
            }
        }

        /// <summary>
        /// Bowyer-Watson: removes the triangles whose circumcircle holds point p and fans the hole
        /// from p.
        /// </summary>
        private static void InsertPoint(List<int[]> triangles, double[] x, double[] y, int p)
        {
            List<int[]> bad = triangles.FindAll(t => InCircle(x, y, t[0], t[1], t[2], p) > 0.0);
            triangles.RemoveAll(t => bad.Contains(t));
            foreach (int[] t in bad)
            {
                for (int k = 0; k < 3; k++)
                {
                    int u = t[k], v = t[(k + 1) % 3];
                    if (!bad.Exists(o => FindEdge(o, v, u) >= 0))
                    {
                        triangles.Add(new int[] { u, v, p });
                    }
                }
            }
        }

        /// <summary>
        /// Forces edge a-b by flipping the edges that cross it (Sloan); false when it cannot be
        /// forced.
        /// </summary>
        private static bool InsertEdge(List<int[]> triangles, double[] x, double[] y, int a, int b)
        {
            Queue<(int, int)> crossing = new Queue<(int, int)>();
            HashSet<long> seen = new HashSet<long>();
            foreach (int[] t in triangles)
            {
                for (int k = 0; k < 3; k++)
                {
                    int u = t[k], v = t[(k + 1) % 3];
                    if (seen.Add(Key(u, v)) && u != a && u != b && v != a && v != b && Cross(x, y, a, b, u, v))
                    {
                        crossing.Enqueue((u, v));
                    }
                }
            }
            for (int flips = 0; crossing.Count > 0 && flips < k_maxFlips; flips++)
            {
                (int u, int v) = crossing.Dequeue();
                int p, q;
                if (!Flip(triangles, x, y, u, v, out p, out q))
                {
                    crossing.Enqueue((u, v));
                }
                else if (p != a && p != b && q != a && q != b && Cross(x, y, a, b, p, q))
                {
                    crossing.Enqueue((p, q));
                }
            }
            return triangles.Exists(t => FindEdge(t, a, b) >= 0 || FindEdge(t, b, a) >= 0);
        }

        /// <summary>
        /// Lawson: flips every edge that is not constrained and not locally Delaunay until none is
        /// left.
        /// </summary>
        private static void RestoreDelaunay(List<int[]> triangles, double[] x, double[] y, HashSet<long> constrained)
        {
            bool flipped = true;
            for (int flips = 0; flipped && flips < k_maxFlips; flips++)
            {
                flipped = false;
                for (int i = 0; i < triangles.Count && !flipped; i++)
                {
                    for (int k = 0; k < 3 && !flipped; k++)
                    {
                        int u = triangles[i][k], v = triangles[i][(k + 1) % 3];
                        int[] other = triangles.Find(o => FindEdge(o, v, u) >= 0);
                        if (other == null || constrained.Contains(Key(u, v)))
                        {
                            continue;
                        }
                        int q = other[(FindEdge(other, v, u) + 2) % 3];
                        if (InCircle(x, y, u, v, triangles[i][(k + 2) % 3], q) > k_epsilon)
                        {
                            int p;
                            flipped = Flip(triangles, x, y, u, v, out p, out q);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the two triangles on edge u-v by the two on the other diagonal p-q of their
        /// quad; false (nothing changed) when the quad is not strictly convex.
        /// </summary>
        private static bool Flip(List<int[]> triangles, double[] x, double[] y, int u, int v, out int p, out int q)
        {
            int[] t1 = triangles.Find(t => FindEdge(t, u, v) >= 0);
            int[] t2 = triangles.Find(t => FindEdge(t, v, u) >= 0);
            p = -1;
            q = -1;
            if (t1 == null || t2 == null)
            {
                return false;
            }
            p = t1[(FindEdge(t1, u, v) + 2) % 3];
            q = t2[(FindEdge(t2, v, u) + 2) % 3];
            if (!Cross(x, y, p, q, u, v))
            {
                return false;
            }
            t1[0] = u; t1[1] = q; t1[2] = p;
            t2[0] = q; t2[1] = v; t2[2] = p;
            return true;
        }

        /// <summary>
        /// Where directed edge u-v starts in t, or -1.
        /// </summary>
        private static int FindEdge(int[] t, int u, int v)
        {
            for (int k = 0; k < 3; k++)
            {
                if (t[k] == u && t[(k + 1) % 3] == v)
                {
                    return k;
                }
            }
            return -1;
        }

        private static long Key(int u, int v)
        {
            return ((long)Math.Min(u, v) << 32) | (uint)Math.Max(u, v);
        }

        private static double Orient(double[] x, double[] y, int a, int b, int c)
        {
            return (x[b] - x[a]) * (y[c] - y[a]) - (y[b] - y[a]) * (x[c] - x[a]);
        }

        /// <summary>
        /// True when segments a-b and c-d cross at a point inside both.
        /// </summary>
        private static bool Cross(double[] x, double[] y, int a, int b, int c, int d)
        {
            double o1 = Orient(x, y, a, b, c), o2 = Orient(x, y, a, b, d);
            double o3 = Orient(x, y, c, d, a), o4 = Orient(x, y, c, d, b);
            return ((o1 > k_epsilon && o2 < -k_epsilon) || (o1 < -k_epsilon && o2 > k_epsilon))
                && ((o3 > k_epsilon && o4 < -k_epsilon) || (o3 < -k_epsilon && o4 > k_epsilon));
        }

        /// <summary>
        /// Positive when d lies inside the circumcircle of the counter-clockwise triangle a, b, c.
        /// </summary>
        private static double InCircle(double[] x, double[] y, int a, int b, int c, int d)
        {
            double adx = x[a] - x[d], ady = y[a] - y[d];
            double bdx = x[b] - x[d], bdy = y[b] - y[d];
            double cdx = x[c] - x[d], cdy = y[c] - y[d];
            return (adx * adx + ady * ady) * (bdx * cdy - cdx * bdy)
                - (bdx * bdx + bdy * bdy) * (adx * cdy - cdx * ady)
                + (cdx * cdx + cdy * cdy) * (adx * bdy - bdx * ady);
        }

        /// <summary>
        /// Even-odd rule over the constrained edges: inside the outline and outside every hole.
        /// </summary>
        private static bool IsInside(List<TriangulationConstraint> edges, double px, double py)
        {
            bool inside = false;
            foreach (TriangulationConstraint edge in edges)
            {
                TriangulationPoint a = edge.P, b = edge.Q;
                if ((a.Y > py) != (b.Y > py) && px < (b.X - a.X) * (py - a.Y) / (b.Y - a.Y) + a.X)
                {
                    inside = !inside;
                }
            }
            return inside;
        }
    }
}
