/*
 * Slides the character down a wall it is pressing into, and lets it jump off. Each update goes to
 * GroundState when the character is grounded and not rising, else to FallingState when the wall
 * at head height is gone or the stick's forward value drops below 0.3. Otherwise a jump press
 * starts a wall jump. While sliding, horizontal velocity is zeroed and vertical velocity is
 * damped.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using ZenreZo.Components;
using ZenreZo.MovementControllers;
using ZenreZo.ControllerLayouts;

namespace ZenreZo.StateMachine.MovementStates
{
    public class SlidingState : MovementState
    {
        protected bool hasHangingState;
        protected bool hasWallRunState;

        protected static AnimationType wallJumpAnimation = AnimationType.FrontFlip;
        static AnimationType slidingAnimation = AnimationType.WallSlide;

        public SlidingState(StateManager manager)
            : base(manager)
        {
            animation = slidingAnimation;
            physicsBody = ownerEntity.GetComponent<PhysicsBody>();

            movementController = movementComponent.GetMovementController(MovementControllerType.None);
            MovementType = MovementStateType.None;

            hasHangingState = movementComponent.HasMovementController(MovementControllerType.Hanging);

            hasWallRunState = movementComponent.HasMovementController(MovementControllerType.VerticalWallRun);
        }

        public override void OnUpdate(GameTime gameTime)
        {
            if (environmentAwarenessController.IsGrounded && physicsBody.Velocity.Y <= 0)
                StateManager.CurrentState = new GroundState(StateManager);
            else if (!environmentAwarenessController.HasWallInFrontOfHead||inputController.GetLeftThumbstickRelativeToCamera().Y < .3f)
                StateManager.CurrentState = new FallingState(StateManager);
            else
            {
                if (inputController.IsJustPressed(inputController.Layout.GetButton(ActionButtons.jump)))
                {
                    WallJump();
                    return;
                }
            }

            // Vertical speed is multiplied by 0.8 on every update, so a fall speed of -10 becomes
            // -8 and then -6.4. This step also runs on an update that has just picked a new state.
            physicsBody.Velocity = new Vector3(0, physicsBody.Velocity.Y * 0.8f, 0); // Stops horizontal momentum
            base.OnUpdate(gameTime);
        }


        private void WallJump()
        {
            Vector3 jumpDir;
            // With a wall ahead, the jump follows the wall's normal, away from it; otherwise it
            // follows twice the body's forward.
            if (environmentAwarenessController.HasWallInFront)
            {
                jumpDir = environmentAwarenessController.ForwardWall.HitData.Normal;
            }
            else
            {
                jumpDir = physicsBody.Orientation.Forward*2;
            }

            // Adding two units of up makes the upward part dominate. A wall normal of (0,0,1) with
            // a centred stick normalizes to about (0, 0.894, 0.447).
            Vector3 upAndInputBasedJumpDirection = jumpDir + Vector3.Up + Vector3.Up + physicsBody.Orientation.Right * inputController.GetLeftThumbstickRelativeToCamera().X;
            upAndInputBasedJumpDirection.Normalize();

            // The body turns to face the jump direction, but only when that direction is not a
            // zero vector.
            if (jumpDir != Vector3.Zero)
                physicsBody.Orientation = Matrix.CreateWorld(physicsBody.Position, jumpDir, Vector3.Up);

            physicsBody.Velocity = upAndInputBasedJumpDirection * PlayerStatSheet.WallJumpForce;
            environmentAwarenessController.WallJumpCD = 250;
            // The limbo state lasts exactly as long as the front-flip animation.
            StateManager.CurrentState = new LimboJumpState(StateManager, wallJumpAnimation, avatar.GetAnimationLength(wallJumpAnimation));
        }
    }
}
