/*
 * Stand-in for the BEPUphysics v1 collidables (BroadPhaseEntry, StaticMesh, EntityCollidable,
 * ConvexCollidable), their contact events and the collision rules and groups. Collisions work on
 * axis-aligned boxes: a collidable pushes a box out along the shortest way. Ray casts test the real
 * shapes (a capsule as its box).
 */
using System;
using System.Collections.Generic;
using BEPUphysics.Collidables;
using BEPUphysics.Collidables.Events;
using BEPUphysics.CollisionRuleManagement;
using BEPUphysics.CollisionShapes.ConvexShapes;
using BEPUphysics.Entities;
using BEPUphysics.Materials;
using BEPUphysics.MathExtensions;
using BEPUphysics.NarrowPhaseSystems.Pairs;
using Microsoft.Xna.Framework;

namespace BEPUphysics.BroadPhaseEntries
{
    public abstract class BroadPhaseEntry
    {
        protected BroadPhaseEntry()
        {
            CollisionRules = new CollisionRules();
        }

        public CollisionRules CollisionRules { get; private set; }

        public abstract BoundingBox BoundingBox { get; }

        /// <summary>
        /// Nearest hit within maximumLength (in lengths of the ray direction). A ray that starts
        /// inside a shape does not hit that shape.
        /// </summary>
        public abstract bool RayCast(Ray ray, float maximumLength, out RayHit rayHit);

        /// <summary>
        /// Sweeps the bounding box of the shape from the transform along the sweep against this
        /// entry's bounding box; a start inside it is a hit at T = 0.
        /// </summary>
        public bool ConvexCast(ConvexShape castShape, ref RigidTransform startingTransform, ref Vector3 sweep, out RayHit hit)
        {
            BoundingBox cast = castShape.GetBoundingBox(Vector3.Zero, startingTransform.OrientationMatrix);
            BoundingBox box = BoundingBox;
            float t;
            Vector3 normal;
            bool found = RayBox(startingTransform.Position - (box.Min + box.Max) / 2, sweep, (box.Max - box.Min) / 2 + cast.Max, out t, out normal) && t <= 1;
            t = Math.Max(t, 0);
            hit = new RayHit { T = t, Location = startingTransform.Position + sweep * t, Normal = normal };
            return found;
        }

        /// <summary>
        /// Where the line o + t d enters the box from -h to h (t below 0 when o is inside) and the
        /// normal of the face entered; false when the line misses the box or it lies behind.
        /// </summary>
        internal static bool RayBox(Vector3 o, Vector3 d, Vector3 h, out float t, out Vector3 normal)
        {
            float near = float.MinValue, far = float.MaxValue;
            normal = Vector3.Zero;
            t = 0;
            for (int i = 0; i < 3; i++)
            {
                Vector3 axis = i == 0 ? Vector3.UnitX : i == 1 ? Vector3.UnitY : Vector3.UnitZ;
                float oi = Vector3.Dot(o, axis), di = Vector3.Dot(d, axis), hi = Vector3.Dot(h, axis);
                if (Math.Abs(di) < 1e-9f)
                {
                    if (Math.Abs(oi) > hi) return false;
                    continue;
                }
                float t1 = (-hi - oi) / di, t2 = (hi - oi) / di;
                if (Math.Min(t1, t2) > near)
                {
                    near = Math.Min(t1, t2);
                    normal = di > 0 ? -axis : axis;
                }
                far = Math.Min(far, Math.Max(t1, t2));
            }
            t = near;
            return near <= far && far >= 0;
        }
    }
}

namespace BEPUphysics.Collidables
{
    public abstract class Collidable : BroadPhaseEntries.BroadPhaseEntry
    {
        /// <summary>
        /// Moves the box out of this collidable; false when the two do not touch.
        /// </summary>
        internal abstract bool PushOut(ref BoundingBox box);
    }

    public abstract class StaticCollidable : Collidable
    {
        protected StaticCollidable()
        {
            Material = new Material();
        }

        public Material Material { get; private set; }
    }

    public class StaticMesh : StaticCollidable, ISpaceObject
    {
        private readonly Vector3[] vertices;
        private readonly int[] indices;
        private readonly BoundingBox boundingBox;

        public StaticMesh(Vector3[] vertices, int[] indices, AffineTransform worldTransform)
        {
            this.vertices = new Vector3[vertices.Length];
            Vector3.Transform(vertices, ref worldTransform.Matrix, this.vertices);
            this.indices = indices;
            boundingBox = BoundingBox.CreateFromPoints(this.vertices);
        }

        public override BoundingBox BoundingBox { get { return boundingBox; } }

        public override bool RayCast(Ray ray, float maximumLength, out RayHit rayHit)
        {
            rayHit = new RayHit { T = float.MaxValue };
            for (int i = 0; i + 2 < indices.Length; i += 3)
            {
                Vector3 a = vertices[indices[i]], e1 = vertices[indices[i + 1]] - a, e2 = vertices[indices[i + 2]] - a;
                Vector3 p = Vector3.Cross(ray.Direction, e2), s = ray.Position - a, q = Vector3.Cross(s, e1);
                float det = Vector3.Dot(e1, p);
                if (Math.Abs(det) < 1e-12f) continue;
                float u = Vector3.Dot(s, p) / det, v = Vector3.Dot(ray.Direction, q) / det, t = Vector3.Dot(e2, q) / det;
                if (u < 0 || v < 0 || u + v > 1 || t < 0 || t > maximumLength || t >= rayHit.T) continue;
                Vector3 normal = Vector3.Normalize(Vector3.Cross(e1, e2));
                rayHit = new RayHit { T = t, Location = ray.Position + ray.Direction * t, Normal = Vector3.Dot(normal, ray.Direction) > 0 ? -normal : normal };
            }
            return rayHit.T != float.MaxValue;
        }

        /// <summary>
        /// Each triangle the box meets pushes it along the triangle's normal, to the side the box
        /// centre is on.
        /// </summary>
        internal override bool PushOut(ref BoundingBox box)
        {
            bool touched = false;
            if (!box.Intersects(boundingBox)) return false;
            for (int i = 0; i + 2 < indices.Length; i += 3)
            {
                Vector3 a = vertices[indices[i]], b = vertices[indices[i + 1]], c = vertices[indices[i + 2]];
                if (!box.Intersects(new BoundingBox(Vector3.Min(a, Vector3.Min(b, c)), Vector3.Max(a, Vector3.Max(b, c))))) continue;
                Vector3 normal = Vector3.Cross(b - a, c - a);
                if (normal.LengthSquared() < 1e-12f) continue;
                normal.Normalize();
                Vector3 center = (box.Min + box.Max) / 2, extent = (box.Max - box.Min) / 2;
                float side = Vector3.Dot(center - a, normal);
                if (side < 0)
                {
                    normal = -normal;
                    side = -side;
                }
                float depth = Math.Abs(normal.X) * extent.X + Math.Abs(normal.Y) * extent.Y + Math.Abs(normal.Z) * extent.Z - side;
                if (depth <= 0) continue;
                box = new BoundingBox(box.Min + normal * depth, box.Max + normal * depth);
                touched = true;
            }
            return touched;
        }
    }
}

namespace BEPUphysics.Collidables.MobileCollidables
{
    public class EntityCollidable : Collidable
    {
        internal readonly ConvexShape Shape;
        private BoundingBox boundingBox;
        private Vector3 boxPosition;
        private Quaternion boxOrientation;

        protected EntityCollidable(ConvexShape shape)
        {
            Shape = shape;
            Events = new ContactEventManager<EntityCollidable>(this);
        }

        public Entity Entity { get; internal set; }

        public ContactEventManager<EntityCollidable> Events { get; private set; }

        public RigidTransform WorldTransform { get { return new RigidTransform(Entity.Position, Entity.Orientation); } }

        /// <summary>
        /// Computed again only when the entity has moved or turned.
        /// </summary>
        public override BoundingBox BoundingBox
        {
            get
            {
                if (Entity.Position != boxPosition || Entity.Orientation != boxOrientation)
                {
                    boxPosition = Entity.Position;
                    boxOrientation = Entity.Orientation;
                    boundingBox = Shape.GetBoundingBox(boxPosition, Entity.OrientationMatrix);
                }
                return boundingBox;
            }
        }

        /// <summary>
        /// Tests in the shape's own frame, so the normal is that of the (oriented) face hit.
        /// </summary>
        public override bool RayCast(Ray ray, float maximumLength, out RayHit rayHit)
        {
            Matrix orientation = Entity.OrientationMatrix;
            Matrix inverse = Matrix.Transpose(orientation);
            Vector3 o = Vector3.TransformNormal(ray.Position - Entity.Position, inverse);
            Vector3 d = Vector3.TransformNormal(ray.Direction, inverse);
            float t;
            Vector3 normal;
            bool hit;
            if (Shape.HalfSize == Vector3.Zero)
            {
                float a = d.LengthSquared(), b = Vector3.Dot(o, d), c = o.LengthSquared() - Shape.Radius * Shape.Radius;
                t = (-b - (float)Math.Sqrt(b * b - a * c)) / a;
                normal = o + d * t;
                hit = c > 0 && b * b - a * c >= 0;
            }
            else
            {
                hit = RayBox(o, d, Shape.HalfSize + new Vector3(Shape.Radius), out t, out normal);
            }
            rayHit = new RayHit { T = t, Location = ray.Position + ray.Direction * t, Normal = Vector3.Normalize(Vector3.TransformNormal(normal, orientation)) };
            return hit && t >= 0 && t <= maximumLength;
        }

        /// <summary>
        /// Separating-axis test of the box against the shape on the world axes, the shape's axes
        /// and the line from the box to the shape's centre; the box moves along the axis of least
        /// overlap.
        /// </summary>
        internal override bool PushOut(ref BoundingBox box)
        {
            Matrix m = Entity.OrientationMatrix;
            Vector3 h = Shape.HalfSize, position = Entity.Position, center = (box.Min + box.Max) / 2, extent = (box.Max - box.Min) / 2;
            var corners = new Vector3[8];
            for (int i = 0; i < 8; i++)
                corners[i] = position + Vector3.TransformNormal(new Vector3((i & 1) == 0 ? -h.X : h.X, (i & 2) == 0 ? -h.Y : h.Y, (i & 4) == 0 ? -h.Z : h.Z), m);

            Vector3 push = Vector3.Zero;
            float best = float.MaxValue;
            foreach (Vector3 axis in new[] { Vector3.UnitX, Vector3.UnitY, Vector3.UnitZ, m.Right, m.Up, m.Backward, position - Vector3.Clamp(position, box.Min, box.Max) })
            {
                if (axis.LengthSquared() < 1e-8f) continue;
                Vector3 n = Vector3.Normalize(axis);
                float min = float.MaxValue, max = float.MinValue;
                foreach (Vector3 corner in corners)
                {
                    min = Math.Min(min, Vector3.Dot(corner, n));
                    max = Math.Max(max, Vector3.Dot(corner, n));
                }
                float c = Vector3.Dot(center, n), e = Math.Abs(n.X) * extent.X + Math.Abs(n.Y) * extent.Y + Math.Abs(n.Z) * extent.Z;
                float up = max + Shape.Radius - (c - e), down = c + e - (min - Shape.Radius);
                if (up <= 0 || down <= 0) return false;
                if (up < best)
                {
                    best = up;
                    push = n * up;
                }
                if (down < best)
                {
                    best = down;
                    push = -n * down;
                }
            }
            box = new BoundingBox(box.Min + push, box.Max + push);
            return true;
        }
    }

    public class ConvexCollidable : EntityCollidable
    {
        protected ConvexCollidable(ConvexShape shape)
            : base(shape)
        {
        }
    }

    public class ConvexCollidable<T> : ConvexCollidable where T : ConvexShape
    {
        public ConvexCollidable(T shape)
            : base(shape)
        {
        }
    }
}

namespace BEPUphysics.Collidables.Events
{
    public delegate void CollisionEventHandler<T>(T sender, Collidable other, CollidablePairHandler pair);

    public class ContactEventManager<T>
    {
        private readonly T owner;

        internal ContactEventManager(T owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// Both raised, in this order, when a pair begins to touch.
        /// </summary>
        public event CollisionEventHandler<T> DetectingInitialCollision;
        public event CollisionEventHandler<T> InitialCollisionDetected;

        /// <summary>
        /// Raised when a pair stops touching.
        /// </summary>
        public event CollisionEventHandler<T> CollisionEnded;

        internal void Raise(bool began, Collidable other, CollidablePairHandler pair)
        {
            if (began)
            {
                if (DetectingInitialCollision != null) DetectingInitialCollision(owner, other, pair);
                if (InitialCollisionDetected != null) InitialCollisionDetected(owner, other, pair);
            }
            else if (CollisionEnded != null)
            {
                CollisionEnded(owner, other, pair);
            }
        }
    }
}

namespace BEPUphysics.NarrowPhaseSystems.Pairs
{
    /// <summary>
    /// One per touching pair, handed to the contact events; the game only passes it on.
    /// </summary>
    public class CollidablePairHandler
    {
    }
}

namespace BEPUphysics.CollisionRuleManagement
{
    public enum CollisionRule
    {
        Defer,
        Normal,
        NoSolver,
        NoBroadPhase
    }

    public class CollisionGroup
    {
        private static readonly Dictionary<Tuple<CollisionGroup, CollisionGroup>, CollisionRule> rules = new Dictionary<Tuple<CollisionGroup, CollisionGroup>, CollisionRule>();

        public static void DefineCollisionRule(CollisionGroup groupA, CollisionGroup groupB, CollisionRule rule)
        {
            rules[Tuple.Create(groupA, groupB)] = rule;
            rules[Tuple.Create(groupB, groupA)] = rule;
        }

        internal static CollisionRule Between(CollisionGroup groupA, CollisionGroup groupB)
        {
            CollisionRule rule;
            return rules.TryGetValue(Tuple.Create(groupA, groupB), out rule) ? rule : CollisionRule.Normal;
        }
    }

    public class CollisionRules
    {
        public CollisionGroup Group { get; set; }
        public CollisionRule Personal { get; set; }

        /// <summary>
        /// The stronger personal rule of the two decides, else the rule defined between the two
        /// groups, else Normal.
        /// </summary>
        internal static CollisionRule Between(CollisionRules a, CollisionRules b)
        {
            CollisionRule personal = a.Personal > b.Personal ? a.Personal : b.Personal;
            return personal != CollisionRule.Defer ? personal : CollisionGroup.Between(a.Group, b.Group);
        }
    }
}
