/*
 * Builds a sphere collision body for level geometry at the collider center, rotated into world
 * space and then offset by the transform position, and adds it to the physics space when
 * constructed. It joins the building collision group and has zero kinetic friction.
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
    class PrimitiveSphere : PrimitivePhysicsBody
    {

        public PrimitiveSphere(NRDataLibrary.Transform t, NRDataLibrary.SphereCollider c)
        {
            // The center is a local offset, so it is rotated before the world position is added.
            Vector3 transformedOffset = Vector3.Transform(c.Center, t.Rotation);
            Vector3 pos = transformedOffset + t.Position;
            // The radius is used as given, and the transform's scale is not read here.
            Sphere sphere = new Sphere(pos, c.Radius)
                                {
                                    CollisionInformation =
                                        {
                                            CollisionRules = {Group = CollisionGroupManager.Instance.BuildingCollisionGroup}
                                        },
                                    OrientationMatrix = BepuConversionUtility.RotationMatrix(t.Rotation),
                                    Material = new Material { KineticFriction = 0f },
                                };
            Body = sphere;
            PhysicsEnabled = true;

            Game1.Instance.PhysicsSystem.Add(Body);
        }
    }
}
