/*
 * Lets an entity slow its fall while a glide button is held. Activate runs only after the base
 * Ability accepts it; it then caches the owner's movement state manager, input controller and
 * physics body and forces the fall animation. Each Update then either ends the glide through
 * Cleanup when the button is released or damps downward speed.
 */
using Microsoft.Xna.Framework;
using ZenreZo.Components.InputControllers;
using ZenreZo.ControllerLayouts;
using ZenreZo.StateMachine;

namespace ZenreZo.Abilities
{
    class Glide : Ability
    {
        private MovementStateManager movementSM;
        private InputController controller;
        private Components.PhysicsBody physicsBody;
        private bool isActive;
        /// <summary>
        /// Downward speed is multiplied by this on every update, so -10 becomes -8.5 and then about
        /// -7.23; upward speed is left alone.
        /// </summary>
        private static float temperAmmount = 0.85f;
        protected override int EnergyCost
        {
            get { return 0; }
        }

        public Glide(Entity owner) : base(owner)
        {
        }

        public override bool Activate()
        {
            if (!base.Activate()) return false;
            movementSM = owner.GetComponent<MovementStateManager>();
            movementSM.AnimationOverride(AnimationType.Fall, true);
            controller = owner.GetComponent<InputController>();
            physicsBody = owner.GetComponent<Components.PhysicsBody>();
            isActive = true;
            return true;
        }

        public override void Update(GameTime time)
        {
            if (!isActive) return;
            if (!controller.IsPressed(controller.Layout.GetButton(ActionButtons.glide)))
            {
                Cleanup();
            }
            else if(physicsBody.Velocity.Y < 0)
                physicsBody.Velocity *= new Vector3(1, temperAmmount, 1);
        }

        public override void Cleanup()
        {
            movementSM.ClearOverride();
            isActive = false;
            base.Cleanup();
        }
    }
}
