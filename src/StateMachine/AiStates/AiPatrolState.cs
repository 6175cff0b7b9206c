/*
 * Runs an AI patrol state each frame and checks whether a player has been spotted. Once one is, it
 * records itself as the manager's previous state, disables itself and installs a new chase state
 * as current. Any further work happens only on frames where no player has been spotted.
 */
namespace ZenreZo.StateMachine.AiStates
{
    using NRDataLibrary;
    using Microsoft.Xna.Framework;

    /// <summary>
    /// This state is called when the ai is on autopilot and is not actively chasing a player.
    /// </summary>
    public class AiPatrolState : AiState
    {
        public Transform Target;

        public RouteEnumerator Route;

        public float MovementSpeed;

        public float RotationSpeed;

        /// <summary>
        /// Initializes a new instance of the <see cref="AiPatrolState"/> class.
        /// </summary>
        /// <param name="stateManager">This object's manager.</param>
        public AiPatrolState(AiStateManager stateManager)
            : base(stateManager)
        {
        }

        /// <summary>
        /// Called every frame to update all data pertinent to a state.
        /// </summary>
        /// <param name="gameTime">The game's timing information.</param>
        public override void OnUpdate(GameTime gameTime)
        {
            base.OnUpdate(gameTime);

            // PlayerSpottedValid is inherited from AiState, so the condition that triggers the
            // chase is decided there.
            if (PlayerSpottedValid)
            {
                // This state is stored as PrevState first, so the next line disables this state
                // through that reference before the manager moves on.
                this.StateManager.PrevState = this;
                this.StateManager.PrevState.IsEnabled = false;
                // A fresh chase state is created on every hand-over, so chase data never carries
                // over from an earlier chase.
                this.StateManager.CurrentState = new AiChasePlayerState((AiStateManager)this.StateManager);
            }
            else
            {
                // One second is 10,000,000 XNA ticks, so this converts to seconds; at 60 frames a
                // second, about 166,667 ticks give about 0.0167.
                float frameTime = (float)gameTime.ElapsedGameTime.Ticks / 10000000;

                // The patrol walks to its route's current waypoint, then on to the next one.
                Vector3 delta = Route.Current.Transform.Position - AiCharacter.PhysicsBody.Position;
                Vector2 direction = new Vector2(delta.X, delta.Z);
                if (direction.LengthSquared() < 1)
                    Route.MoveNext();
                else
                    direction.Normalize();
                Controller.LThumbstick = direction * 0.6f;
            }
        }
    }
}
