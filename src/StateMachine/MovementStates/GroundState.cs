/*
 * Handles the character on the ground. It picks the run or idle animation from the left stick, and
 * starts jumps and vertical wall runs. It switches to FallingState when ground contact is lost.
 * Each update also shows a small shadow under the character, even while input is blocked.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using ZenreZo.Components;
using ZenreZo.MovementControllers;
using ZenreZo.ControllerLayouts;

namespace ZenreZo.StateMachine.MovementStates
{
    public class GroundState : MovementState
    {
        static AnimationType runAnimation = AnimationType.Run;
        static AnimationType idleAnimation = AnimationType.Idle;
        static AnimationType jumpAnimation = AnimationType.Jump;

        private bool hasVerticalWallRunState;

        Camera camera;
        MovementStateManager movementStateManager;

        public GroundState(StateManager manager)
            : base(manager)
        {
            movementStateManager = StateManager as MovementStateManager;

            movementController = movementComponent.GetMovementController(MovementControllerType.Ground);
            // The ground movement controller is reset every time this state is entered.
            movementController.Init();

            physicsBody = ownerEntity.GetComponent<PhysicsBody>();
            animation = runAnimation;

            camera = ((Character)ownerEntity).Camera;

            hasVerticalWallRunState = movementComponent.HasMovementController(MovementControllerType.VerticalWallRun);

            MovementType = MovementStateType.Ground;
        }

        public override void OnUpdate(GameTime gameTime)
        {
            Game1.Instance.DrawManager.shadowVisible = true;
            Game1.Instance.DrawManager.SetShadowScale(0.15f);
            // The shadow sits half the body's height below its centre, at the feet.
            Game1.Instance.DrawManager.SetShadowPosition(physicsBody.Position - Vector3.Up * physicsBody.HalfHeight);

            // While the scroll or the system guide is shown, nothing after this runs: no input,
            // animation choice, ground check or base update.
            if (Game1.Instance.Scroll.isVisible || Guide.IsVisible)
                return;

            if (inputController.IsJustPressed(inputController.Layout.GetButton(ActionButtons.jump)))
                Jump();
            else if (hasVerticalWallRunState && inputController.IsPressed(inputController.Layout.GetButton(ActionButtons.wallRun)) && environmentAwarenessController.HasWallInFront && inputController.GetLeftThumbstickRelativeToCamera().Y > .4f)
                StateManager.CurrentState = new VerticalWallRunState(StateManager);

            if (inputController.ThumbSticks.Left != Vector2.Zero)
            {
                animation = runAnimation;
                // Moving the stick cancels a Landing override; any other override is left alone.
                if (movementStateManager.OverrideAnimation == AnimationType.Landing)
                    movementStateManager.ClearOverride();
            }
            else
            {
                animation = idleAnimation;
            }

            // Losing the ground also clears any animation override.
            if (!environmentAwarenessController.IsGrounded)
            {
                StateManager.CurrentState = new FallingState(StateManager);
                movementStateManager.ClearOverride();
            }

            base.OnUpdate(gameTime);
        }

        private void Jump()
        {
            // The jump is an upward impulse of JumpForce; the override is cleared so the jump
            // animation of the new state is used.
            physicsBody.ApplyImpulse(Vector3.Up * PlayerStatSheet.JumpForce);
            StateManager.CurrentState = new JumpState(StateManager, jumpAnimation);
            movementStateManager.ClearOverride();
        }
    }
}
