/*
 * Drives a character during a wall run, using wall data from the owner's
 * EnvironmentAwarenessController, which is fetched once in the constructor. Each update, while a
 * wall is detected on either side, it sets a vertical velocity that eases from 3 up to 5 down over
 * the run. It also turns the body to face along the wall and moves it forward at the run speed.
 * Init must run at the start of each run, because it resets the elapsed time that drives the
 * vertical easing.
 */
using Microsoft.Xna.Framework;
using BEPUphysics;
using ZenreZo.Components;

namespace ZenreZo.MovementControllers
{
    class HorizontalWallRunMovementController : MovementController
    {        
        /// <summary>
        /// Milliseconds after which the vertical speed reaches -5; MathHelper.Lerp does not clamp,
        /// so it keeps falling after that, e.g. -9 at 1500 ms.
        /// </summary>
        private const int maxTime = 1000;
        private EnvironmentAwarenessController environmentAwarenessController;
        
        /// <summary>
        /// Milliseconds accumulated since Init, advanced only on frames where a wall is present.
        /// </summary>
        private int time;

        public HorizontalWallRunMovementController(Entity owner)
            : base(owner)
        {
            this.environmentAwarenessController = owner.GetComponent<EnvironmentAwarenessController>();
        }

        public override void Init()
        {
            time = 0;

        }

        public override void Update(GameTime gameTime)
        {
            // Make sure the character is still on and attached to the wall
            if (!environmentAwarenessController.HasWallOnLeft
                && !environmentAwarenessController.HasWallOnRight)
            {
                // With no wall the velocity is left as it was and time does not advance.
                return;
            }
            
            // Move the character in the y direction          
             
            float speed = MathHelper.Lerp(3, -5, (float)time / maxTime);
            physicsBody.Velocity = new Vector3(0, speed, 0);
            // Time advances after the speed is computed, so the first frame after Init uses 0 and
            // moves up at 3; at 500 ms the speed is 3 + (-8 * 0.5) = -1.
            time += gameTime.ElapsedGameTime.Milliseconds;

            // Look the character at the wall
            Vector3 dir = environmentAwarenessController.HasWallOnLeft ? Vector3.Down : Vector3.Up;
            // When walls are reported on both sides, the left one is used.
            RayCastResult wallHit = environmentAwarenessController.HasWallOnLeft ? environmentAwarenessController.LeftWall : environmentAwarenessController.RightWall;

            Vector3 wallNormal = wallHit.HitData.Normal;
            // Crossing the wall normal with a vertical axis gives a horizontal direction lying
            // along the wall; using Down for a left wall and Up for a right one flips that
            // direction with the side.
            Vector3 rotationNormal = Vector3.Cross(wallNormal, dir);

            physicsBody.Orientation = Matrix.CreateWorld(physicsBody.Position, rotationNormal, Vector3.Up);

            // Run     
            float m = 1.0f;
            // Frame time in seconds, built from the millisecond part of the elapsed time.
            float t = gameTime.ElapsedGameTime.Milliseconds / 1000f;
            // Local forward (-Z) is turned by the body's rotation, so it follows the orientation
            // set above; e.g. 400 * 1 * 0.016 moves 6.4 units in a 16 ms frame.
            Vector3 forwardDisplacement = Vector3.Transform(new Vector3(0, 0, -1), physicsBody.Rotation) * PlayerStatSheet.RunMovementSpeed * m * t;
            
            physicsBody.Move(forwardDisplacement);

        }
    }
}
