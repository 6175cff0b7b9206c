/*
 * Wraps one dynamic box body in the game's physics space: created with the box's position,
 * dimensions and mass and added to the space at once; Dispose removes it. Tag reaches the body, so
 * collision and overlap code finds the owner through the physics entity. The body keeps its
 * reference after Dispose, as components still holding this one may read it.
 */
using BEPUphysics.Collidables.Events;
using BEPUphysics.Collidables.MobileCollidables;
using BEPUphysics.Entities.Prefabs;
using Microsoft.Xna.Framework;

namespace ZenreZo.Components
{
    public class PhysicsBody : Component
    {
        public PhysicsBody(Vector3 position, Vector3 dimensions, float mass)
        {
            Dimensions = dimensions;
            Body = new Box(position, dimensions.X, dimensions.Y, dimensions.Z, mass);
            Game1.Instance.PhysicsSystem.Add(Body);
        }

        #region Properties

        public BEPUphysics.Entities.Entity Body { get; private set; }

        public Vector3 Dimensions { get; private set; }
        public float Width { get { return Dimensions.X; } }
        public float Height { get { return Dimensions.Y; } }
        public float HalfWidth { get { return Dimensions.X / 2; } }
        public float HalfHeight { get { return Dimensions.Y / 2; } }

        public BoundingBox BoundingBox { get { return Body.CollisionInformation.BoundingBox; } }

        public object Tag
        {
            get { return Body.Tag; }
            set { Body.Tag = value; }
        }

        public Vector3 Position
        {
            get { return Body.Position; }
            set { Body.Position = value; }
        }

        public Quaternion Rotation
        {
            get { return Body.Orientation; }
            set { Body.Orientation = value; }
        }

        /// <summary>
        /// Only the rotation of a matrix set here is kept; its translation is ignored.
        /// </summary>
        public Matrix Orientation
        {
            get { return Matrix.CreateFromQuaternion(Body.Orientation); }
            set { Body.Orientation = Quaternion.CreateFromRotationMatrix(value); }
        }

        public Vector3 Velocity
        {
            get { return Body.LinearVelocity; }
            set { Body.LinearVelocity = value; }
        }

        public bool IsAffectedByGravity
        {
            get { return Body.IsAffectedByGravity; }
            set { Body.IsAffectedByGravity = value; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Sets the velocity; while gravity acts on the body its vertical speed is kept.
        /// </summary>
        public void Move(Vector3 velocity)
        {
            if (IsAffectedByGravity) velocity.Y = Body.LinearVelocity.Y;
            Body.LinearVelocity = velocity;
        }

        public void ApplyImpulse(Vector3 impulse)
        {
            Body.ApplyImpulse(Body.Position, impulse);
        }

        public void AddCollisionHandler(CollisionEventHandler<EntityCollidable> initialCollisionHandler, CollisionEventHandler<EntityCollidable> collisionEndedHandler = null)
        {
            Body.CollisionInformation.Events.InitialCollisionDetected += initialCollisionHandler;
            if (collisionEndedHandler != null) Body.CollisionInformation.Events.CollisionEnded += collisionEndedHandler;
        }

        public override void Dispose()
        {
            Game1.Instance.PhysicsSystem.Remove(Body);
            base.Dispose();
        }

        #endregion
    }
}
