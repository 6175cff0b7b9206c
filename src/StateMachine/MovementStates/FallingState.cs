/*
 * Falling state that allows a short jump window after leaving the ground; pressing jump inside it
 * launches a normal jump, otherwise the shared InAirState checks run.
 */
using Microsoft.Xna.Framework;
using ZenreZo.ControllerLayouts;
using ZenreZo.MovementControllers;

namespace ZenreZo.StateMachine.MovementStates
{
    public class FallingState : InAirState
    {
        private const int jumpGracePeriod = 200;
        private MovementStateManager movementStateManager;

        private int timeLeftOnGracePeriod;
        private static AnimationType fallingAnimation = AnimationType.Fall;
        private static AnimationType jumpAnimation = AnimationType.Jump;

        public FallingState(StateManager manager)
			: base(manager)
        {
            movementStateManager = StateManager as MovementStateManager;
            // The 200 ms window is granted only when the previous frame's state type is exactly
            // GroundState, not a subclass. The manager must be a MovementStateManager.
            timeLeftOnGracePeriod = movementStateManager.StatePreviousFrame.GetType() == typeof(GroundState) ? jumpGracePeriod : 0;
            animation = fallingAnimation;
        }
        
        public override void OnUpdate(GameTime gameTime)
        {
            if (CanStillJump())
            {
                if (inputController.IsJustPressed(inputController.Layout.GetButton(ActionButtons.jump)))
                {
                    Jump();
                    // Returning here skips the in-air transition checks for this frame, since the
                    // state has already become JumpState.
                    return;
                }
                // The timer counts down only while positive; at about 16 ms per frame the window
                // lasts roughly 13 frames.
                timeLeftOnGracePeriod -= gameTime.ElapsedGameTime.Milliseconds;
            }
            base.OnUpdate(gameTime);
        }

        public bool CanStillJump()
        {
            return timeLeftOnGracePeriod > 0;
        }

        private void Jump()
        {
            Vector3 temp = physicsBody.Velocity;
            // Vertical speed is cleared first, so the upward impulse gives the same launch speed
            // however fast the body was falling.
            temp.Y = 0;
            physicsBody.Velocity = temp;
            physicsBody.ApplyImpulse(Vector3.Up * PlayerStatSheet.JumpForce);
            StateManager.CurrentState = new JumpState(StateManager, jumpAnimation);
            movementStateManager.ClearOverride();
        }
    }
}
