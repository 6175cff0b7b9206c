using BEPUphysics.Collidables;
using BEPUphysics.Collidables.MobileCollidables;
using BEPUphysics.NarrowPhaseSystems.Pairs;
using Microsoft.Xna.Framework;
using ZenreZo.Components;
using ZenreZo.StateMachine;
using ZenreZo.StateMachine.MovementStates;

namespace ZenreZo.Abilities
{
	public class EarthTrapShuriken : Ability
	{
		ZenreZo.StateMachine.MovementStateManager movementStateManager;
		ZenreZo.Components.PhysicsBody physicsBody;
		private bool activated = false;
		private bool fired = false;
		private int damageValue = 1;
		private float moveSpeed = 0.5f;
		private Vector3 scale = new Vector3(0.25f, 0.25f, 0.25f);
		private float jumpTime = 0f;

		protected override int EnergyCost
		{
			get { return 30; }
		}

		public EarthTrapShuriken(Entity owner)
			: base(owner)
		{
			movementStateManager = owner.GetComponent<ZenreZo.StateMachine.MovementStateManager>();
			physicsBody = owner.GetComponent<ZenreZo.Components.PhysicsBody>();
		}

		//create jump effect and initiate shuriken release loop
		public override bool Activate()
		{
			if (!base.Activate()) return false;
			//stop movement before jump
			physicsBody.Velocity = new Vector3(0, 0, 0);

			physicsBody.ApplyImpulse(Vector3.Up * (PlayerStatSheet.JumpForce * 1));
			movementStateManager.CurrentState = new LimboJumpState(movementStateManager, AnimationType.FrontFlip, 1000);
			jumpTime = 0f;

			activated = true;
			fired = false;
			return true;
		}

		//handles the initial collision event
		private void HandleCollision(EntityCollidable sender, Collidable other, CollidablePairHandler pair)
		{
			//if it hits a mesh we just delete it, as it's most likely the floor
			StaticMesh staticMesh = other as StaticMesh;
			if (staticMesh != null)
			{
				StopProjectile(sender);
			}
			else
			{
				//incase it hits an entity, find out which one it is
				EntityCollidable otherEntity = other as EntityCollidable;

				if (otherEntity != null && otherEntity.Entity.Tag != null)
				{
					//if the body hits a character do X amount of damage
					//and stop the projectile
					Character character = otherEntity.Entity.Tag as Character;
					if (character != null)
					{
						character.GetComponent<ZenreZo.Components.Health>().DamageHealth(damageValue);
						StopProjectile(sender);
					}
				}
			}
		}

		public override void Update(GameTime time)
		{
			//if we activated we start accumulating time
			//once our time hits the limit, fling the shuriken
			//up until then, move the owner slowly up
			if (activated)
			{
				if (jumpTime <= 700f)
				{
					jumpTime += time.ElapsedGameTime.Milliseconds;

					//slow upward movement
					physicsBody.Position = physicsBody.Position + physicsBody.Orientation.Backward / 5;
				}
			}

			if (activated)
			{
				//if enough time has passed, let loose a projectile
				if (!fired && jumpTime > 400f)
				{
					var singleShuriken = AbilityFactory.SingleEarthTrapShuriken(owner, scale, moveSpeed);
					singleShuriken.GetComponent<ZenreZo.Components.PhysicsBody>().AddCollisionHandler(HandleCollision, null);

					fired = true;
				}
			}
		}

		public void StopProjectile(EntityCollidable entity)
		{
			((Entity)entity.Entity.Tag).GetComponent<PhysicsBody>().OwnerEntity.GetComponent<Propeller>().StopMovement();
			((Entity)entity.Entity.Tag).GetComponent<PhysicsBody>().Dispose();
		}

   }
}
