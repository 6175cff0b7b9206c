/*
 * Stand-in for the BEPUphysics v1 Space: fixed time steps with gravity for dynamic entities, each
 * dynamic entity pushed out of the fixed collidables it overlaps, contact events when pairs begin
 * and stop touching, ray casts and broad-phase queries. Objects added or removed during a step are
 * added or removed after it. Also the namespaces the game imports but uses nothing from.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BEPUphysics.BroadPhaseEntries;
using BEPUphysics.BroadPhaseSystems;
using BEPUphysics.Collidables;
using BEPUphysics.Collidables.MobileCollidables;
using BEPUphysics.CollisionRuleManagement;
using BEPUphysics.Entities;
using BEPUphysics.NarrowPhaseSystems.Pairs;
using Microsoft.Xna.Framework;

namespace BEPUphysics
{
    /// <summary>
    /// Implemented by Entity and StaticMesh.
    /// </summary>
    public interface ISpaceObject
    {
    }

    public class ForceUpdater
    {
        public Vector3 Gravity { get; set; }
    }

    public class TimeStepSettings
    {
        public float TimeStepDuration = 1 / 60f;
    }

    public struct RayHit
    {
        public Vector3 Location;
        public Vector3 Normal;
        public float T;
    }

    public struct RayCastResult
    {
        public RayHit HitData;
        public BroadPhaseEntry HitObject;
    }

    public class Space
    {
        /// <summary>
        /// How far apart two collidables may be and still touch, so a body resting on another
        /// keeps touching it from step to step.
        /// </summary>
        private const float ContactMargin = 0.01f;

        private readonly List<Collidable> entries = new List<Collidable>();
        private readonly List<KeyValuePair<ISpaceObject, bool>> pending = new List<KeyValuePair<ISpaceObject, bool>>();
        private Dictionary<Tuple<Collidable, Collidable>, CollidablePairHandler> touching = new Dictionary<Tuple<Collidable, Collidable>, CollidablePairHandler>();
        private bool updating;
        private float accumulatedTime;

        public Space()
        {
            ForceUpdater = new ForceUpdater();
            TimeStepSettings = new TimeStepSettings();
            BroadPhase = new BroadPhase(entries);
        }

        public ForceUpdater ForceUpdater { get; private set; }
        public TimeStepSettings TimeStepSettings { get; private set; }
        public BroadPhase BroadPhase { get; private set; }

        public void Add(ISpaceObject spaceObject)
        {
            if (updating) pending.Add(new KeyValuePair<ISpaceObject, bool>(spaceObject, true));
            else entries.Add(CollidableOf(spaceObject));
        }

        public void Remove(ISpaceObject spaceObject)
        {
            if (updating)
            {
                pending.Add(new KeyValuePair<ISpaceObject, bool>(spaceObject, false));
                return;
            }
            Collidable collidable = CollidableOf(spaceObject);
            entries.Remove(collidable);
            foreach (var pair in touching.Keys.Where(p => p.Item1 == collidable || p.Item2 == collidable).ToList())
                touching.Remove(pair);
        }

        /// <summary>
        /// Advances one time step.
        /// </summary>
        public void Update()
        {
            Step(TimeStepSettings.TimeStepDuration);
        }

        /// <summary>
        /// Adds dt to the time not yet simulated and advances a step for each whole step of it.
        /// </summary>
        public void Update(float dt)
        {
            accumulatedTime += dt;
            while (accumulatedTime >= TimeStepSettings.TimeStepDuration)
            {
                accumulatedTime -= TimeStepSettings.TimeStepDuration;
                Step(TimeStepSettings.TimeStepDuration);
            }
        }

        public bool RayCast(Ray ray, float maximumLength, out RayCastResult result)
        {
            return RayCast(ray, maximumLength, null, out result);
        }

        /// <summary>
        /// The nearest hit among the entries the filter accepts.
        /// </summary>
        public bool RayCast(Ray ray, float maximumLength, Func<BroadPhaseEntry, bool> filter, out RayCastResult result)
        {
            var results = new List<RayCastResult>();
            result = new RayCastResult();
            foreach (RayCastResult hit in Cast(ray, maximumLength, filter, results))
                if (result.HitObject == null || hit.HitData.T < result.HitData.T) result = hit;
            return result.HitObject != null;
        }

        /// <summary>
        /// Adds every hit, one per entry, to the list.
        /// </summary>
        public bool RayCast(Ray ray, float maximumLength, IList<RayCastResult> outputRayCastResults)
        {
            int count = outputRayCastResults.Count;
            return Cast(ray, maximumLength, null, outputRayCastResults).Count > count;
        }

        private IList<RayCastResult> Cast(Ray ray, float maximumLength, Func<BroadPhaseEntry, bool> filter, IList<RayCastResult> results)
        {
            foreach (Collidable entry in entries)
            {
                RayHit hit;
                if (entry.BoundingBox.Intersects(ray) != null && (filter == null || filter(entry)) && entry.RayCast(ray, maximumLength, out hit))
                    results.Add(new RayCastResult { HitData = hit, HitObject = entry });
            }
            return results;
        }

        private static Collidable CollidableOf(ISpaceObject spaceObject)
        {
            var entity = spaceObject as Entity;
            return entity != null ? entity.CollisionInformation : (Collidable)spaceObject;
        }

        private static Entity DynamicEntityOf(Collidable collidable)
        {
            var entityCollidable = collidable as EntityCollidable;
            return entityCollidable != null && entityCollidable.Entity.IsDynamic ? entityCollidable.Entity : null;
        }

        private static float OverlapVolume(BoundingBox a, BoundingBox b)
        {
            Vector3 size = Vector3.Max(Vector3.Min(a.Max, b.Max) - Vector3.Max(a.Min, b.Min), Vector3.Zero);
            return size.X * size.Y * size.Z;
        }

        private void Step(float dt)
        {
            updating = true;
            foreach (Entity entity in entries.Select(DynamicEntityOf).Where(e => e != null))
            {
                if (entity.IsAffectedByGravity) entity.LinearVelocity += ForceUpdater.Gravity * dt;
                entity.Position += entity.LinearVelocity * dt;
            }

            var contacts = new Dictionary<Tuple<Collidable, Collidable>, CollidablePairHandler>();
            for (int i = 0; i < entries.Count; i++)
            {
                Collidable collidable = entries[i];
                Entity entity = DynamicEntityOf(collidable);
                if (entity == null) continue;

                // Two dynamic entities are looked at once (and only touch); the fixed ones with the
                // most overlap are solved first, so a body crossing the seam of two floor boxes
                // rests on the one it mostly stands on.
                BoundingBox box = collidable.BoundingBox;
                BoundingBox reach = new BoundingBox(box.Min - new Vector3(ContactMargin), box.Max + new Vector3(ContactMargin));
                var others = entries.Where((other, j) => j != i && !(j < i && DynamicEntityOf(other) != null) && other.BoundingBox.Intersects(reach))
                    .OrderByDescending(other => OverlapVolume(box, other.BoundingBox)).ToList();
                foreach (Collidable other in others)
                {
                    CollisionRule rule = CollisionRules.Between(collidable.CollisionRules, other.CollisionRules);
                    BoundingBox probe = new BoundingBox(box.Min - new Vector3(ContactMargin), box.Max + new Vector3(ContactMargin));
                    if (rule == CollisionRule.NoBroadPhase || !other.PushOut(ref probe)) continue;

                    var pair = Tuple.Create(collidable, other);
                    CollidablePairHandler handler;
                    contacts[pair] = touching.TryGetValue(pair, out handler) ? handler : new CollidablePairHandler();

                    BoundingBox moved = box;
                    if (rule == CollisionRule.NoSolver || DynamicEntityOf(other) != null || !other.PushOut(ref moved)) continue;
                    Vector3 push = moved.Min - box.Min;
                    entity.Position += push;
                    box = moved;
                    // The velocity into the surface is lost.
                    Vector3 normal = Vector3.Normalize(push);
                    float into = Vector3.Dot(entity.LinearVelocity, normal);
                    if (into < 0) entity.LinearVelocity -= normal * into;
                }
            }

            var previous = touching;
            touching = contacts;
            foreach (var contact in contacts.Where(c => !previous.ContainsKey(c.Key)))
                Raise(contact.Key, contact.Value, true);
            foreach (var contact in previous.Where(c => !contacts.ContainsKey(c.Key)))
                Raise(contact.Key, contact.Value, false);

            updating = false;
            foreach (var change in pending)
            {
                if (change.Value) Add(change.Key);
                else Remove(change.Key);
            }
            pending.Clear();
        }

        private static void Raise(Tuple<Collidable, Collidable> pair, CollidablePairHandler handler, bool began)
        {
            var first = pair.Item1 as EntityCollidable;
            var second = pair.Item2 as EntityCollidable;
            if (first != null) first.Events.Raise(began, pair.Item2, handler);
            if (second != null) second.Events.Raise(began, pair.Item1, handler);
        }
    }
}

namespace BEPUphysics.BroadPhaseSystems
{
    public interface IQueryAccelerator
    {
        BroadPhase BroadPhase { get; }
        void GetEntries(BoundingSphere boundingShape, IList<BroadPhaseEntry> overlaps);
        void GetEntries(BoundingBox boundingShape, IList<BroadPhaseEntry> overlaps);
    }

    /// <summary>
    /// Finds the entries whose bounding boxes overlap a sphere or a box; it is its own query
    /// accelerator.
    /// </summary>
    public class BroadPhase : IQueryAccelerator
    {
        private readonly List<Collidable> entries;

        internal BroadPhase(List<Collidable> entries)
        {
            this.entries = entries;
        }

        public IQueryAccelerator QueryAccelerator { get { return this; } }

        BroadPhase IQueryAccelerator.BroadPhase { get { return this; } }

        public void GetEntries(BoundingSphere boundingShape, IList<BroadPhaseEntry> overlaps)
        {
            foreach (Collidable entry in entries)
                if (entry.BoundingBox.Intersects(boundingShape)) overlaps.Add(entry);
        }

        public void GetEntries(BoundingBox boundingShape, IList<BroadPhaseEntry> overlaps)
        {
            foreach (Collidable entry in entries)
                if (entry.BoundingBox.Intersects(boundingShape)) overlaps.Add(entry);
        }
    }
}

// Namespaces the game imports without using anything from them.
namespace BEPUphysics.BroadPhaseEntries.Events { }
namespace BEPUphysics.BroadPhaseEntries.MobileCollidables { }
namespace BEPUphysics.BroadPhaseSystems.Hierarchies { }
namespace BEPUphysics.CollisionTests.CollisionAlgorithms.GJK { }
namespace BEPUphysics.Constraints { }
namespace BEPUphysics.EntityStateManagement { }
namespace BEPUphysics.Paths { }
namespace BEPUphysics.PhysicsProperties { }
namespace BEPUphysics.PositionUpdating { }
namespace BEPUphysics.Settings { }
namespace BEPUphysics.UpdateableSystems { }
