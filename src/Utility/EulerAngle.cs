/*
 * Stores yaw, pitch and roll in radians and caches the matching quaternion. Setters and Rotate
 * only mark the cache dirty, and the Quaternion getter rebuilds it the next time it is read. Up,
 * Forward and Right rotate the basis vectors through that getter, so they always reflect the
 * current angles. CreateFromQuaternion works in the other direction. It rotates Forward and Up by
 * a quaternion, reads pitch and yaw off the forward vector through AngleTo, and then recovers roll
 * from the up vector. Because this is a struct, each copy carries its own cache and dirty flag.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ZenreZo.Utility
{
    /// <summary>
    /// A Euler Angle (Yaw Pitch Roll)
    /// </summary>
    public struct EulerAngle
    {
        private float _y;
        private float _p;
        private float _r;
        /// <summary>
        /// default(EulerAngle) has all zero fields, so its cached quaternion is (0,0,0,0) rather
        /// than identity until a setter or Rotate marks it dirty.
        /// </summary>
        private bool dirty;
        private Quaternion _quaternion;

        /// <summary>
        /// Gets or Sets the value of the Y axis.
        /// </summary>
        public float Y
        {
            get { return _y; }
            set
            {
                _y = value;
                dirty = true;
            }
        }

        /// <summary>
        /// Gets or Sets the value of the P axis.
        /// </summary>
        public float P
        {
            get { return _p; }
            set
            {
                _p = value;
                dirty = true;
            }
        }

        /// <summary>
        /// Gets or Sets the Value of the R axis
        /// </summary>
        public float R
        {
            get { return _r; }
            set
            {
                _r = value;
                dirty = true;
            }
        }

        /// <summary>
        /// Gets the Directional vector for Up.
        /// </summary>
        public Vector3 Up
        {
            get
            {
                // Reading through the property refreshes a stale cache before rotating.
                return Vector3.Transform(Vector3.Up, Quaternion);
            }
        }

        /// <summary>
        /// Gets the Directional vector for Forward.
        /// </summary>
        public Vector3 Forward
        {
            get
            {
                return Vector3.Transform(Vector3.Forward, Quaternion);
            }
        }

        /// <summary>
        /// Gets the Directional vector for Right.
        /// </summary>
        public Vector3 Right
        {
            get
            {
                return Vector3.Transform(Vector3.Right, Quaternion);
            }
        }

        /// <summary>
        /// Creates a new Euler Angle.
        /// </summary>
        /// <param name="yaw">The value around the Y Axis</param>
        /// <param name="pitch">The value around the P Axis.</param>
        /// <param name="rotation">The value around the R Axis.</param>
        public EulerAngle(float yaw, float pitch, float rotation)
        {
            _y = yaw;
            _p = pitch;
            _r = rotation;
            // The cache is filled directly, so the flag starts false.
            _quaternion = Quaternion.CreateFromYawPitchRoll(_y, _p, _r);
            dirty = false;
        }

        /// <summary>
        /// Modifies the Euler Angle by the amounts provided.
        /// </summary>
        /// <param name="yaw"></param>
        /// <param name="pitch"></param>
        /// <param name="rotate"></param>
        public void Rotate(float yaw, float pitch, float rotate)
        {
            // The deltas are added with no wrapping, so the angles may grow past 2π. The rebuilt
            // quaternion is still correct because rotation is periodic.
            _y += yaw;
            _p += pitch;
            _r += rotate;
            dirty = true;
        }

        /// <summary>
        /// Gets the Euler angle as a quaternion.
        /// </summary>
        public Quaternion Quaternion
        {
            get
            {
                if (dirty)
                {
                    // Y feeds yaw, P feeds pitch and R feeds roll.
                    _quaternion = Quaternion.CreateFromYawPitchRoll(Y, P, R);
                    dirty = false;
                }
                return _quaternion;
            }
        }

        /// <summary>
        /// Creates an Euler Angle From a Quaternion.
        /// </summary>
        /// <param name="quaternion"></param>
        /// <returns></returns>
        public static EulerAngle CreateFromQuaternion(Quaternion quaternion)
        {
            Vector3 euler = new Vector3();

            Vector3 forward = Vector3.Transform(Vector3.Forward, quaternion);
            Vector3 up = Vector3.Transform(Vector3.Up, quaternion);

            // Measured from the origin, this gives the forward vector's pitch in X and its yaw in
            // Y.
            euler = AngleTo(Vector3.Zero, forward);

            // These are exact float comparisons, so only a forward vector whose normalized Y is
            // exactly ±1 gets here. Yaw is then taken from the up vector and roll is set to 0.
            if (euler.X == MathHelper.PiOver2)
            {
                euler.Y = (float)Math.Atan2(up.X, up.Z);
                euler.Z = 0;
            }
            else if (euler.X == -MathHelper.PiOver2)
            {
                euler.Y = (float)Math.Atan2(-up.X, -up.Z);
                euler.Z = 0;
            }
            else
            {
                // Undoing yaw and then pitch leaves only roll on the up vector, which atan2 then
                // reads.
                up = Vector3.Transform(up, Matrix.CreateRotationY(-euler.Y));
                up = Vector3.Transform(up, Matrix.CreateRotationX(-euler.X));
                euler.Z = (float)Math.Atan2(-up.X, up.Y);
            }

            // The vector's components are reordered to match the constructor's yaw, pitch, roll
            // order.
            return new EulerAngle(euler.Y, euler.X, euler.Z);
        }

        /// <summary>
        /// Gets the orientaion of a vector pointing from one position to another position
        /// </summary>
        /// <param name="from">Origin of the vector</param>
        /// <param name="location">Destination point of the vector</param>
        /// <returns>Returns the euler angle caused by the direction vector.</returns>
        public static Vector3 AngleTo(Vector3 from, Vector3 location)
        {
            Vector3 angle = new Vector3();
            // Equal points give a zero vector, and normalizing it yields NaN components.
            Vector3 v3 = Vector3.Normalize(location - from);

            // Asin limits pitch to [-π/2, π/2]. Yaw is atan2(-x, -z), so a direction along -Z
            // (Forward) gives yaw 0.
            angle.X = (float)Math.Asin(v3.Y);
            angle.Y = (float)Math.Atan2(-v3.X, -v3.Z);

            return angle;
        }
    }
}
