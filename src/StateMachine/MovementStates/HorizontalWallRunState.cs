/*
 * Runs the horizontal wall-run movement mode. On entry it selects the wall-run controller, decides
 * which side the wall is on for the animation, and adds 20 energy if the entity has an Energy
 * component. Each update leaves for GroundState when grounded or FallingState when no side wall
 * remains, or wall-jumps on a fresh jump press. Otherwise the base MovementState plays the
 * animation and updates the controller. The jump pushes the body away from the wall and hands
 * control to LimboJumpState for the length of the flip animation.
 */
using Microsoft.Xna.Framework;
using ZenreZo.Components;
using ZenreZo.Components.InputControllers;
using ZenreZo.ControllerLayouts;
using ZenreZo.MovementControllers;

namespace ZenreZo.StateMachine.MovementStates
{
    public class HorizontalWallRunState : MovementState
    {
        private int timeLeftOnRun;
        private bool isFalling;

        public bool IsLeftWallRun { get; private set; }
        private static AnimationType leftWallRunAnimation = AnimationType.WallRunL;
        private static AnimationType rightWallRunAnimation = AnimationType.WallRunR;

        private static AnimationType leftWallJumpAnimation = AnimationType.FrontFlip;
        private static AnimationType rightWallJumpAnimation = AnimationType.FrontFlip;

        public HorizontalWallRunState(StateManager manager)
            : base(manager)
        {
            // Movement keeps one controller instance per type, so Init is called on that shared
            // controller each time this state is entered.
            movementController = movementComponent.GetMovementController(MovementControllerType.HorizontalWallRun);
            movementController.Init();
            MovementType = MovementStateType.HWallRun;
            LoopAnimation = true;
            timeLeftOnRun = PlayerStatSheet.HorizontalWallRunTime;
            // The side is fixed once on entry; the animation is not chosen again if the wall
            // changes side during the run.
            IsLeftWallRun = HasWallOnLeft();

            if (IsLeftWallRun)
                animation = leftWallRunAnimation;
            else
                animation = rightWallRunAnimation;


            Energy energy = ownerEntity.GetComponent<Energy>();
            isFalling = false;

            if (energy != null)
                energy.Increment(20);
        }

        private bool HasWallOnLeft()
        {
            // When rays hit on both forward corners, a direct side hit decides first (left wins if
            // both), then the nearer forward hit by ray T decides, with ties going left. For
            // example, left T 0.4 and right T 0.7 with no side hits gives left.
            if (environmentAwarenessController.HasWallOnForwardLeft &&
                environmentAwarenessController.HasWallOnForwardRight)
            {
                if (environmentAwarenessController.HasWallOnLeft)
                    return true;

                if (environmentAwarenessController.HasWallOnRight)
                    return false;

                return environmentAwarenessController.FrontLeftWall.HitData.T <=
                       environmentAwarenessController.FrontRightWall.HitData.T;
            }
            // Otherwise any left or forward-left wall counts as left; with no wall at all the
            // result is false, which picks the right-hand animation.
            return environmentAwarenessController.HasWallOnLeft || environmentAwarenessController.HasWallOnForwardLeft;
        }

        public override void OnUpdate(GameTime gameTime)
        {
            // The checks run in priority order. After a switch to Ground or Falling, this state
            // still finishes its base update for the current frame, while a jump returns early and
            // skips it.
            if (environmentAwarenessController.IsGrounded)
            {
                StateManager.CurrentState = new GroundState(StateManager);
            }
            else if (!environmentAwarenessController.HasWallOnLeft && !environmentAwarenessController.HasWallOnRight)
            {
                StateManager.CurrentState = new FallingState(StateManager);
            }
            else if (inputController.IsJustPressed(inputController.Layout.GetButton(ActionButtons.jump)))
            {
                Jump();
                return;
            }

            base.OnUpdate(gameTime);
        }

        private void SwitchToFalling()
        {
            isFalling = true;

            movementController = movementComponent.GetMovementController(MovementControllerType.Air);
        }

        private void Jump()
        {
            // The jump side is read from the current side sensors, not from IsLeftWallRun, so a
            // wall on the left now means pushing right.
            Vector3 direction = physicsBody.Orientation.Forward;
            AnimationType wallJumpAnimation;

            if (environmentAwarenessController.HasWallOnLeft)
            {
                direction += physicsBody.Orientation.Right;
                wallJumpAnimation = leftWallJumpAnimation;
            }
            else
            {
                direction += physicsBody.Orientation.Left;
                wallJumpAnimation = rightWallJumpAnimation;
            }
            // Camera-relative stick input is added, so the player can bend the jump direction.
            direction += inputController.GetWorldVectorRelativeToCamera();

            // Apply a force going away from the wall with a little oomph from going upward
            Vector3 force = direction + (Vector3.Up * 0.5f);
            // For example, with forward (0,0,-1), a wall on the left and no input, direction is
            // (1,0,-1) and force is (1,0.5,-1) of length 1.5, normalized to about
            // (0.67,0.33,-0.67).
            force.Normalize();

            // CreateWorld needs a non-zero forward vector, so facing is only turned when the input
            // did not cancel the direction.
            if (direction != Vector3.Zero)
                physicsBody.Orientation = Matrix.CreateWorld(
                    physicsBody.Position, direction, Vector3.Up);

            physicsBody.Velocity = force * PlayerStatSheet.HorizontalWallJumpForce;
            // The wall-jump and wall-run cooldowns are both set to 250 before the state changes.
            environmentAwarenessController.WallJumpCD = 250;
            environmentAwarenessController.WallRunCD = 250;

            // LimboJumpState is given the flip animation and that animation's length as read from
            // the avatar.
            StateManager.CurrentState = new LimboJumpState(StateManager, wallJumpAnimation, avatar.GetAnimationLength(wallJumpAnimation));
        }
    }
}
