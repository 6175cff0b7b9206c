/*
 * Stand-in for the BEPUphysics v1 entities, prefabs, convex shapes and materials: an entity made
 * with a mass is dynamic (velocity, impulses, gravity), one made without is fixed. Only the members
 * the game calls; there is no rotation dynamics.
 */
using System;
using BEPUphysics.Collidables.MobileCollidables;
using BEPUphysics.CollisionShapes.ConvexShapes;
using BEPUphysics.Materials;
using BEPUphysics.MathExtensions;
using Microsoft.Xna.Framework;

namespace BEPUphysics.Entities
{
    public class Entity : ISpaceObject
    {
        private readonly float mass;

        protected Entity(EntityCollidable collisionInformation, Vector3 position, float mass)
        {
            CollisionInformation = collisionInformation;
            collisionInformation.Entity = this;
            Position = position;
            Orientation = Quaternion.Identity;
            Material = new Material();
            IsAffectedByGravity = true;
            this.mass = mass;
        }

        public object Tag { get; set; }
        public Vector3 Position { get; set; }
        public Quaternion Orientation { get; set; }
        public Vector3 LinearVelocity { get; set; }
        public bool IsAffectedByGravity { get; set; }
        public Material Material { get; set; }
        public EntityCollidable CollisionInformation { get; private set; }

        /// <summary>
        /// Entities made without a mass are fixed: gravity and impulses do not move them.
        /// </summary>
        public bool IsDynamic { get { return mass > 0; } }

        public Matrix3X3 OrientationMatrix
        {
            get { return new Matrix3X3(Matrix.CreateFromQuaternion(Orientation)); }
            set { Orientation = Quaternion.CreateFromRotationMatrix(value); }
        }

        /// <summary>
        /// Changes the linear velocity only; the location is not used, as entities do not spin.
        /// </summary>
        public void ApplyImpulse(Vector3 location, Vector3 impulse)
        {
            if (IsDynamic) LinearVelocity += impulse / mass;
        }
    }

    public class Entity<T> : Entity where T : EntityCollidable
    {
        protected Entity(T collisionInformation, Vector3 position, float mass)
            : base(collisionInformation, position, mass)
        {
        }

        public new T CollisionInformation { get { return (T)base.CollisionInformation; } }
    }
}

namespace BEPUphysics.Entities.Prefabs
{
    public class Box : Entity<ConvexCollidable<BoxShape>>
    {
        public Box(Vector3 position, float width, float height, float length, float mass = 0)
            : base(new ConvexCollidable<BoxShape>(new BoxShape(width, height, length)), position, mass)
        {
        }
    }

    public class Sphere : Entity<ConvexCollidable<SphereShape>>
    {
        public Sphere(Vector3 position, float radius)
            : base(new ConvexCollidable<SphereShape>(new SphereShape(radius)), position, 0)
        {
        }
    }

    public class Capsule : Entity<ConvexCollidable<CapsuleShape>>
    {
        public Capsule(Vector3 position, float length, float radius)
            : base(new ConvexCollidable<CapsuleShape>(new CapsuleShape(length, radius)), position, 0)
        {
        }
    }
}

namespace BEPUphysics.CollisionShapes.ConvexShapes
{
    /// <summary>
    /// Every shape is a box of half extents HalfSize rounded by Radius: a box has no radius, a
    /// sphere no size, a capsule a vertical segment (its local Y axis) of the given length.
    /// </summary>
    public abstract class ConvexShape
    {
        internal Vector3 HalfSize;
        internal float Radius;

        internal BoundingBox GetBoundingBox(Vector3 position, Matrix orientation)
        {
            Vector3 h = HalfSize;
            Vector3 extent = new Vector3(
                h.X * Math.Abs(orientation.M11) + h.Y * Math.Abs(orientation.M21) + h.Z * Math.Abs(orientation.M31),
                h.X * Math.Abs(orientation.M12) + h.Y * Math.Abs(orientation.M22) + h.Z * Math.Abs(orientation.M32),
                h.X * Math.Abs(orientation.M13) + h.Y * Math.Abs(orientation.M23) + h.Z * Math.Abs(orientation.M33)) + new Vector3(Radius);
            return new BoundingBox(position - extent, position + extent);
        }

        /// <summary>
        /// The box covering the shape at the transform and at the transform moved by the sweep.
        /// The space transform is not applied (the game passes the identity).
        /// </summary>
        public void GetSweptLocalBoundingBox(ref RigidTransform transform, ref AffineTransform spaceTransform, ref Vector3 sweep, out BoundingBox boundingBox)
        {
            boundingBox = GetBoundingBox(transform.Position, transform.OrientationMatrix);
            boundingBox = new BoundingBox(Vector3.Min(boundingBox.Min, boundingBox.Min + sweep), Vector3.Max(boundingBox.Max, boundingBox.Max + sweep));
        }
    }

    public class BoxShape : ConvexShape
    {
        public BoxShape(float width, float height, float length)
        {
            HalfSize = new Vector3(width, height, length) / 2;
        }
    }

    public class SphereShape : ConvexShape
    {
        public SphereShape(float radius)
        {
            Radius = radius;
        }
    }

    public class CapsuleShape : ConvexShape
    {
        public CapsuleShape(float length, float radius)
        {
            HalfSize = new Vector3(0, length / 2, 0);
            Radius = radius;
        }
    }
}

namespace BEPUphysics.Materials
{
    public class Material
    {
        public float KineticFriction { get; set; }
    }
}
