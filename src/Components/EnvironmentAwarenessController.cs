/*
 * Tracks the building geometry around one physics body by casting rays that only hit the building
 * collision group, and answers questions such as whether the body is grounded, next to a wall,
 * able to wall-run or able to grab a ledge. The directional properties all go through one
 * per-frame cache keyed by the Directions values, so each of them casts at most once between calls
 * to Update. Update clears that cache and counts the three cooldowns down, so it should run once
 * per frame before anything reads the properties. A second path sweeps broad-phase spheres along a
 * predicted trajectory and picks the nearest side face of each box it meets.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


using BEPUphysics;
using BEPUphysics.BroadPhaseEntries;
using BEPUphysics.BroadPhaseEntries.Events;
using BEPUphysics.Collidables.MobileCollidables;
using BEPUphysics.CollisionShapes.ConvexShapes;
using BEPUphysics.CollisionRuleManagement;
using BEPUphysics.BroadPhaseSystems;
using BEPUphysics.BroadPhaseSystems.Hierarchies;
using BEPUphysics.PositionUpdating;
using BEPUphysics.UpdateableSystems;

#endregion
namespace ZenreZo.Components
{
    /// <summary>
    /// Builds no physics of its own; every query reads the PhysicsBody given to the constructor and
    /// the game's shared physics Space at the moment it runs.
    /// </summary>
    public class EnvironmentAwarenessController : Component
    {
        #region Fields
        private bool drawRays = false;
		private BEPUphysics.Space physicsSystem;
		private PhysicsBody physicsBody;
		/// <summary>
		/// Lifts ray origins from the body position to head height; set once in the constructor.
		/// </summary>
		private Vector3 headOffset;
		/// <summary>
		/// Side ray length, 0.5 beyond the body's half width, so side walls are found a little
		/// before they touch.
		/// </summary>
		private float width;
		/// <summary>
		/// Ground ray length, 0.2 beyond the half height, so small gaps under the body still count
		/// as grounded.
		/// </summary>
		private float height;
		/// <summary>
		/// Sideways step per unit of the distance argument in HasWallInFrontOfDirection.
		/// </summary>
		private float frontWallWidth;
		/// <summary>
		/// Radius of the broad-phase sphere used by FindPlatforms.
		/// </summary>
		private float platformDetectorRadius = 7;
		/// <summary>
		/// The three cooldowns count down by elapsed milliseconds in Update; any value of zero or
		/// below counts as ready.
		/// </summary>
		private int ledgeGrabCooldown;
		private int wallRunCooldown;
		private int wallJumpCooldown;
		private CollisionGroupManager collisionGroupManager;
		/// <summary>
		/// One row per Directions value; column 0 says the direction was cast this frame, column 1
		/// holds whether it hit.
		/// </summary>
		private bool[,] environmentFlags;
		/// <summary>
		/// Each field is written by its matching Has... property when that property actually casts;
		/// a cached answer later in the same frame leaves it unchanged.
		/// </summary>
		public RayCastResult LeftWall;
		public RayCastResult RightWall;
		public RayCastResult BackWall;
		public RayCastResult ForwardWall;
        public RayCastResult FrontLeftWall;
        public RayCastResult FrontRightWall;
        public RayCastResult BackLeftWall;
        public RayCastResult BackRightWall;

		public RayCastResult HeadForwardWall;
        public RayCastResult HeadForwardWallLeft;
        public RayCastResult HeadForwardWallRight;

        #endregion
        #region Properties
        /// <summary>
        /// The numeric values index rows of environmentFlags, so 0 to 12 must stay within the 13
        /// rows built in the constructor.
        /// </summary>
        public enum Directions
		{
			Left = 0,
			Right = 1,
			Back = 2,
			Front = 3,
			Down = 4,
			Up = 5,
            FrontLeft = 6,
            FrontRight = 7,
            BackLeft = 8,
            BackRight = 9,

            HeadFront = 10,
            HeadFrontRight = 11,
            HeadFrontLeft = 12,
        }
		public Vector3 HeadOffset
		{
			get { return headOffset; }
			private set { headOffset = value; }
		}
		/// <summary>
		/// The setters are public so other code can start a cooldown, in milliseconds.
		/// </summary>
		public int LedgeGrabCD
		{
			get { return ledgeGrabCooldown; }
			set { ledgeGrabCooldown = value; }
		}
		public int WallRunCD
		{
			get { return wallRunCooldown; }
			set { wallRunCooldown = value; }
		}
		public int WallJumpCD
		{
			get { return wallJumpCooldown; }
			set { wallJumpCooldown = value; }
		}
		/// <summary>
		/// Casts down from the body position for the padded height; the hit goes into a local and
		/// is dropped, so no public field stores the ground contact.
		/// </summary>
		public bool IsGrounded
		{
			get
			{
				RayCastResult result = new RayCastResult();
				return this.HasWallInX((int)Directions.Down, this.physicsBody.Orientation.Down, this.height, Vector3.Zero, ref result);
			}
		}
		public bool HasWallOnLeft
		{
			get
			{
				return this.HasWallInX((int)Directions.Left, this.physicsBody.Orientation.Left, this.width, Vector3.Zero, ref this.LeftWall);
			}
		}
		public bool HasWallOnRight
		{
			get
			{
				return this.HasWallInX((int)Directions.Right, this.physicsBody.Orientation.Right, this.width, Vector3.Zero, ref this.RightWall);
			}
		}

        /// <summary>
        /// Adds Forward twice to Left, so the ray leans about 27 degrees off forward toward the
        /// left instead of 45.
        /// </summary>
        public bool HasWallOnForwardLeft
        {
            get
            {
                return this.HasWallInX((int)Directions.FrontLeft, this.physicsBody.Orientation.Left + this.physicsBody.Orientation.Forward + this.physicsBody.Orientation.Forward, this.width, Vector3.Zero, ref this.FrontLeftWall);
            }
        }
        public bool HasWallOnForwardRight
        {
            get
            {
                return this.HasWallInX((int)Directions.FrontRight, this.physicsBody.Orientation.Right + this.physicsBody.Orientation.Forward + this.physicsBody.Orientation.Forward, this.width, Vector3.Zero, ref this.FrontRightWall);
            }
        }
        /// <summary>
        /// Left plus Backward, unlike the forward diagonals, gives an even 45 degree split.
        /// </summary>
        public bool HasWallOnBackwardLeft
        {
            get
            {
                return this.HasWallInX((int)Directions.BackLeft, this.physicsBody.Orientation.Left + this.physicsBody.Orientation.Backward, this.width, Vector3.Zero, ref this.BackLeftWall);
            }
        }
        public bool HasWallOnBackwardRight
        {
            get
            {
                return this.HasWallInX((int)Directions.BackRight, this.physicsBody.Orientation.Right + this.physicsBody.Orientation.Backward, this.width, Vector3.Zero, ref this.BackRightWall);
            }
        }

        /// <summary>
        /// The OR stops at the first true, so later diagonals are not cast and their RayCastResult
        /// fields keep older values that frame.
        /// </summary>
        public bool CanHorizontalWallRun
        {
            get
            {
                return ((this.HasWallOnLeft || HasWallOnRight || HasWallOnForwardLeft) || HasWallOnForwardRight);
            }
        }

        public bool HasWallOnBack
		{
			get
			{
				return this.HasWallInX((int)Directions.Back, this.physicsBody.Orientation.Backward, this.width, Vector3.Zero, ref this.BackWall);
			}
		}
		public bool HasWallInFront
		{
			get
			{
				return this.HasWallInX((int)Directions.Front, this.physicsBody.Orientation.Forward, this.width, Vector3.Zero, ref this.ForwardWall);
			}
		}

		/// <summary>
		/// Same forward ray as HasWallInFront but started at HeadOffset, and cached under its own
		/// row.
		/// </summary>
		public bool HasWallInFrontOfHead
		{
			get
			{
				return this.HasWallInX((int)Directions.HeadFront, this.physicsBody.Orientation.Forward, this.width, this.HeadOffset, ref this.HeadForwardWall);
			}
		}
        public bool HasWallInFrontOfHeadRight
        {
            get
            {
                return this.HasWallInX((int)Directions.HeadFrontRight, this.physicsBody.Orientation.Forward + this.physicsBody.Orientation.Right, this.width, this.HeadOffset, ref this.HeadForwardWallRight);
            }
        }
        public bool HasWallInFrontOfHeadLeft
        {
            get
            {
                return this.HasWallInX((int)Directions.HeadFrontLeft, this.physicsBody.Orientation.Forward + this.physicsBody.Orientation.Left, this.width, this.HeadOffset, ref this.HeadForwardWallLeft);
            }
        }

        #endregion

        #region Constructor
        /// <summary>
        /// Example: HalfWidth 0.5, HalfHeight 1 and Height 2 give width 1.0, height 1.2,
        /// frontWallWidth 0.2 and a head offset of about 0.667 upward.
        /// </summary>
        public EnvironmentAwarenessController(PhysicsBody physicsBody) 
        {
            collisionGroupManager = CollisionGroupManager.Instance;
            physicsSystem = Game1.Instance.PhysicsSystem;
            environmentFlags = new bool[13, 2];

            this.physicsBody = physicsBody;
			this.width = physicsBody.HalfWidth + 0.5f;
			this.height = physicsBody.HalfHeight + 0.2f;
			this.frontWallWidth = physicsBody.HalfWidth / 2.5f;
			this.HeadOffset = new Vector3(0f, physicsBody.Height / 3f, 0f);

            
		}
        #endregion

        /// <summary>
        /// Determines if the player can perform a ledge grab and in which direction
        /// </summary>
        /// <param name="LedgeGrabDirection">Direction the player should straff in</param>
        /// <returns></returns>
        public bool CanGrabLedge(out Directions LedgeGrabDirection)
        {
            // Back stands for no grab; callers should read the direction only when the method
            // returns true.
            LedgeGrabDirection = Directions.Back;
            if (this.LedgeGrabCD > 0)
                return false;

            RayCastResult result;

            // Front, then front-left, then front-right; the first direction whose test passes
            // wins.
            if (HasWallInFrontOfHead)
            {
                //if we can see the air where we'd stand while front grabbing, we can front grab
                if (!this.TryGetWall(new Microsoft.Xna.Framework.Ray(this.physicsBody.Position + this.HeadOffset +
                    new Vector3(0f, 0.15f, 0f),
                    this.physicsBody.Orientation.Forward), this.width, out result))
                {
                    LedgeGrabDirection = Directions.Front;
                    return true;
                }
            }

            if (HasWallInFrontOfHeadLeft)
            {
                //if we can see the air where we'd stand while left grabbing, we can left grab
                if (!this.TryGetWall(new Microsoft.Xna.Framework.Ray(this.physicsBody.Position + this.HeadOffset +
                   new Vector3(0f, 0.15f, 0f),
                   this.physicsBody.Orientation.Forward + this.physicsBody.Orientation.Left), this.width, out result))
                {
                    LedgeGrabDirection = Directions.FrontLeft;
                    return true;
                }
            }

            if (HasWallInFrontOfHeadRight)
            {
                //if we can see the air where we'd stand while right grabbing, we can right grab
                if (!this.TryGetWall(new Microsoft.Xna.Framework.Ray(this.physicsBody.Position + this.HeadOffset +
                   new Vector3(0f, 0.15f, 0f),
                   this.physicsBody.Orientation.Forward + this.physicsBody.Orientation.Right), this.width, out result))
                {
                    LedgeGrabDirection = Directions.FrontRight;
                    return true;
                }
            }

            return false;
        }
        
        /// <summary>
        /// Limits hits to the building collision group and to dist along the ray; these casts are
        /// never cached.
        /// </summary>
        private bool TryGetWall(Ray ray, float dist, out RayCastResult result)
        {
            result = new RayCastResult();
            return RaycastFilter.FilterRaycastByGroup(ray, dist, collisionGroupManager.BuildingCollisionGroup, out result);
        }
		/// <summary>
		/// Example: frontWallWidth 0.2 and distanceToLeft 2 start a forward head-height ray 0.4 to
		/// the body's left.
		/// </summary>
		public bool HasWallInFrontOnLeft(float distanceToLeft)
		{
			return this.HasWallInFrontOfDirection(this.physicsBody.Orientation.Left, distanceToLeft);
		}
		public bool HasWallInFrontOnRight(float distanceToRight)
		{
			return this.HasWallInFrontOfDirection(this.physicsBody.Orientation.Right, distanceToRight);
		}

        #region Private Functions
        /// <summary>
        /// Shifts the origin sideways from the head, then casts forward for the side-ray length;
        /// uncached, so repeated calls cast each time.
        /// </summary>
        private bool HasWallInFrontOfDirection(Vector3 direction, float distance)
		{
			Ray ray = new Ray(this.physicsBody.Position + this.HeadOffset + 
                direction * this.frontWallWidth * distance, 
                this.physicsBody.Orientation.Forward);
			RayCastResult rayCastResult;
			if (this.TryGetWall(ray, this.width, out rayCastResult))
			{
				return true;
			}
			return false;
		}
		/// <summary>
		/// On a cached hit the result argument is not touched, so only the first query for a
		/// direction each frame refreshes its public field.
		/// </summary>
		private bool HasWallInX(int direction, Vector3 directionVector, float distance, Vector3 offsetFromCenterOfBody, ref RayCastResult result)
		{
			if (this.environmentFlags[direction, 0])
			{
				return this.environmentFlags[direction, 1];
			}
			return this.HasWallToDirection(directionVector, direction, distance, offsetFromCenterOfBody, out result);
		}
        /// <summary>
        /// Four uncached directions can cost up to four casts on the first read each frame, fewer
        /// after an early true.
        /// </summary>
        public bool IsNextToWall
        {
            get
            {
                return this.HasWallOnLeft || this.HasWallOnRight || this.HasWallOnBack || this.HasWallInFront;
            }
        }
        /// <summary>
        /// Casts from the body position plus offset and writes both cache columns before returning,
        /// so later reads that frame skip the cast.
        /// </summary>
        private bool HasWallToDirection(Vector3 direction, int directionKey, float distance, Vector3 offsetFromCenterOfBody, out RayCastResult result)
		{
			bool hasWall = false;
            
			if (this.TryGetWall(new Ray(this.physicsBody.Position + offsetFromCenterOfBody, direction), distance, out result))
			{
                
				hasWall = true;
				this.environmentFlags[directionKey, 1] = true;
			}
            
			if (this.drawRays)
			{
				Color color = hasWall ? Color.Red : Color.BlueViolet;
			}
			this.environmentFlags[directionKey, 0] = true;
			this.environmentFlags[directionKey, 1] = hasWall;
			return hasWall;
		}
		/// <summary>
		/// GetLength(0) is the 13 direction rows; both columns are reset so every direction casts
		/// again next frame.
		/// </summary>
		private void ClearEnvironmentFlags()
		{
			for (int i = 0; i < this.environmentFlags.GetLength(0); i++)
			{
				this.environmentFlags[i, 0] = false;
				this.environmentFlags[i, 1] = false;
			}
		}
        #endregion

        /// <summary>
        /// Shared corner buffer refilled by TryGetEdgeOfBoundingBox on each call;
        /// BoundingBox.GetCorners needs at least eight slots.
        /// </summary>
        Vector3[] edgeCorners = new Vector3[8];
        /// <summary>
        /// Gathers the broad-phase entries near the body and keeps only box-shaped convex
        /// collidables.
        /// </summary>
        public void FindPlatforms()
        {
            
            BoundingSphere sphere = new BoundingSphere(this.physicsBody.Position, this.platformDetectorRadius);
            IList<BroadPhaseEntry> collisions = new List<BroadPhaseEntry>();
            // The broad phase matches by bounding volumes, so entries come from box overlap with
            // the sphere, not exact shape contact.
            Game1.Instance.PhysicsSystem.BroadPhase.QueryAccelerator.GetEntries(sphere, collisions);
            foreach (BroadPhaseEntry entry in collisions)
            {
                ConvexCollidable<BoxShape> c = entry as ConvexCollidable<BoxShape>;

                if(c != null)
                {
                }
            }
        }

        /// <summary>
        /// Example: anchor (0,0,0), end (4,0,0), point (2,3,0) gives t = 2 and distance 3; point
        /// (-1,0,0) gives t = -1 and returns 1, the distance to the anchor.
        /// </summary>
        float DistanceFromPointToLineSegment(Vector3 point, Vector3 anchor, Vector3 end)
        {
            Vector3 lineSegmentDirection = (end - anchor);
            float lineLength = lineSegmentDirection.Length();
            // A zero-length segment is handled before Normalize, which cannot divide by a zero
            // length.
            if (lineSegmentDirection == Vector3.Zero)
                return (point - anchor).Length();//This is actually a point.
            lineSegmentDirection.Normalize();
            // t is how far along the segment the point projects, in world units, since the
            // direction was normalized.
            float t = Vector3.Dot(point - anchor, lineSegmentDirection);
            //Return distance to closest point on the line segment.
            if (t < 0)
                return (point - anchor).Length(); //past anchor endpoint.
            else if (t > lineLength)
                return (point - end).Length(); //past offEnd endpoint.
            return (point - (anchor + (lineSegmentDirection * t))).Length(); 
        }
        /// <summary>
        /// Samples t = 0, 0.25, 0.5 and 0.75 (four samples, 1 is excluded) and runs a broad-phase
        /// sphere query at head height for each.
        /// </summary>
        public bool TryGetVelocityForLedgeGrab(out Vector3 velocity)
        {
            #region My Ledge Grab
            
            float t;
            velocity = this.physicsBody.Velocity;
            // we predict their trajectory forward.
            for (t = 0; t < 1; t += 0.25f)
            {
                // Position + t·Velocity + t²·Gravity; example: velocity (0,5,0), gravity (0,-10,0)
                // and t = 0.5 give an offset of 0.5·(5 − 5) = 0.
                Vector3 HS = (physicsBody.Position +
                    (t * (physicsBody.Velocity + (t * Game1.Instance.PhysicsSystem.ForceUpdater.Gravity))));

                Vector3 HeadSphere = HS + HeadOffset;
                // The sphere grows with t: radii 0.5, 0.625, 0.75 and 0.875 for the four samples.
                BoundingSphere tierOneSphere = new BoundingSphere(HeadSphere, MathHelper.Lerp(0.5f, 1f, t));

                List<BroadPhaseEntry> tierOneCollisions = new List<BroadPhaseEntry>();
                Game1.Instance.PhysicsSystem.BroadPhase.QueryAccelerator.GetEntries(tierOneSphere, tierOneCollisions);

                FindClosestEdges(tierOneCollisions);
            }
            #endregion
            return true; // but don't change the velocity let it just be what it was
        }

		/// <summary>
		/// Keeps the box whose chosen side face has the nearest point to the body, scanning every
		/// box-shaped entry in the list.
		/// </summary>
		private void FindClosestEdges(List<BroadPhaseEntry> collisions)
		{
            // https://math.stackexchange.com/questions/3152827/nearest-point-on-a-box-to-a-given-point
            float closestDist = float.MaxValue;
            Vector3 point = Vector3.Zero;
            foreach (BroadPhaseEntry entry in collisions)
            {
                if (entry is ConvexCollidable<BoxShape>)
                {
                    ConvexCollidable<BoxShape> convexBox = entry as ConvexCollidable<BoxShape>;
                    // This is the entry's world-aligned bounding box, so for a rotated box the
                    // face comes from its enclosing box, not the box itself.
                    BoundingBox tier0 = entry.BoundingBox;
                    // extract from oriented bounding box to aa bounding box
                    BoundingBox edge;
                    if (TryFindClosestEdge(tier0, out edge))
                    {

                        // The flat face box is then clamped with the collidable's own orientation
                        // to get a point on it.
                        Vector3 closestPoint = ClosestPointToOBB(edge, convexBox.WorldTransform.OrientationMatrix);

                        float tempLength = Vector3.Distance(physicsBody.Position, closestPoint);
                        if (tempLength < closestDist)
                        {
                            point = closestPoint;
                            closestDist = tempLength;
                        }
                    }
                }
            }

            if (closestDist != float.MaxValue)
            {
            }
		}

        /// <summary>
        /// Treats the first output of Decompose as the centre and the three floats as extents along
        /// rot's Right, Up and Forward; the body's offset is projected on each axis and clamped to
        /// ±extent.
        /// </summary>
        private Vector3 ClosestPointToOBB(BoundingBox box, Matrix rot)
        {
            //convert aabb to obb
            Vector3 size;
            float xSize, ySize, zSize;
            Extensions.Decompose(box, out size, out xSize, out ySize, out zSize);
            Vector3 dt = physicsBody.Position - size;
            Vector3 closestPoint = size;
            // Example with identity rot: centre (0,0,0), xSize 1, body at (3,0,0) gives dist 3,
            // clamped to 1, so the point is (1,0,0).
            float dist = Vector3.Dot(dt, rot.Right);
            if (dist > xSize) dist = xSize;
            if (dist < -xSize) dist = -xSize;
            closestPoint += rot.Right * dist;
            dist = Vector3.Dot(dt, rot.Up);
            if (dist > ySize) dist = ySize;
            if (dist < -ySize) dist = -ySize;
            closestPoint += rot.Up * dist;
            dist = Vector3.Dot(dt, rot.Forward);
            if (dist > zSize) dist = zSize;
            if (dist < -zSize) dist = -zSize;
            closestPoint += rot.Forward * dist;
            return closestPoint;
        }

        /// <summary>
        /// Clamps each body coordinate into [Min, Max]; example: box (0,0,0)-(2,2,2) and body at
        /// (5,1,-3) give (2,1,0).
        /// </summary>
        private Vector3 ClosestPointToAABB(BoundingBox box)
        {
            Vector3 closestPoint = Vector3.Zero;
            Vector3 diff = Vector3.Zero;
            closestPoint.X = physicsBody.Position.X;
            if (closestPoint.X < box.Min.X) closestPoint.X = box.Min.X;
            if (closestPoint.X > box.Max.X) closestPoint.X = box.Max.X;
            closestPoint.Y = physicsBody.Position.Y;
            if (closestPoint.Y < box.Min.Y) closestPoint.Y = box.Min.Y;
            if (closestPoint.Y > box.Max.Y) closestPoint.Y = box.Max.Y;
            closestPoint.Z = physicsBody.Position.Z;
            if (closestPoint.Z < box.Min.Z) closestPoint.Z = box.Min.Z;
            if (closestPoint.Z > box.Max.Z) closestPoint.Z = box.Max.Z;
            return closestPoint;
        }

        /// <summary>
        /// Finds the closest edge
        /// </summary>
        /// <param name="box"></param>
        /// <param name="edge"></param>
        /// <returns></returns>
        private bool TryFindClosestEdge(BoundingBox box, out BoundingBox edge)
        {
            float fDist;
            BoxFace nFace;
            Vector3 boxCenter = box.Min + ((box.Max - box.Min) / 2);
            // Aims from the body toward the box centre, so the face found is the one the body
            // looks at across the box.
            Ray r = new Ray(this.physicsBody.Position, boxCenter - this.physicsBody.Position);
            // With top and bottom ignored only Left, Right, Back or Forward can come back, all
            // handled below, so the method fails only when the ray misses.
            if (IntersectRayVsBox(box, r, true, out fDist, out nFace))
            {
                if (this.TryGetEdgeOfBoundingBox(box, nFace, out edge))
                {
                    return true;
                }
            }
            edge = new BoundingBox();
            return false;
        }
        /// <summary>
        /// Returns a zero-thickness box covering one side face: the four corners of that face share
        /// one coordinate, so their min and max span the face.
        /// </summary>
        public bool TryGetEdgeOfBoundingBox(BoundingBox box, BoxFace face, out BoundingBox edge)
        {
            // Overwrites the shared edgeCorners buffer, so results must be used before the next
            // call.
            box.GetCorners(edgeCorners);
            Color color = Color.White;

            Vector3 min;
            Vector3 max;
            // Corners 0 to 3 lie on the Max.Z side, matching Forward in IntersectRayVsBox; 4 to 7
            // lie on Min.Z.
            if (face == BoxFace.Forward)
            {
                min = edgeCorners[0];
                max = edgeCorners[0];
                Vector3.Min(ref edgeCorners[1], ref min, out min);
                Vector3.Min(ref edgeCorners[2], ref min, out min);
                Vector3.Min(ref edgeCorners[3], ref min, out min);

                Vector3.Max(ref edgeCorners[1], ref max, out max);
                Vector3.Max(ref edgeCorners[2], ref max, out max);
                Vector3.Max(ref edgeCorners[3], ref max, out max);

                edge = new BoundingBox(min, max);
                return true;
            }
            else if (face == BoxFace.Back)
            {
                min = edgeCorners[4];
                max = edgeCorners[4];
                Vector3.Min(ref edgeCorners[5], ref min, out min);
                Vector3.Min(ref edgeCorners[6], ref min, out min);
                Vector3.Min(ref edgeCorners[7], ref min, out min);

                Vector3.Max(ref edgeCorners[5], ref max, out max);
                Vector3.Max(ref edgeCorners[6], ref max, out max);
                Vector3.Max(ref edgeCorners[7], ref max, out max);

                edge = new BoundingBox(min, max);
                return true;
            }
            else if (face == BoxFace.Left)
            {
                // Corners 0, 3, 4 and 7 share Min.X; the Right branch uses 1, 2, 5 and 6, which
                // share Max.X.
                min = edgeCorners[0];
                max = edgeCorners[0];
                Vector3.Min(ref edgeCorners[3], ref min, out min);
                Vector3.Min(ref edgeCorners[4], ref min, out min);
                Vector3.Min(ref edgeCorners[7], ref min, out min);

                Vector3.Max(ref edgeCorners[3], ref max, out max);
                Vector3.Max(ref edgeCorners[4], ref max, out max);
                Vector3.Max(ref edgeCorners[7], ref max, out max);

                edge = new BoundingBox(min, max);
                return true;
            }
            else if (face == BoxFace.Right)
            {
                min = edgeCorners[1];
                max = edgeCorners[1];
                Vector3.Min(ref edgeCorners[2], ref min, out min);
                Vector3.Min(ref edgeCorners[5], ref min, out min);
                Vector3.Min(ref edgeCorners[6], ref min, out min);

                Vector3.Max(ref edgeCorners[2], ref max, out max);
                Vector3.Max(ref edgeCorners[5], ref max, out max);
                Vector3.Max(ref edgeCorners[6], ref max, out max);

                edge = new BoundingBox(min, max);
                return true;
            }

            // Top, Bottom and None have no edge here.
            edge = new BoundingBox();
            return false;
        }

        /// <summary>
        /// Finds where the ray enters the box, then names the face whose plane is closest to that
        /// hit point.
        /// </summary>
        private bool IntersectRayVsBox(BoundingBox a_kBox, Ray a_kRay, bool ignoreTopAndBottom, out float a_fDist, out BoxFace a_nFace)
        {
            //Initialization
            a_nFace = BoxFace.None;
            a_fDist = System.Single.MaxValue;

            //Calculate intersection point
            {
                // Null means the ray misses the box; otherwise it is the distance along the ray's
                // direction to the entry point.
                float? t = a_kRay.Intersects(a_kBox);

                //Was no intersection, go home
                if (!t.HasValue)
                    return false;

                //Save the distance
                a_fDist = t.Value;
            }

            //Get the intersection point
            Vector3 vHit = a_kRay.Position + a_kRay.Direction * a_fDist;

            //Calculate distance to side from intersection point
            Vector3 vToMin = vHit - a_kBox.Min;
            // Absolute gaps from the hit point to the min and max planes on each axis; the face
            // with the smallest gap wins.
            Vector3 vToMax = vHit - a_kBox.Max;
            vToMin.X = Math.Abs(vToMin.X);
            vToMin.Y = Math.Abs(vToMin.Y);
            vToMin.Z = Math.Abs(vToMin.Z);
            vToMax.X = Math.Abs(vToMax.X);
            vToMax.Y = Math.Abs(vToMax.Y);
            vToMax.Z = Math.Abs(vToMax.Z);

            //Start with left side
            a_nFace = BoxFace.Left;
            // Faces are tried Left, Right, Bottom, Top, Back, Forward with strict less-than, so an
            // earlier face keeps a tie, as at an edge. Example: box (0,0,0)-(2,2,2) hit at
            // (2,1,0.5) gives gaps X 2 and 0, Z 0.5 and 1.5, so Right.
            float fMin = vToMin.X;

            //Check right side
            if (vToMax.X < fMin)
            {
                a_nFace = BoxFace.Right;
                fMin = vToMax.X;
            }

            //Check top and bottom
            if (!ignoreTopAndBottom)
            {
                // Skipped when ignoreTopAndBottom is set, so a hit on the top plane is given to
                // the nearest side face instead.
                if (vToMin.Y < fMin)
                {
                    a_nFace = BoxFace.Bottom;
                    fMin = vToMin.Y;
                }
                if (vToMax.Y < fMin)
                {
                    a_nFace = BoxFace.Top;
                    fMin = vToMax.Y;
                }
            }

            //Check back and forth
            if (vToMin.Z < fMin)
            {
                a_nFace = BoxFace.Back;
                fMin = vToMin.Z;
            }
            if (vToMax.Z < fMin)
            {
                a_nFace = BoxFace.Forward;
                fMin = vToMin.Z;
            }
            return true;
        }

        /// <summary>
        /// Runs once per frame: it resets the cache and then advances the cooldowns before the base
        /// update.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            // Clearing first makes the first directional query after this frame's Update cast a
            // fresh ray.
            this.ClearEnvironmentFlags();
            // Only positive values are reduced, so one step can overshoot below zero, e.g. 10 − 16
            // = −6, which still reads as ready.
            if (this.LedgeGrabCD > 0)
                this.LedgeGrabCD = this.LedgeGrabCD - gameTime.ElapsedGameTime.Milliseconds;
            if (this.WallRunCD > 0)
                this.WallRunCD = this.WallRunCD - gameTime.ElapsedGameTime.Milliseconds;
            if (this.WallJumpCD > 0)
                this.WallJumpCD = this.WallJumpCD - gameTime.ElapsedGameTime.Milliseconds;
            base.Update(gameTime);
        }
	}
}
