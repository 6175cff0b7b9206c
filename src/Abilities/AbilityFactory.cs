/*
 * Builds projectile entities for abilities. Each factory method reads the owner's PhysicsBody and
 * spawns a new entity offset from the owner by its Forward vector. It attaches a PhysicsBody plus
 * behaviour components chosen per ability. The methods differ only in which components they add: a
 * propeller direction, a smoke trail or cube model, a lifetime, and an area effect that slows,
 * explodes or stuns. Every method sets the new body's Tag to its entity before returning it.
 */
using BEPUphysics.Entities;
using BEPUphysics.Entities.Prefabs;
using BEPUphysics.UpdateableSystems;
using Microsoft.Xna.Framework;
using ZenreZo;
using ZenreZo.Components;
using ZenreZo.Triggers;

namespace ZenreZo.Abilities
{
    public class AbilityFactory
    {
        /// <summary>
        /// Shadow bolt has no display model and is shown only by a smoke-puff trail; it carries an
        /// Expires(2500), where SingleShuriken carries none.
        /// </summary>
        public static Entity SingleShadowBolt(Entity owner, Vector3 scale, float moveSpeed)
        {
            var bullet = new Entity();
            var shooter = owner.GetComponent<PhysicsBody>();
            // The spawn point is one Forward vector ahead of the shooter's position; for example,
            // a shooter at (0,0,0) with Forward (0,0,-1) places the bolt at (0,0,-1).
            Vector3 position = shooter.Position + shooter.Orientation.Forward;
            var physics = bullet.AddComponent(new PhysicsBody(position, scale, 1f));
            var propeller = bullet.AddComponent(new Propeller(shooter.Orientation.Forward, moveSpeed, true));

            bullet.AddComponent(new TrailRenderer(Game1.Instance.DrawManager.EffectsManager.SmokePuffParticles, 1000, Vector3.Up));

            bullet.AddComponent(new Expires(2500));
            // Tag points the physics body back at its owning entity, so code that holds only the
            // body can reach the projectile.
            physics.Tag = bullet;

            return bullet;
        }

        /// <summary>
        /// Unlike the other methods, the travel direction comes from the caller rather than from
        /// the shooter's facing, and the cube model is handed to Propeller along with it.
        /// </summary>
        public static Entity SingleShuriken(Entity owner, Vector3 scale, float moveSpeed, Vector3 direction)
        {
            Entity bullet = new Entity();
            Character character = (Character)owner;
            PhysicsBody shooter = owner.GetComponent<PhysicsBody>();
            Vector3 position = shooter.Position + shooter.Orientation.Forward;

            PhysicsBody physics = bullet.AddComponent(new PhysicsBody(position, scale, 1f));
            DisplayModel model = bullet.AddComponent(new DisplayModel(new BaseModel("JORDANSCUBE"), position, scale, Quaternion.Identity, true));
            bullet.AddComponent(new Propeller(direction, moveSpeed, model, true));

            physics.Tag = bullet;
            return bullet;
        }

        public static Entity SingleEarthTrapShuriken(Entity owner, Vector3 scale, float moveSpeed)
        {
            Entity bullet = new Entity();
            // The cast throws InvalidCastException if owner is not a Character; the character's
            // TeamId is passed to SlowRadius.
            Character character = (Character)owner;
            PhysicsBody shooter = owner.GetComponent<PhysicsBody>();
            Vector3 position = shooter.Position + shooter.Orientation.Forward;

            PhysicsBody physics = bullet.AddComponent(new PhysicsBody(position, scale, 1f));
            DisplayModel model = bullet.AddComponent(new DisplayModel(new BaseModel("JORDANSCUBE"), position, scale, Quaternion.Identity, true));
            // Forward plus Down is passed as it is, so the trap heads forward and downward with
            // equal parts of each.
            bullet.AddComponent(new Propeller(shooter.Orientation.Forward + shooter.Orientation.Down, moveSpeed, model, true));
            bullet.AddComponent(new Expires(10000));
            bullet.AddComponent(new SlowRadius(character.TeamId, slowingPower: 0.5f, slowingTime: 1000, distance: 15f));

            physics.Tag = bullet;
            return bullet;
        }

        /// <summary>
        /// The bomb takes no speed and gets no Propeller; it is only a body, a cube model and an
        /// Explode component with the shooter's team, distance 15 and power 1.
        /// </summary>
        public static Entity SingleBomb(Entity owner, Vector3 scale)
        {
            Entity bullet = new Entity();
            Character character = (Character)owner;
            PhysicsBody shooter = owner.GetComponent<PhysicsBody>();
            Vector3 position = shooter.Position + shooter.Orientation.Forward;

            PhysicsBody physics = bullet.AddComponent(new PhysicsBody(position, scale, 1f));
            DisplayModel model = bullet.AddComponent(new DisplayModel(new BaseModel("JORDANSCUBE"), position, scale, Quaternion.Identity, true));
            bullet.AddComponent(new Explode(character.TeamId, distance: 15f, power: 1));

            physics.Tag = bullet;

            return bullet;
        }

        public static Entity SingleFlashBang(Entity owner, Vector3 scale, float moveSpeed)
        {
            Entity bullet = new Entity();
            Character character = (Character)owner;
            PhysicsBody shooter = owner.GetComponent<PhysicsBody>();
            Vector3 position = shooter.Position + shooter.Orientation.Forward;

            PhysicsBody physics = bullet.AddComponent(new PhysicsBody(position, scale, 1f));
            DisplayModel model = bullet.AddComponent(new DisplayModel(new BaseModel("JORDANSCUBE"), position, scale, Quaternion.Identity, true));
            // Flash bang is propelled along the shooter's Down vector and carries a StunRadius
            // with the shooter's team id, stunTime 3000 and distance 20.
            bullet.AddComponent(new Propeller(shooter.Orientation.Down, moveSpeed, model, true));

            bullet.AddComponent(new StunRadius(character.TeamId, stunTime: 3000, distance: 20f));

            physics.Tag = bullet;

            return bullet;
        }

    }
}
