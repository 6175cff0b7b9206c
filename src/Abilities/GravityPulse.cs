/*
 * Ability with an EnergyCost of 25. If the base Activate succeeds, it applies an impulse to every
 * physics entity within 10 units of the caster, skipping characters on the caster's team, which
 * includes the caster itself. Each impulse pulls the entity horizontally toward the caster and
 * upward. It weakens linearly with horizontal distance, and any entity with a MovementStateManager
 * is switched into a flip jump state first.
 */
using System;
using BEPUphysics.Entities;
using ZenreZo.StateMachine.MovementStates;
using ZenreZo.StateMachine;
using Microsoft.Xna.Framework;

namespace ZenreZo.Abilities
{
    class GravityPulse : Ability
    {
        float dist = 10.0f;
        float throwForce = 100.0f;

        protected override int EnergyCost
        {
            get { return 25; }
        }

        // Constructor overload passes away to base
        public GravityPulse(Entity owner)
            : base(owner)
        {
        }

        public override bool Activate()
        {
            if (!base.Activate())
                return false;

            Character character = (Character)owner;

            foreach (BEPUphysics.Entities.Entity e in Game1.Instance.PhysicsSystem.OverlapSphere(character.PhysicsBody.Position, dist))
            {
                Character c = e.Tag as Character;
                if (c != null && c.TeamId == character.TeamId)
                    continue;
                // norm points from the entity to the caster with height removed, so the horizontal
                // part of the impulse draws entities in.
                Vector3 norm = character.PhysicsBody.Position - e.Position;
                norm.Y = 0;
                // Falloff is linear: an entity 4 units away horizontally gets (1 - 4/10) * 100 =
                // 60.
                float power = 1 - (norm.Length() / dist);

                power *= throwForce;

                norm.Normalize();
                // After normalizing, Y is set to 1, so the impulse is power * (dx, 1, dz) with an
                // equal upward share.
                norm.Y = 1;

                MovementStateManager m = null;

                if (e.Tag is Entity)
                    m = ((Entity)e.Tag).GetComponent<MovementStateManager>();

                if (m != null)
                {
                    // The state change happens before the impulse, and only for tagged entities
                    // whose Tag has a MovementStateManager; untagged physics objects just receive
                    // the impulse.
                    m.CurrentState = new LimboJumpState(m, AnimationType.FrontFlip);
                }
                e.ApplyImpulse(e.Position, (power * norm));
            }

            AudioController.PlayClip("Gravity");

            return true;
        }
    }
}
