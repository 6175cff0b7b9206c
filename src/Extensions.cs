/*
 * Gathers static helpers: listing an enum type's values, splitting a flags value, breaking a
 * bounding box or quaternion into simpler numbers, and a sphere query against a BEPU physics
 * space. The sphere query first asks the broad phase for every entry whose box meets the sphere's
 * swept box, then runs an exact convex cast against each entity candidate, so only bodies the
 * sphere really touches are returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BEPUphysics;
using BEPUphysics.BroadPhaseEntries;
using BEPUphysics.CollisionShapes.ConvexShapes;
using BEPUphysics.DataStructures;
using BEPUphysics.Entities;
using BEPUphysics.MathExtensions;

using BEPUphysics.ResourceManagement;

using Microsoft.Xna.Framework;

namespace ZenreZo
{
    public static class Extensions
    {
        public static Enum[] GetEnumValues(Type enumType)
        {
            if (enumType.BaseType == typeof(Enum))
            {
                // Only public static fields are the named values; the filter leaves out the
                // instance field that holds an enum's underlying value.
                var fields = enumType.GetFields(BindingFlags.Static | BindingFlags.Public);
                var values = new Enum[fields.Length];
                for (var i = 0; i < values.Length; i++)
                    values[i] = (Enum)fields[i].GetValue(null);
                return values;
            }
            throw new Exception("Given type is not an Enum type");
        }

        /// <summary>
        /// Relies on Enum.ToString writing a combined flags value as names joined by ", ", so Red |
        /// Blue gives "Red, Blue" and parses back into two values of T. A value with no matching
        /// name is written as a number, which Enum.Parse also accepts, and Parse throws if a name
        /// does not exist in T.
        /// </summary>
        public static IEnumerable<T> GetFlags<T>(this Enum flagEnum) where T : struct
        {
            //I prefer to use this method instead of NET 4.0 implementation as it will allow me to fliter values if necessary
            return from string flag in flagEnum.ToString().Split(new[] { ", " }, StringSplitOptions.None)
                   select (T)Enum.Parse(typeof(T), flag);
        }

        public static void Decompose( this BoundingBox bb, out Vector3 center, out float halfWidth, out float halfHeight, out float halfLength )
        {
            // Center is Min plus half the span: for Min (0,0,0) and Max (4,2,6) the center is
            // (2,1,3) and the half extents are 2, 1 and 3. Abs keeps the half extents positive
            // even if Min exceeds Max on an axis.
            center = bb.Min + ( bb.Max - bb.Min ) / 2f;
            halfWidth = Math.Abs( bb.Max.X - center.X );
            halfHeight = Math.Abs( bb.Max.Y - center.Y );
            halfLength = Math.Abs( bb.Max.Z - center.Z );
        }

        // From http://www.euclideanspace.com/maths/geometry/rotations/conversions/quaternionToEuler/
        public static void Decompose( this Quaternion q, out float yaw, out float pitch, out float roll )
        {
            // test reaches plus or minus 0.5 when the rotation points straight at a pole, where
            // the general formulas lose accuracy, so any value past 0.499023 in size takes the
            // pole branch.
            float test = q.X * q.Y + q.Z * q.W;

            if ( test < -0.499023f || test > 0.499023f ) // singularity at north / south pole
            {
                int sign = Math.Sign( test );
                // At a pole only one turning angle can be recovered, so it all goes into yaw and
                // pitch is set to zero; roll takes the pole's angle, as Asin gives it below.
                yaw = sign * 2 * (float)Math.Atan2( q.X, q.W );
                pitch = 0f;
                roll = sign * MathHelper.PiOver2;

                return;
            }

            float sqx = q.X * q.X;
            float sqxz = q.X * q.Z;
            float sqxw = q.X * q.W;
            float sqy = q.Y * q.Y;
            float sqyw = q.Y * q.W;
            float sqyz = q.Y * q.Z;
            float sqz = q.Z * q.Z;

            // For the identity quaternion (0,0,0,1), test is 0 and all three angles come out as 0.
            yaw = (float)Math.Atan2( 2f * sqyw - 2f * sqxz, 1f - 2f * sqy - 2f * sqz );
            pitch = (float)Math.Atan2( 2f * sqxw - 2f * sqyz, 1f - 2f * sqx - 2f * sqz );
            roll = (float)Math.Asin( 2f * test );
        }

        /// <summary>
        /// Determines all of the entities in the Space that are within a given radius.
        /// Note that this is NOT threadsafe! If you use this while updating, you're likely to die die die.
        /// </summary>
        /// <param name="space">Space to look through.</param>
        /// <param name="position">Position to center query around.</param>
        /// <param name="radius">Radius to capture entities.</param>
        /// <returns>List of entities overlapping the sphere.</returns>
        public static RawList<BEPUphysics.Entities.Entity> OverlapSphere( this Space space, Vector3 position, float radius )
        {
            // Create sphere shape used for sweep
            var sphere = new SphereShape( radius );

            // Create transform for shape, position is same as query radius
            var transform = new RigidTransform( position );

            // Create vector used for sweep. There must be *some* value here, or else nothing will be found
            // This will cause a maximum depth offset in case of shape penetration - a negative y value will
            // detect entities deeper than 'radius'
            var sweep = new Vector3( 0, -radius, 0 );

            // Calculate bounding box for shape sweep
            BoundingBox sweptBoundingBox;
            var identity = AffineTransform.Identity;
            // For radius 2 at (0,5,0), the swept box spans -2 to 2 on X and Z and 1 to 7 on Y,
            // covering the sphere both at its start and at the end of the downward sweep.
            sphere.GetSweptLocalBoundingBox( ref transform, ref identity, ref sweep, out sweptBoundingBox );

            // Get every object that may be in region
            var entries = Resources.GetBroadPhaseEntryList();
            space.BroadPhase.QueryAccelerator.BroadPhase.QueryAccelerator.GetEntries( sweptBoundingBox, entries );

            // Filter entries and store overlapped entities if any
            var overlappedEntities = Resources.GetEntityRawList();
            // Only entity collidables are kept, so static geometry and other broad-phase entries
            // are skipped, and each candidate must pass the exact sphere cast because a box
            // overlap alone can include bodies outside the sphere.
            foreach ( var entry in entries )
            {
                var collidable = entry as BEPUphysics.Collidables.MobileCollidables.EntityCollidable;
                if ( collidable != null )
                {
                    RayHit rayHit;
                    if ( collidable.ConvexCast( sphere, ref transform, ref sweep, out rayHit ) )
                    {
                        overlappedEntities.Add( collidable.Entity );
                    }
                }
            }

            // The returned list is taken from BEPU's shared resource pool rather than created with
            // new.
            return overlappedEntities;
        }
    }
}
