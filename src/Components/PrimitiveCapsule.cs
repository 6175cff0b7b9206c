/*
 * Builds a capsule collision body for level geometry at the rotated collider center plus the
 * transform position. It takes the transform's orientation, joins the building collision group
 * with zero kinetic friction, and is added to the physics space when constructed.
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
    class PrimitiveCapsule : PrimitivePhysicsBody
    {
        public PrimitiveCapsule(NRDataLibrary.Transform t, NRDataLibrary.CapsuleCollider c)
        {
            Vector3 transformedOffset = Vector3.Transform(c.Center, t.Rotation);
            Vector3 pos = transformedOffset + t.Position;
            // The collider's Height is passed as the capsule's length argument and its Radius as
            // the radius.
            Capsule capsule = new Capsule(pos, c.Height, c.Radius)
            {
                CollisionInformation =
                    {
                        CollisionRules = {Group = CollisionGroupManager.Instance.BuildingCollisionGroup}
                    },
                OrientationMatrix = BepuConversionUtility.RotationMatrix(t.Rotation),
                Material = new Material { KineticFriction = 0f },
            };
            Body = capsule;
            PhysicsEnabled = true;

            Game1.Instance.PhysicsSystem.Add(Body);
        }
    }
}
