using System;
using Microsoft.Xna.Framework;

namespace ZenreZo.Utility
{
    public static class VectorMath
    {
        /// <summary>
        ///     Returns the angle between v1 and v2.
        /// </summary>
        public static float AngleBetween(Vector3 v1, Vector3 v2)
        {
            float angle;
            VectorMath.AngleBetween(ref v1, ref v2, out angle);
            return angle;
        }

        /// <summary>
        ///     Compute the angle between vectors v1 and v2.
        /// </summary>
        /// <param name="v1">
        ///     First vector.
        /// </param>
        /// <param name="v2">
        ///     Second vector.
        /// </param>
        /// <param name="angle">
        ///     The angle.
        /// </param>
        public static void AngleBetween(ref Vector3 v1, ref Vector3 v2, out float angle)
        {
            float dot;
            Vector3 cross;

            Vector3.Cross(ref v1, ref v2, out cross);
            Vector3.Dot(ref v1, ref v2, out dot);

            angle = (float)Math.Atan2(cross.Length(), dot);
        }
    }
}
