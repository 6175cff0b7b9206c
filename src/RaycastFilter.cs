/*
 * Casts rays into the game's physics space while keeping or skipping entries by collision group.
 * Each method passes a filter delegate that captures the group; the space calls it for candidate
 * entries, and the return value and result describe the closest hit that passes.
 */
using BEPUphysics;
using BEPUphysics.BroadPhaseEntries;
using BEPUphysics.CollisionRuleManagement;
using Microsoft.Xna.Framework;

namespace ZenreZo
{
    public static class RaycastFilter
    {
        /// <summary>
        /// Raycast filtering by CollisionGroup. Only the Hits which have the same CollisionGroup will be valid Detections.
        /// </summary>
        public static bool FilterRaycastByGroup(Ray ray, float dist, CollisionGroup cg, out RayCastResult result)
        {
            return Game1.Instance.PhysicsSystem.RayCast(ray, dist,
                delegate(BroadPhaseEntry entry)
                {
                    // Groups are compared with ==, so an entry matches only if it holds the same
                    // group object.
                    return entry.CollisionRules.Group == cg;
                },
                out result);
        }

        /// <summary>
        /// Raycast filtering by CollisionGroup. Only the Hits which DONT have the same CollisionGroup will be valid Detections.     
        /// </summary>
        public static bool FilterRaycastIgnoreGroup(Ray ray, float dist, CollisionGroup cg, out RayCastResult result)
        {
            return Game1.Instance.PhysicsSystem.RayCast(ray, dist,
                delegate(BroadPhaseEntry entry)
                {
                    return entry.CollisionRules.Group != cg;
                },
                out result);
        }
    }
}
