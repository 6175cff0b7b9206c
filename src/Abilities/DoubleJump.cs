/*
 * Gives the owner one extra jump while airborne. Activate checks eligibility through CanActivate,
 * turns the owner toward the camera-relative input, switches to a front-flip JumpState, zeroes
 * vertical velocity and applies the jump impulse. The hasJumpedInAir flag blocks further air jumps
 * until Update sees that the current state no longer derives directly from InAirState and calls
 * Reset.
 */
using System;
using ZenreZo.Components;
using ZenreZo.Components.InputControllers;
using ZenreZo.Effects;
using ZenreZo.StateMachine;
using ZenreZo.StateMachine.MovementStates;
using Microsoft.Xna.Framework;

namespace ZenreZo.Abilities
{
	class DoubleJump : Ability
	{
		private bool hasJumpedInAir;
		MovementStateManager movementStateManager;
		PhysicsBody physicsBody;
		InputController inputController;
		EnvironmentAwarenessController environmentAwarenessController;

		protected override int EnergyCost
		{
			get { return 0; }
		}

		public DoubleJump(Entity owner)
			: base(owner)
		{
			movementStateManager = owner.GetComponent<MovementStateManager>();
			physicsBody = owner.GetComponent<PhysicsBody>();
			inputController = owner.GetComponent<InputController>();
			environmentAwarenessController = owner.GetComponent<EnvironmentAwarenessController>();
		}

		#region Methods
		public override bool Activate()
		{
			if (!CanActivate()) return false;

			UpdatePlayerDirection();

			movementStateManager.CurrentState = new JumpState(movementStateManager, AnimationType.FrontFlip);
			var linearVelocity = physicsBody.Velocity;
			// Clearing only Y gives the impulse the same lift whether the body is rising or
			// falling, while horizontal speed is kept.
			linearVelocity.Y = 0;
			physicsBody.Velocity = linearVelocity;
			physicsBody.ApplyImpulse(Vector3.Up * PlayerStatSheet.JumpForce);

			EffectDoubleJump effect = new EffectDoubleJump(physicsBody, 10000f, false);

			hasJumpedInAir = true;

			return true;
		}

		private bool CanActivate()
		{
			// The base Ability check runs first; the air-jump rules below apply only if it passes.
			if (!base.Activate()) return false;

			if (hasJumpedInAir || environmentAwarenessController.IsNextToWall)
				return false;

			Type previousStateType = movementStateManager.StatePreviousFrame.GetType();
			// This is refused while last frame's FallingState still reports CanStillJump.
			if (previousStateType == typeof(FallingState) && ((FallingState)movementStateManager.StatePreviousFrame).CanStillJump()) return false;

			// Only states whose direct base class is InAirState qualify, so a deeper subclass of
			// it fails here.
			if (previousStateType.BaseType != typeof(InAirState)) return false;

			return true;
		}

		public override void Update(GameTime time)
		{
			if (hasJumpedInAir)
			{
				if (movementStateManager.CurrentState.GetType().BaseType != typeof(InAirState)) Reset();
			}
		}

		public void Reset()
		{
			hasJumpedInAir = false;
		}

		/// <summary>
		/// change the character's orientation based on the input
		/// </summary>
		private void UpdatePlayerDirection()
		{
			var direction = inputController.GetWorldVectorRelativeToCamera();
			// With no input direction the current facing is kept.
			if (direction == Vector3.Zero)
				return;

			physicsBody.Orientation = Matrix.CreateWorld(physicsBody.Position, direction, Vector3.Up);
		}

		#endregion
	}
}
