/*
 * Integer 3D coordinate with vector arithmetic, squared distance, and equality based on coordinate
 * values. Equality compares X, Y and Z rather than references. GetHashCode is built from the same
 * three values, so points that compare equal also hash alike. The == and != operators both call
 * HasSameCoordinates on the left operand.
 */
namespace ZenreZo.Algorithms.Astar
{
    public class Point3D
    {
        //------------------------------------------------
        //Constructors
        //------------------------------------------------
        /// <summary>
        /// Sets the x,y,z coordinates to given values
        /// </summary>
        public Point3D(int X, int Y, int Z)
        {
            this.X = X;
            this.Y = Y;
            this.Z = Z;
        }
        /// <summary>
        /// Sums both points.
        /// </summary>
        public Point3D(Point3D p1, Point3D p2)
        {
            // Gives the same result as operator +, e.g. (1,2,3) and (4,5,6) give (5,7,9).
            X = p1.X + p2.X;
            Y = p1.Y + p2.Y;
            Z = p1.Z + p2.Z;
        }
        //------------------------------------------------
        //Members
        //------------------------------------------------
        public int X;
        public int Y;
        public int Z;

        public static Point3D Zero = new Point3D(0, 0, 0);

        //------------------------------------------------
        //Functions
        //------------------------------------------------

        #region methods
        /// <summary>
        /// Gets the distance bewteen two points squared
        /// </summary>
        public int GetDistanceSquared(Point3D point)
        {
            int dx = X - point.X;
            int dy = Y - point.Y;
            int dz = Z - point.Z;
            // No square root is taken, so the value only suits comparisons; e.g. (1,2,3) to
            // (4,6,3) gives 9 + 16 + 0 = 25.
            return dx * dx + dy * dy + dz * dz;
        }
        /// <summary>
        /// Checks if the coordinates in the other point are the same
        /// </summary>
        public bool HasSameCoordinates(Point3D p)
        {
            return p.X == X && p.Z == Z && p.Y == Y;
        }
        #endregion

        #region overloads
        public override int GetHashCode()
        {
            // Joins the coordinates with spaces, e.g. "1 2 3", so points with equal coordinates
            // get equal hashes, matching ==.
            return (X + " " + Y + " " + Z).GetHashCode();
        }
        public override string ToString()
        {

            return X + ", " + Y + ", " + Z;
        }
        #endregion

        #region operator overloads 
        public static bool operator ==(Point3D one, Point3D two)
        {
            return one.HasSameCoordinates(two);
        }

        public static bool operator !=(Point3D one, Point3D two)
        {
            return !one.HasSameCoordinates(two);
        }

        public static Point3D operator +(Point3D one, Point3D two)
        {
            return new Point3D(one.X + two.X, one.Y + two.Y, one.Z + two.Z);
        }

        public static Point3D operator -(Point3D one, Point3D two)
        {
            // Component-wise difference, e.g. (4,6,3) - (1,2,3) = (3,4,0).
            return new Point3D(one.X - two.X, one.Y - two.Y, one.Z - two.Z);
        }
        #endregion
    }
}
