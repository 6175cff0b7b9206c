using BEPUphysics;
using BEPUphysics.Collidables.MobileCollidables;
using BEPUphysics.NarrowPhaseSystems.Pairs;
using Microsoft.Xna.Framework;
using ZenreZo.Components;

namespace ZenreZo.MovementControllers
{
    public class GroundMovementController : MovementController
    {
        private float moveSpeed;
        public GroundMovementController(Entity owner)
            : base(owner)
        {
        }

        public override void Init()
        {
            // Use physics direction to determine MoveSpeed
            Vector2 velocityXZ = new Vector2(physicsBody.Velocity.X, physicsBody.Velocity.Z);
            moveSpeed = velocityXZ.Length();
        }

        public override void Update(GameTime gameTime)
        {
            // How much time has passed since the last frame, in seconds?
            float timeInSeconds = gameTime.ElapsedGameTime.Milliseconds / 1000.0f;

            UpdateRotation();

            // Change the MoveSpeed depending on whether the ninja is pressing on the left thumbstick.
            float thumbstickDistance = inputController.ThumbSticks.Left.Length();

            if (thumbstickDistance == 0)
            {
                // Player is not pressing the left controller thumbstick. Stop.
                moveSpeed = 0;
            }
            else
            {
                // We are pressing the thumbstick. Accelerate.
                moveSpeed = MathHelper.Lerp(moveSpeed, PlayerStatSheet.RunMovementSpeed * thumbstickDistance * timeInSeconds,
                    2 * timeInSeconds);
            }
            
            // Apply this speed to the forward vector and move.
            physicsBody.Move(physicsBody.Orientation.Forward * moveSpeed);
        }
         
    
        
    }
}
