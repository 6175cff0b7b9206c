/*
 * In-air movement state that uses the Limbo movement controller. With a positive limbo time, it
 * counts the milliseconds down on each update and then hands control to FallingState. With zero,
 * the default from the shorter constructor, this class never switches state by itself.
 */
using ZenreZo.Components;
using ZenreZo.MovementControllers;
using Microsoft.Xna.Framework;

namespace ZenreZo.StateMachine.MovementStates
{
    class LimboJumpState : InAirState
    {
        private int timeToBeInLimbo;
        private int timeLeftInLimbo;

        public LimboJumpState(StateManager stateManger, AnimationType jumpAnimation)
            : this(stateManger, jumpAnimation, 0)
        {
        }

        public LimboJumpState(StateManager stateManger, AnimationType jumpAnimation, int timeToBeInLimbo) : base(stateManger)
        {
            this.animation = jumpAnimation;
            this.timeLeftInLimbo = this.timeToBeInLimbo = timeToBeInLimbo;
            // Reads movementComponent, which the base constructor has to have set by this point.
            this.movementController = movementComponent.GetMovementController(MovementControllerType.Limbo);
            this.MovementType = MovementStateType.Air;

            this.movementController.Init();
        }

        public override void OnUpdate(GameTime gameTime)
        {
            if (timeToBeInLimbo > 0)
            {
                if (timeLeftInLimbo > 0)
                {
                    // With 300 ms and 16 ms frames, 19 updates bring it to -4, and the 20th update
                    // switches to FallingState.
                    timeLeftInLimbo -= gameTime.ElapsedGameTime.Milliseconds;
                }
                else
                {
                    this.StateManager.CurrentState = new FallingState(this.StateManager);
                }
            }
            // Runs even on the update that switches to FallingState.
            base.OnUpdate(gameTime);
        }
    }
}
