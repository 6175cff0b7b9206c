using Microsoft.Xna.Framework;
using ZenreZo.Components;
using ZenreZo.Components.InputControllers;

namespace ZenreZo.MovementControllers
{
    public abstract class MovementController
    {
        #region Protected Properties

        protected InputController inputController;
        protected PhysicsBody physicsBody;

        protected Entity owner;

        #endregion

        private float rotateSpeed=0.4f;

        public MovementController(Entity owner)
        {
            this.owner = owner;
            inputController = owner.GetComponent<InputController>();
            physicsBody = owner.GetComponent<PhysicsBody>();
        }

        public virtual void Init() { }

        public abstract void Update(GameTime gameTime);

        protected void UpdateRotation()
        {
            // Get a direction relative to the camera, which is the direction that the player wants to go in.
            Vector3 directionVector;
            if (ControllerHasDirectionalInput(out directionVector))
            {
                // If the player wants to go somewhere, rotate so that the player is facing the direction that they want to go.
                Matrix newOrientation = Matrix.CreateWorld(physicsBody.Position, directionVector, Vector3.Up);

             
                   physicsBody.Orientation = newOrientation;
              
            }
        }

        /// <summary>
        /// Returns true of the player has used the controller to move the ninja in some direction, false otherwise.
        /// </summary>
        /// <param name="directionVector"></param>
        /// <returns></returns>
        public bool ControllerHasDirectionalInput(out Vector3 directionVector)
        {
            directionVector = inputController.GetWorldVectorRelativeToCamera();
            return directionVector != Vector3.Zero;
        }
    }
}
