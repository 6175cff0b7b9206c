/*
 * Accepts only AiState values as the current state, checked by Debug.Assert in debug builds,
 * before the base setter records the previous state.
 */
using System.Diagnostics;

namespace ZenreZo.StateMachine
{
    public class AiStateManager : StateManager
    {
        public override State CurrentState
        {
            get { return base.CurrentState; }
            set
            {
                Debug.Assert(value as AiStates.AiState != null, "Must be an AiState");
                base.CurrentState = value;
            }
        }
    }
}
