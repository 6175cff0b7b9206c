/*
 * AI state that steers a character toward a spotted player and fires projectiles at them. Once the
 * player is no longer validly spotted, it hands control to AiLookingForPlayerState with the last
 * known position.
 */
using System;
using Microsoft.Xna.Framework;
using ZenreZo.StateMachine.AiStates;
using ZenreZo.Components;

namespace ZenreZo.StateMachine.AiStates
{
	public class AiChasePlayerState : AiState
	{
		public float TetherLength;
		public Vector3 TetherPoint;
        private Vector3 _lastKnownLocation;
        public Vector3 LastKnownLocation
        {
            get { return _lastKnownLocation; }
            private set { _lastKnownLocation = value; }
        }
        public float ThrowingRange = 30f;
        public float MeleeRange = 2f;

        public AiChasePlayerState(AiStateManager stateManager)
			: base(stateManager)
		{
		}

		public override void OnUpdate(GameTime gameTime)
		{
			// Call inherited method
			base.OnUpdate(gameTime);

            if (PlayerSpottedValid)
            {
                // This is refreshed every update while the player is visible, so the hand-off to
                // the search state gets the final seen position.
                LastKnownLocation = this.PlayerSpotted.PhysicsBody.Position;
                Vector3 delta = LastKnownLocation - AiCharacter.PhysicsBody.Position;
                Vector2 direction = new Vector2(delta.X, delta.Z);
                // The direction is taken in the XZ plane and normalized only when it is longer
                // than 1, then scaled by 0.6. For example, a delta of (30, 40) becomes (0.36,
                // 0.48), while (0.3, 0.4) becomes (0.18, 0.24), so the AI eases off when it is
                // close.
                if (direction.LengthSquared() > 1)
                {
                    direction.Normalize();
                }


                Controller.LThumbstick = direction * 0.6f;

                // fire projectile at player when chasing.
                ProjectileManager projMgr = (AiCharacter.GetComponent<ProjectileManager>());
                // Fire is called on every update while chasing. A character without a
                // ProjectileManager simply chases without shooting.
                if (projMgr != null)
                {
                    projMgr.Fire(this.AiCharacter, this.PlayerSpotted);
                }
            }
            else
            {
                // Replacing CurrentState ends this state, and the new state starts from
                // LastKnownLocation.
                this.StateManager.CurrentState =

                    new AiLookingForPlayerState((AiStateManager)this.StateManager, LastKnownLocation);
            }

        }

	}
}
