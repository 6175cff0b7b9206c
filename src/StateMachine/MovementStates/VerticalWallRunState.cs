/*
 * Runs the character up the wall it faces for a limited time, then turns the run into a wall jump.
 * Each update checks in this order: a grabbable ledge switches to HangingState, and losing the
 * wall switches to FallingState. Running longer than maxRunUpLength, or pressing jump, triggers a
 * jump; otherwise the body is turned to face into the wall. Entering the state adds 15 energy if
 * the owner has an Energy component.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using ZenreZo.Components;
using ZenreZo.MovementControllers;
using ZenreZo.ControllerLayouts;

namespace ZenreZo.StateMachine.MovementStates
{
    public class VerticalWallRunState : MovementState
    {
        static AnimationType wallRunAnimation = AnimationType.WallRunVertical;
        static AnimationType verticalWallJumpAnimation = AnimationType.WallRunVertical;

        private int maxRunUpLength;
        private int timeRunningUpWall = 0;


        public VerticalWallRunState(StateManager manager, int maxRunUpLength = 500)
            : base(manager)
        {

            movementController = movementComponent.GetMovementController(MovementControllerType.VerticalWallRun);
            physicsBody = ownerEntity.GetComponent<PhysicsBody>();

            animation = wallRunAnimation;

            this.maxRunUpLength = maxRunUpLength;

            MovementType = MovementStateType.VWallRun;

            Energy energy = ownerEntity.GetComponent<Energy>();
            if (energy != null)
                energy.Increment(15);
        }

        public override void OnUpdate(GameTime gameTime)
        {
            EnvironmentAwarenessController.Directions hangingDirection;

            if (environmentAwarenessController.CanGrabLedge(out hangingDirection))

                StateManager.CurrentState = new HangingState(StateManager, hangingDirection);

            else if (!environmentAwarenessController.HasWallInFront)

                StateManager.CurrentState = new FallingState(StateManager);

            else
            {
                // The timer is added to after this check, so the check sees the previous total.
                // With 16 ms updates and the default 500 ms, the first pass comes on the 33rd
                // update, when the total is 512.
                if (timeRunningUpWall > maxRunUpLength)
                {
                    Jump();
                    return;
                }
                else if (inputController.IsJustPressed(inputController.Layout.GetButton(ActionButtons.jump)))
                {
                    Jump();
                    return;
                }
                else
                {
                    // Forward is the reverse of the wall's hit normal, so the body faces straight
                    // into the wall while running up it.
                    physicsBody.Orientation = Matrix.CreateWorld(physicsBody.Position, -environmentAwarenessController.ForwardWall.HitData.Normal, Vector3.Up);
                }

                timeRunningUpWall += gameTime.ElapsedGameTime.Milliseconds;
            }

            base.OnUpdate(gameTime);
        }

        private void Jump()
        {
            // Pushes up and back from the wall, and the stick's X value adds a sideways push. With
            // the stick centred, the normalized direction is about 0.707 up and 0.707 backward.
            Vector3 jumpDir = Vector3.Up + physicsBody.Orientation.Backward + physicsBody.Orientation.Right * inputController.GetLeftThumbstickRelativeToCamera().X;
            jumpDir.Normalize();

            physicsBody.Velocity = jumpDir * PlayerStatSheet.WallJumpForce;
            environmentAwarenessController.WallJumpCD = 250;
            environmentAwarenessController.WallRunCD = 250;
            ((MovementState)StateManager.CurrentState).LoopAnimation = false;
            // The limbo state gets a fixed 700 ms rather than the animation's length.
            StateManager.CurrentState = new LimboJumpState(StateManager, verticalWallJumpAnimation, 700);
        }
    }
}
