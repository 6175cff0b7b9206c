/*
 * Holds one current State, forwards each Update to it, and does nothing while it is null.
 * Assigning CurrentState first copies the old value into PrevState, so assigning the same state
 * twice makes both equal.
 */
using Microsoft.Xna.Framework;

namespace ZenreZo.StateMachine
{
    public abstract class StateManager : Components.Component
    {
        public virtual State PrevState { get; set; }
        private State _currentState;
        public virtual State CurrentState
        {
            get { return _currentState; }
            set
            {
                PrevState = CurrentState;
                _currentState = value;
            }
        }

        public override void Update(GameTime gameTime)
        {
            if (CurrentState == null)
                return;
            CurrentState.Update(gameTime);

            base.Update(gameTime);
        }
    }
}
