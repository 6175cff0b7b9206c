/*
 * Holds the character in a jump for as long as its animation lasts, then hands over to
 * FallingState; entering adds 5 energy if the owner has an Energy component.
 */
using ZenreZo.Components;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace ZenreZo.StateMachine.MovementStates
{
    public class JumpState : InAirState
    {
        private int jumpLength;

        public JumpState(StateManager manager, AnimationType jumpAnimation)
            : base(manager)
        {
            animation = jumpAnimation;
            jumpLength = avatar.GetAnimationLength(animation);

            Energy energy = ownerEntity.GetComponent<Energy>();
            if (energy != null)
                energy.Increment(5);
        }

        public override void OnUpdate(GameTime gameTime)
        {
            // The count is checked before it is reduced, so the switch happens on the update after
            // it reaches zero or below.
            if (jumpLength <= 0)
                StateManager.CurrentState = new FallingState(StateManager);
            else
                jumpLength -= gameTime.ElapsedGameTime.Milliseconds;

            base.OnUpdate(gameTime);
        }
    }
}
