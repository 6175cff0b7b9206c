/*
 * A point in any number of dimensions, the corner type of HRect and the key type of KDTree.
 */
using System;

namespace ZenreZo.Algorithms.KdTree
{
    class HPoint
    {
        public double[] coord;

        public HPoint(int n)
        {
            coord = new double[n];
        }

        // Copies the coordinates, so the copy never shares its array with this point.
        public object clone()
        {
            HPoint p = new HPoint(coord.Length);
            Array.Copy(coord, p.coord, coord.Length);
            return p;
        }
    }
}
