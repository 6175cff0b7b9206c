/*
 * Steers a character in the air. Forward speed eases toward a target set by the left stick's
 * forward value, while the stick's side value gives a direct sideways push along the body's right
 * vector.
 */
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using ZenreZo.Components;

namespace ZenreZo.MovementControllers
{
    public class AirMovementController : MovementController
    {
        private float forwardMoveSpeed;
        EnvironmentAwarenessController enviromentAwarenessController;

        public AirMovementController(Entity owner)
            : base(owner)
        {
            enviromentAwarenessController = owner.GetComponent<EnvironmentAwarenessController>();
        }

        public override void Init()
        {
            Vector2 horizontalVelocity = new Vector2(physicsBody.Velocity.X, physicsBody.Velocity.Z);
            // Starts from the horizontal speed at take-off and ignores vertical velocity, so a
            // jump begins at its run speed.
            forwardMoveSpeed = horizontalVelocity.Length();
        }

        public void UpdateVelocity(Vector2 velocity)
        {
            forwardMoveSpeed = velocity.Length();
        }

        public override void Update(GameTime gameTime)
        {
            float time = gameTime.ElapsedGameTime.Milliseconds / 1000f;
            Vector2 leftStick = inputController.GetLeftThumbstickRelativeToCamera();

            // The target is RunMovementSpeed times stick Y times the frame time in seconds, and
            // each update closes 7.5 percent of the gap. From 10 with a target of 0, speed falls
            // to 9.25, then to about 8.56.
            forwardMoveSpeed = MathHelper.Lerp(forwardMoveSpeed, PlayerStatSheet.RunMovementSpeed * leftStick.Y * time, 0.075f);

            physicsBody.Move(physicsBody.Orientation.Forward * forwardMoveSpeed + physicsBody.Orientation.Right * leftStick.X * PlayerStatSheet.InAirSideMoveSpeed);
        }
    }
}
