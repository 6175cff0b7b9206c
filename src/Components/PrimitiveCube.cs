/*
 * Builds a box collision body for one piece of level geometry from a transform and a box collider,
 * and, if enabled, adds it to the physics space when it is constructed. The box sits at the collider's
 * center after rotating it into world space, takes the transform's orientation, and has its size
 * scaled per axis by the transform's scale. It joins the building collision group with zero
 * kinetic friction and is tagged with this component.
 */
using BEPUphysics;
using BEPUphysics.CollisionTests.CollisionAlgorithms.GJK;
using BEPUphysics.Entities;
using BEPUphysics.Entities.Prefabs;
using BEPUphysics.Materials;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ZenreZo.Utility;

namespace ZenreZo.Components
{
    class PrimitiveCube : PrimitivePhysicsBody
    {
        public NRDataLibrary.Transform Transform;

        /// <summary>
        /// The two-argument form always passes true for the enabled flag.
        /// </summary>
        public PrimitiveCube(NRDataLibrary.Transform t, NRDataLibrary.BoxCollider c)
            : this(t, c, true)
        {
        }

        public PrimitiveCube(NRDataLibrary.Transform transform, NRDataLibrary.BoxCollider boxCollider, bool enabled)
        {
            Transform = transform;
            // The body is added to the physics space further down only when the flag is set.
            PhysicsEnabled = enabled;

            // The collider center is a local offset, so it is rotated by the transform's rotation
            // before the world position is added.
            Vector3 transformedOffset = Vector3.Transform(boxCollider.Center, transform.Rotation);
            Vector3 pos = transformedOffset + transform.Position;

            // Each collider size is multiplied by the matching scale axis, so size (2, 1, 2) with
            // scale (3, 1, 1) gives a 6 by 1 by 2 box.
            Box box = new Box(pos, boxCollider.Size.X * transform.Scale.X, boxCollider.Size.Y * transform.Scale.Y, boxCollider.Size.Z * transform.Scale.Z)
                          {
                              CollisionInformation =
                              {
                                  CollisionRules = { Group = CollisionGroupManager.Instance.BuildingCollisionGroup }
                              },
                              OrientationMatrix = BepuConversionUtility.RotationMatrix(transform.Rotation),
                              Material = new Material {KineticFriction = 0.0f, },
                              Tag = this
                          };

            Body = box;
            // The tag lets code holding the physics entity get back to this component.
            Body.Tag = this;

            if (PhysicsEnabled) Game1.Instance.PhysicsSystem.Add(Body);
        }
    }
}
