/*
 * AI idle state that adds no behaviour of its own; its update only runs the base AiState update.
 */
using Microsoft.Xna.Framework;

namespace ZenreZo.StateMachine.AiStates
{
    public class AiIdleState : AiState
    {
        public AiIdleState(AiStateManager stateManager)
            : base(stateManager)
        {
        }

        public override void OnUpdate(GameTime gameTime)
        {
            base.OnUpdate(gameTime);
        }
    }
}
