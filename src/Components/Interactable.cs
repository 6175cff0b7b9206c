/*
 * A component whose Throw switches the movement state manager it holds into a limbo jump state
 * that plays the fall animation; Update only defers to the base class.
 */
using BEPUphysics;
using Microsoft.Xna.Framework;
using ZenreZo.StateMachine;
using ZenreZo.StateMachine.MovementStates;
using ZenreZo.Triggers;
using NRDataLibrary;

namespace ZenreZo.Components
{
    public class Interactable : Component
    {
        PhysicsBody physicsBody;
        private MovementStateManager movementStateManager;

        public Interactable()
        {
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
        }

        public void Throw(Vector3 direction)
        {
            // movementStateManager must already be set, and each call builds a new state object
            // that replaces the current one.
            movementStateManager.CurrentState =
                new LimboJumpState(movementStateManager, AnimationType.Fall);
        }
    }
}
