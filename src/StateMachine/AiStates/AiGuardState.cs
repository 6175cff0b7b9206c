/*
 * Guard AI behaviour: on each update, when the base state reports a valid spotted player, the
 * owner's ProjectileManager fires at that player, and then the base update runs.
 */
using Microsoft.Xna.Framework;
using ZenreZo.Components;
using ZenreZo.MovementControllers;

namespace ZenreZo.StateMachine.AiStates
{
    public class AiGuardState : AiState
    {
        public AiGuardState(AiStateManager stateManager)
            : base(stateManager)
        {

        }

        public override void OnUpdate(GameTime gameTime)
        {
            if (PlayerSpottedValid)
            {
                AiCharacter.GetComponent<ProjectileManager>().Fire(AiCharacter, PlayerSpotted);
            }

            base.OnUpdate(gameTime);
        }
    }
}
