/*
 * Base for movement-mode states. The constructor caches the owner entity's awareness, avatar,
 * movement, physics and input components. Each update plays either the manager's override
 * animation or the state's own, then advances the state's movement controller. Subclasses must set
 * movementController and animation in their constructors, because OnUpdate uses both. The
 * manager's StatePreviousFrame keeps pointing at the last state that ran or was replaced.
 */
using Microsoft.Xna.Framework;
using ZenreZo.Components;
using ZenreZo.Components.InputControllers;
using ZenreZo.Triggers;
using ZenreZo.Utility;

namespace ZenreZo.StateMachine.MovementStates
{
    public abstract class MovementState : State
    {
        protected EnvironmentAwarenessController environmentAwarenessController;
        protected MovementControllers.MovementController movementController;
        protected AnimationType animation;

        protected bool resetAnimationIfPlaying;
        protected Entity ownerEntity;
        protected Avatar avatar;
        protected Movement movementComponent;
        protected InputController inputController;
        protected PhysicsBody physicsBody;
        private MovementStateManager movementStateManager;
        public MovementStateType MovementType { get; protected set; }
        public bool LoopAnimation { get; set; }

        public MovementState(StateManager stateManager)
            : base(stateManager)
        {
            ownerEntity = stateManager.OwnerEntity;
            environmentAwarenessController = ownerEntity.GetComponent<EnvironmentAwarenessController>();
            avatar = ownerEntity.GetComponent<Avatar>();
            movementComponent = ownerEntity.GetComponent<Movement>();
            physicsBody = ownerEntity.GetComponent<PhysicsBody>();
            inputController = ownerEntity.GetComponent<InputController>();
            LoopAnimation = true;

            // The as-cast yields null for any other kind of StateManager, and the next line would
            // then throw; the cast of CurrentState also throws if that state is not a
            // MovementState.
            movementStateManager = stateManager as MovementStateManager;
            movementStateManager.StatePreviousFrame = (MovementState) stateManager.CurrentState;
            // For the very first state there is no current state, so the new state records itself
            // as previous.
            if(movementStateManager.StatePreviousFrame == null)
                movementStateManager.StatePreviousFrame = this;
        }

        public override void OnUpdate(GameTime gameTime)
        {
            // An override animation set on the manager takes precedence over this state's own
            // animation and loop flag.
            if (movementStateManager.OverrideAnimation != AnimationType.None)
                avatar.PlayAnimation(movementStateManager.OverrideAnimation,
                    movementStateManager.OverrideAnimationShouldLoop);
            else
                avatar.PlayAnimation(animation, LoopAnimation, resetAnimationIfPlaying);
            movementController.Update(gameTime);

            // Set at the end of each update, so StatePreviousFrame names the state that ran this
            // frame.
            movementStateManager.StatePreviousFrame = this;
        }
    }
}
