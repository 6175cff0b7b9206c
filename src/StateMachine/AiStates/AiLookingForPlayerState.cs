/*
 * AI state entered after the player is lost. Each frame it looks for a player and switches to
 * chasing if it sees one. If it does not, it adds up elapsed time, and once that passes
 * TimeToLookForPlayer it returns to the previous state, or to a new idle state when there is none.
 */
using Microsoft.Xna.Framework;

namespace ZenreZo.StateMachine.AiStates
{
    public class AiLookingForPlayerState : AiState
    {
        private float _lookingForPlayerTimer;
        /// <summary>
        /// Seconds spent searching before giving up. The default is 3.
        /// </summary>
        public float TimeToLookForPlayer = 3f;
        private readonly Vector3 _lastKnownLocation;

        public AiLookingForPlayerState(AiStateManager stateManager, Vector3 lastKnownLocation)
            : base(stateManager)
        {
            _lastKnownLocation = lastKnownLocation;
        }

        public override void OnUpdate(GameTime gameTime)
        {
            base.OnUpdate(gameTime);

            //if player detected move into chase
            if (PlayerSpottedValid)
            {
                _lookingForPlayerTimer = 0;
                // The spotting result comes from base.OnUpdate, which must run first in this
                // method.
                StateManager.CurrentState = new AiChasePlayerState((AiStateManager) StateManager);
            }
            else
            {
                //no player spotted time to go back
                if (_lookingForPlayerTimer > TimeToLookForPlayer)
                {
                    //if previous state wasn't null, go back to it otherwise go back to idle
                    if (StateManager.PrevState != null)
                    {
                        // The previous state is re-enabled and PrevState is cleared before it
                        // becomes current again.
                        var prev = StateManager.PrevState;
                        prev.IsEnabled = true;
                        StateManager.PrevState = null;
                        StateManager.CurrentState = prev;
                    }
                    else
                    {
                        StateManager.CurrentState = new AiIdleState((AiStateManager) StateManager);
                    }
                }
                else
                {
                    // TimeSpan ticks are 100 ns, so dividing by 10^7 gives seconds. At 60 frames
                    // per second, each frame adds about 0.0167, and the timer passes 3 after about
                    // 181 frames.
                    _lookingForPlayerTimer += gameTime.ElapsedGameTime.Ticks/1e7f;
                }
            }
        }
    }
}
