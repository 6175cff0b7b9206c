/*
 * Ability that launches a flash-bang projectile once the base activation check passes, with an
 * energy cost of 50. Activate gets the projectile entity from AbilityFactory and hooks
 * HandleCollision onto its physics body. When the projectile touches a static mesh, it stuns
 * enemies in its StunRadius and disposes itself. Stun can also fire the stun of the last launched
 * projectile directly.
 */
using Microsoft.Xna.Framework;
using ZenreZo.Components;

namespace ZenreZo.Abilities
{
    public class FlashBang : Ability
    {
        protected override int EnergyCost { get { return 50; } }
        readonly Vector3 _scale = new Vector3(.25f, .25f, .25f);
        Entity _flashBang;
        const float MoveSpeed = 1f;
        public FlashBang(Entity owner)
            : base(owner)
        {
        }

        public override bool Activate()
        {
            // If the base check refuses, no projectile is created and _flashBang keeps its
            // previous value.
            if (!base.Activate())
                return false;

            // _flashBang holds only the most recent projectile, so a second activation replaces
            // the reference Stun uses.
            _flashBang = AbilityFactory.SingleFlashBang(owner, _scale, MoveSpeed);
            _flashBang.GetComponent<PhysicsBody>().AddCollisionHandler(HandleCollision);

            return true;
        }

        private void HandleCollision(BEPUphysics.Collidables.MobileCollidables.EntityCollidable sender, BEPUphysics.Collidables.Collidable other, BEPUphysics.NarrowPhaseSystems.Pairs.CollidablePairHandler pair)
        {
            // Only hits against static mesh geometry set the flash off; collisions with any other
            // collidable are ignored.
            var collider = other as BEPUphysics.Collidables.StaticMesh;
            if (collider == null)
                return;
            (sender.Entity.Tag as Entity).GetComponent<StunRadius>().StunEnemies();
            (sender.Entity.Tag as Entity).Dispose();
        }

        public override void Update(GameTime time)
        {
        }

        public void StopProjectile(BEPUphysics.Collidables.MobileCollidables.EntityCollidable entity)
        {
            (entity.Entity.Tag as Entity).GetComponent<PhysicsBody>().OwnerEntity.GetComponent<Propeller>().StopMovement();
            (entity.Entity.Tag as Entity).GetComponent<PhysicsBody>().Dispose();
        }

        public void Stun()
        {
            // Needs a prior successful Activate, because _flashBang is null until then.
            _flashBang.GetComponent<StunRadius>().StunEnemies();
        }
    }
}
