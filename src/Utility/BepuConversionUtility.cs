/*
 * Converts an XNA quaternion into the 3x3 rotation matrix type used by BEPUphysics. It goes
 * through XNA's 4x4 matrix and keeps only the rotation block.
 */
namespace ZenreZo.Utility
{
    using BEPUphysics.MathExtensions;
    using Microsoft.Xna.Framework;

    /// <summary>
    /// This class has extra utility methods to help convert glue between XNA and Bepu.
    /// </summary>
    public static class BepuConversionUtility
    {
        /// <summary>
        /// Converts a quaternion into a rotation matrix.
        /// </summary>
        /// <param name="rotation">The source rotation value.</param>
        /// <returns>A 3x3 rotation matrix.</returns>
        public static Matrix3X3 RotationMatrix(this Quaternion rotation)
        {
            // XNA builds a full 4x4 matrix, and for a pure rotation all the rotation lives in its
            // upper-left 3x3 block.
            Matrix matrix = Matrix.CreateFromQuaternion(rotation);
            // Copying M11 through M33 row by row keeps XNA's element order and drops the fourth
            // row and column.
            return new Matrix3X3(
                matrix.M11, matrix.M12, matrix.M13,
                matrix.M21, matrix.M22, matrix.M23,
                matrix.M31, matrix.M32, matrix.M33);
        }
    }
}
