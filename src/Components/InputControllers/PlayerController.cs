using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace ZenreZo.Components.InputControllers
{
    /// <summary>
    /// Handles input for the player.
    /// </summary>
    public class PlayerController : InputController
    {
        #region Public Properties

        public Camera Camera { get; set; }
        public GamePadState CurrentController { get; private set; }
        public GamePadState PreviousController { get; private set; }

        #endregion

        #region Private Properties

        private PlayerIndex controllerIndex;
        private PhysicsBody physicsBody;

        #endregion

        #region Constructors

        public PlayerController(PlayerIndex controllerIndex)
        {
            this.controllerIndex = controllerIndex;

            CurrentController = GamePad.GetState(controllerIndex);
            PreviousController = GamePad.GetState(controllerIndex);
        }

        #endregion

        public override void Initialize()
        {
            // Get a reference to the owning entity's physics body, if it has one.
            physicsBody = OwnerEntity.GetComponent<PhysicsBody>();
        }

        public override void Update(GameTime gameTime)
        {
            // Keep track of the previous controller state.
            PreviousController = CurrentController;
            CurrentController = GamePad.GetState(controllerIndex);
        }

        public bool IsPressed(Buttons button, bool mustBeFirstPress)
        {
            if (CurrentController.IsButtonDown(button))
            {
                if (mustBeFirstPress && PreviousController.IsButtonDown(button))
                    // The button was already held down in the previous controller state.
                    return false;
                else
                    return true;
            }

            return false;
        }

        public override bool IsPressed(Buttons button)
        {
            return IsPressed(button, false);
        }

        public override bool IsJustPressed(Buttons button)
        {
            return IsPressed(button, true);
        }

        /// <summary>
        /// Returns the thumbstick values of the current controller state.
        /// </summary>
        public override GamePadThumbSticks ThumbSticks
        {
            get
            {
                return CurrentController.ThumbSticks;
            }
        }

        /// <summary>
        /// Returns a vector which takes into account the direction the camera is facing and the state of the left
        /// thumbstick. Most of the time, this is the direction the player wants to go.
        /// </summary>
        public override Vector3 GetWorldVectorRelativeToCamera()
        {
            float thumbstickX = ThumbSticks.Left.X;
            float thumbstickY = ThumbSticks.Left.Y;

            // Invert Camera.View so that it transforms from view space to local space
            Matrix inverseView = Matrix.Invert(this.Camera.View);

            // Combine the direction the camera is looking with the state of the left thumbstick to determine
            // world vector that the player wants to go.
            Vector3 vectorToReturn = inverseView.Forward * thumbstickY + inverseView.Right * thumbstickX;

            // This line eliminates the camera Y-axis component of the vector we just computed, so that
            // if the player moves (or tries to move) in the direction just computed forever, they won't end up
            // flying into outer space.
            vectorToReturn = new Vector3(vectorToReturn.X, 0, vectorToReturn.Z);

            // Only normalize if we need to, otherwise there would be a DivideByZeroException problem.
            if (vectorToReturn != Vector3.Zero)
                vectorToReturn.Normalize();

            return vectorToReturn;

        }

        /// <summary>
        /// Returns a 2D ThumbStick value which is relative to the direction the camera is facing, and whose 
        /// magnitude is at most 1.
        /// </summary>
        /// <returns></returns>
        public override Vector2 GetLeftThumbstickRelativeToCamera()
        {
            // Retrieve the world vector relative to the camera, then split into x and z components
            Vector3 relativeVector = GetWorldVectorRelativeToCamera();
            float x = Vector3.Dot(relativeVector, physicsBody.Orientation.Right);
            float y = Vector3.Dot(relativeVector, physicsBody.Orientation.Forward);

            return new Vector2(x, y);
        }
    }
}
