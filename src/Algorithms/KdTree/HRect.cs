/*
 * Models an axis-aligned box in any number of dimensions by its lower and upper corner points, for
 * use by a k-d tree. It can clamp a point to the nearest point inside the box, intersect two boxes
 * and multiply side lengths, all axis by axis. Every method assumes min is not above max on any
 * axis and that points have the same number of dimensions as the box.
 */
using System;

namespace ZenreZo.Algorithms.KdTree
{
    class HRect
    {
        public HPoint min, max; // Vertices of hyper-rectangle

        // Hyper-rectangle in D-dimensions
        protected HRect(int ndims)
        {
            min = new HPoint(ndims);
            max = new HPoint(ndims);
        }

        // from min and max.
        protected HRect(HPoint vmin, HPoint vmax)
        {
            // Copies the corner points, so a new box never shares coordinate arrays with its
            // source.
            min = (HPoint)vmin.clone();
            max = (HPoint)vmax.clone();
        }

        // from another HRect.
        public object clone()
        {
            return new HRect(this.min, this.max);
        }

        public HPoint closest(HPoint t)
        { // Computes the closest point in the hyper-rectangle from a given reference point. 
            HPoint p = new HPoint(t.coord.Length);
            for (int i = 0; i < t.coord.Length; ++i)
            {
                // Clamps each axis: box (0,0)-(4,4) and point (5,2) give (4,2), and a point inside
                // the box is returned unchanged.
                if (t.coord[i] <= min.coord[i])
                {
                    p.coord[i] = min.coord[i];
                }
                else if (t.coord[i] >= max.coord[i])
                {
                    p.coord[i] = max.coord[i];
                }
                else
                {
                    p.coord[i] = t.coord[i];
                }
            }
            return p;
        }

        // Hyper-rectangle [-INF,INF] in D-dimensions
        public static HRect infiniteHRect(int d)
        {
            HPoint vmin = new HPoint(d), vmax = new HPoint(d);
            for (int i = 0; i < d; ++i)
            {
                vmin.coord[i] = Double.NegativeInfinity;
                vmax.coord[i] = Double.PositiveInfinity;
            }
            // On an infinite box, closest returns the point itself on every axis.
            return new HRect(vmin, vmax);
        }

        protected HRect intersection(HRect r)
        {
            /* Returns a new HRect if this HRect and r intersect, null if they are disjoint
            */

            HPoint newmin = new HPoint(min.coord.Length);
            HPoint newmax = new HPoint(min.coord.Length);

            for (int i = 0; i < min.coord.Length; ++i)
                // gets the bigger min_i of both rectangles
                newmin.coord[i] = Math.Max(min.coord[i], r.min.coord[i]);

            for (int i = 0; i < min.coord.Length; ++i)
            {
                // gets the smaller max_i of both rectangles
                newmax.coord[i] = Math.Min(max.coord[i], r.max.coord[i]);

                // Because the test uses >=, boxes that only touch count as disjoint: [0,1] and
                // [1,2] give null, while [0,2] and [1,3] give [1,2].
                if (newmin.coord[i] >= newmax.coord[i]) return null; // if one of dims of newmin is bigger than newmax then rects do not intersect!
            }
            return new HRect(newmin, newmax);
        }

        protected double area()
        {
            double rslt = 1;
            for (int i = 0; i < min.coord.Length; ++i)
            {
                // Sides of 2 and 3 give 6, and any infinite side gives infinity.
                rslt *= (max.coord[i] - min.coord[i]);
            }
            return rslt;
        }

        public string toString()
        {
            return min + "\n" + max + "\n";
        }
    }
}
