/*
 * Detonate deals one burst of damage: it finds every physics entity overlapping a sphere of radius
 * dist around the owner's body, damages each tagged Character whose team differs from teamId, then
 * disposes the owner entity.
 */
using BEPUphysics.Entities;
using BEPUphysics.CollisionRuleManagement;
using BEPUphysics.EntityStateManagement;
using BEPUphysics;
using Microsoft.Xna.Framework.Audio;

namespace ZenreZo.Components
{
    public class Explode : Component
    {
        
        Character ownerCharacter;
        private int teamId;
        private float dist;
        private int damage;

        public Explode(int teamID, float distance, int power)
        {
            teamId = teamID;
            dist = distance;
            damage = power;
        }

        public override void Initialize() { }

        public void Detonate()
        {
            PhysicsBody physicsBody = OwnerEntity.GetComponent<PhysicsBody>();

            // Without a PhysicsBody nothing is damaged and the owner entity is not disposed.
            if (physicsBody == null) { return; }
    

            foreach (BEPUphysics.Entities.Entity entity in Extensions.OverlapSphere(Game1.Instance.PhysicsSystem, physicsBody.Position, dist))
            {
                Character other = (entity.Tag as Character);
                // Bodies without a Character tag and members of the same team are skipped, so
                // allies take no damage.
                if (other == null || other.TeamId == teamId)
                {
                    continue;
                }

                other.GetComponent<Health>().DamageHealth(damage);
            }

            OwnerEntity.Dispose();
        }


    }
}
